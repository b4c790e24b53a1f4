/// <summary>
/// One tactic of the player's base camp, raised a level at a time with gold.
/// </summary>
public class TacticsObjectData
{
	public enum TacticsType
	{
		BaseCampHP,
		ResourceCharge,
		AttackCharge,
	}

	public TacticsType tacticsType;
}
