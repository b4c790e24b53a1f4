using Facebook.Unity;
using UnityEngine;
using Xunit;

// 14.5: the friend screen shows the players suggested, the Facebook friends and those found by name.
public class OtherUsersTests : ServerTest
{
	[Fact]
	public void FriendScreenShowsSuggestedFacebookAndFoundUsers()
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
			Assert.True(Engine.RunUntil(() => screen.suggestedLabel.text != "" && screen.facebookLabel.text != ""));
			Assert.Contains("Dana Lv.4", screen.facebookLabel.text);
			Assert.DoesNotContain("Aria", screen.suggestedLabel.text); // a friend already
			screen.Search("ch");
			Assert.True(Engine.RunUntil(() => screen.foundLabel.text == "Chen Lv.12"));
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
