using System;

/// <summary>
/// The status window of one unit, hero, rune or item: shows its table id and level (an item its
/// count). bgShow shows or hides the back board.
/// </summary>
public class UnitStatusPopup : EarthKeeperPopupUI
{
	public void SetPopupInfo(PopupType popupType, Entity unitItem, bool bgShow, bool modelShow, Action okAction, Action cancelAction)
	{
		string desc = string.Empty;
		if (unitItem is Unit)
		{
			desc = string.Format("{0} Lv.{1}", ((Unit)unitItem).unitID, ((Unit)unitItem).level);
		}
		else if (unitItem is Rune)
		{
			desc = string.Format("{0} Lv.{1}", ((Rune)unitItem).runeId, ((Rune)unitItem).level);
		}
		else if (unitItem is Item)
		{
			desc = string.Format("{0} x{1}", ((Item)unitItem).itemId, ((Item)unitItem).hasCount);
		}

		if (backBoard != null)
		{
			backBoard.SetActive(bgShow);
		}
		base.SetPopupInfo(popupType, string.Empty, desc, string.Empty, string.Empty, okAction, cancelAction);
	}
}
