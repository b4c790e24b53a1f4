using System;
using System.Text;
using UnityEngine;

/// <summary>
/// The friends screen: a line for each friend, with the name, the level and, while friendship
/// points can't be sent to them again, the hours left.
/// </summary>
public class FriendUI : MonoBehaviour
{
	public UILabel friendsLabel;

	public void Refresh()
	{
		StringBuilder builder = new StringBuilder();
		foreach (User.FriendInfo friend in User.myInfo.friends)
		{
			if (builder.Length > 0)
				builder.Append('\n');
			builder.Append(string.Format("{0} Lv.{1}", friend.fullname, friend.level));
			long remain = friend.RemainFriendPointTime();
			if (remain > 0)
				builder.Append(" " + LangPack.Get("NextTime") + string.Format(LangPack.Get("HTimeText"), (int)Math.Ceiling(remain / 3600000.0)));
		}
		friendsLabel.text = builder.ToString();
	}
}
