using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The friends screen: a line for each friend, with the name, the level and, while friendship
/// points can't be sent to them again, the hours left; under it the other players OtherUserManager
/// keeps: those suggested, the Facebook friends who play, and those found by name.
/// </summary>
public class FriendUI : MonoBehaviour
{
	public UILabel friendsLabel;
	public UILabel suggestedLabel;
	public UILabel facebookLabel;
	public UILabel foundLabel;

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
		// Each list is fetched again after a minute; a kept one shows at once. The Facebook friends who play,
		// once signed in with Facebook.
		OtherUserManager.GetRandomUser(ShowUsers);
		if (FBManager.accessToken != null)
			FBManager.GetFriends((ok, error) =>
			{
				if (FBManager.friends.Count > 0)
					OtherUserManager.GetFacebookFriendUser(FBManager.friends.ConvertAll(f => f["id"].ToString()), ShowUsers);
			});
	}

	/// <summary>
	/// The search box: the players whose name holds nickName.
	/// </summary>
	public void Search(string nickName)
	{
		OtherUserManager.GetSearchUser(nickName, ShowUsers);
	}

	void ShowUsers()
	{
		suggestedLabel.text = Lines(OtherUserManager.randomUsers.Values);
		facebookLabel.text = Lines(OtherUserManager.facebookFriends.Values);
		foundLabel.text = Lines(OtherUserManager.findUsers.Values);
	}

	static string Lines(IEnumerable<User.FriendInfo> users)
	{
		return string.Join("\n", users.Select(u => string.Format("{0} Lv.{1}", u.fullname, u.level)).ToArray());
	}
}
