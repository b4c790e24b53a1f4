/*
 * Opens the lobby's mail popup with ShowLobbyPopup 3 and checks its grid against the player's
 * messages. It then accepts the first row, a gold gift, and waits until the lobby's gold label
 * rises by 1000. The message must also be gone from both the player's messages and the grid.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// 14.4: the lobby popup opened after the player's details shows the mail as rows; a row's accept claims it.
public class MailListTests : ServerTest
{
	[Fact]
	public void LobbyPopupListsTheMailAndAcceptRemovesIt()
	{
		SignIn();
		EarthKeeperPopupUI.popupStack.Clear(); // windows of earlier tests
		LobbyUIManager lobby = OpenLobby();
		Engine.Step(Engine.frameTime);
		UIMessageManager.SendUIMessage(UIMessageID.ShowLobbyPopup, new object[] { 3 });
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<MainNoticePopup>() != null));
		ListGridBase grid = Object.FindObjectOfType<MainNoticePopup>().messageGrid;
		Assert.Equal(User.myInfo.messages.Count, grid.items.Count);
		MessageObject row = (MessageObject)grid.items[0];
		Message gold = (Message)row.data;
		Assert.Equal("Welcome gift", row.messageLabel.text);
		Assert.Equal("message_icon_gold", row.readIcon.spriteName);
		Assert.StartsWith(LangPack.Get("NextTime"), row.remainTimeLabel.text);

		int before = User.myInfo.wealth.gold, count = grid.items.Count;
		row.OnClickAcceptButton();
		// The label is awaited because the claim completes only when the server replies.
		Assert.True(Engine.RunUntil(() => lobby.goldLabel.text == (before + 1000).ToString()));
		Assert.False(User.myInfo.messages.ContainsKey(gold.id));
		Assert.Equal(count - 1, grid.items.Count);
		Assert.DoesNotContain(grid.items, r => r.data == gold);
	}
}
