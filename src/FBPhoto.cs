using UnityEngine;

/// <summary>
/// A friend's picture and name on the world map.
/// </summary>
public class FBPhoto : MonoBehaviour
{
	public UITexture photo;
	public UILabel nameLabel;

	public void SetUserInfo(User.FriendInfo friend)
	{
		nameLabel.text = friend.fullname;
		ImageLoader.DisplayImage(photo, friend.profileURL);
	}
}
