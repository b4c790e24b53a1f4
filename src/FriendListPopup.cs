using System.Collections.Generic;
using System.Text;

/// <summary>
/// Lists friends (param: a list of User.FriendInfo), one line each: name and level.
/// </summary>
public class FriendListPopup : EarthKeeperPopupUI
{
	public override void SetPopupInfo(PopupType popupType, object param)
	{
		StringBuilder builder = new StringBuilder();
		IEnumerable<User.FriendInfo> friends = param as IEnumerable<User.FriendInfo>;
		if (friends != null)
		{
			foreach (User.FriendInfo friend in friends)
			{
				if (builder.Length > 0)
				{
					builder.Append('\n');
				}
				builder.Append(string.Format("{0} Lv.{1}", friend.fullname, friend.level));
			}
		}
		base.SetPopupInfo(popupType, string.Empty, builder.ToString());
	}
}
