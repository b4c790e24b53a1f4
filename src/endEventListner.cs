/// <summary>Called once when a shown effect ends or is hidden.</summary>
public delegate void endEventListner();
