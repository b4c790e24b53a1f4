using System;

/// <summary>
/// Asks which account to keep: the one signed in before and the one signed in now, each by name
/// and level. The four texts arrive in the places of title, text, icon and icon text.
/// </summary>
public class AccountSelectPopup : EarthKeeperPopupUI
{
	public override void SetPopupInfo(PopupType popupType, string prevUserName = "", string prevUserLevel = "", string userName = "", string userLevel = "", Action okAction = null, Action cancelAction = null)
	{
		string desc = string.Format("{0} Lv.{1}\n{2} Lv.{3}", prevUserName, prevUserLevel, userName, userLevel);
		base.SetPopupInfo(popupType, string.Empty, desc, string.Empty, string.Empty, okAction, cancelAction);
	}
}
