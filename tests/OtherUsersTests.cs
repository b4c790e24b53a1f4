using Facebook.Unity;
using UnityEngine;
using Xunit;

// 14.5: the friend screen asks Facebook for the friends who play and shows them.
public class OtherUsersTests : ServerTest
{
	[Fact]
	public void FriendScreenShowsTheFacebookFriends()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		Engine.Step(Engine.frameTime);
		FB.localAccount = "fb-2301";
		FB.localFriends.Add("fb-1004");
		FBManager.Initialize(null, true); // signed in with Facebook
		try
		{
			UIMessageManager.SendUIMessage(UIMessageID.ShowFriendUI, new object[0]);
			FriendUI screen = lobby.friendsUI;
			Assert.True(Engine.RunUntil(() => screen.facebookLabel.text != ""));
			Assert.Equal("Dana Lv.4", screen.facebookLabel.text);
		}
		finally
		{
			FB.LogOut();
			FB.localAccount = null;
			FB.localFriends.Clear();
			FBManager.friends.Clear();
		}
	}
}
