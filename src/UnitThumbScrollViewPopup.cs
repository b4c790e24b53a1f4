/// <summary>
/// The recruit machine's info window: its price, and the running event if one is given.
/// </summary>
public class UnitThumbScrollViewPopup : EarthKeeperPopupUI
{
	public void SetPopupInfo(PopupType popupType, LornerenData.SlotData slotData, EventData eventData)
	{
		string desc = string.Format("{0} {1}", slotData.priceValue, slotData.priceType);
		if (eventData != null && eventData.isOnEvent())
		{
			desc += string.Format("\n{0}", eventData.type);
		}
		base.SetPopupInfo(popupType, string.Empty, desc);
	}
}
