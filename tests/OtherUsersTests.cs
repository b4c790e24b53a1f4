using System.Collections.Generic;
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
		FBManager.friends.Add(new Dictionary<string, object> { { "id", "fb-1004" } }); // as the Facebook sign-in lists them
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
			FBManager.friends.Clear();
		}
	}
}
