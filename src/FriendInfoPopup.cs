/// <summary>
/// Shows another player's profile: the name as title, the level below.
/// </summary>
public class FriendInfoPopup : EarthKeeperPopupUI
{
	public void SetPopupInfo(PopupType popupType, User.FriendInfo friendInfo)
	{
		base.SetPopupInfo(popupType, friendInfo.fullname, string.Format("Lv.{0}", friendInfo.level));
	}
}
