/*
 * Claims mail through the lobby popup's rows and through direct Message calls on the test server.
 * Row opens the mail popup if none is on screen and finds the single row bound to a message; Mail
 * picks the first message of a reward type. The tests cover chip and rune chip draws, a chip whose
 * event has ended, claiming everything, and sending friendship points.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// B6: claiming chips from the mailbox rows (gold mail: MailListTests), claiming all, friendship points.
public class MailTests : ServerTest
{
	/// <summary>The message's row in the mail popup the lobby opens (opened if not on screen).</summary>
	static MessageObject Row(Message message)
	{
		MainNoticePopup popup = Object.FindObjectOfType<MainNoticePopup>();
		if (popup == null)
		{
			EarthKeeperPopupUI.popupStack.Clear(); // windows of earlier tests
			Engine.Step(Engine.frameTime);
			UIMessageManager.SendUIMessage(UIMessageID.ShowLobbyPopup, new object[] { 3 });
			Assert.True(Engine.RunUntil(() => (popup = Object.FindObjectOfType<MainNoticePopup>()) != null));
		}
		// Single fails the test if the message has no row or more than one.
		return (MessageObject)popup.messageGrid.items.Single(r => r.data == message);
	}

	static Message Mail(TakeType type)
	{
		return User.myInfo.messages.Values.First(m => m.rewardType == type);
	}

	[Fact]
	public void ChipsDrawUnitsAndRunes()
	{
		SignIn();
		OpenLobby();
		int units = User.myInfo.hasUnits.Count, runes = User.myInfo.hasRunes.Count;
		Row(Mail(TakeType.chip)).OnClickAcceptButton();
		Assert.True(Engine.RunUntil(() => User.myInfo.hasUnits.Count > units));
		Assert.Equal(LangPack.Get("RecruitResult"), Object.FindObjectOfType<InfoPopup>().titleLabel.text);

		Row(Mail(TakeType.runeChip)).OnClickAcceptButton();
		Assert.True(Engine.RunUntil(() => User.myInfo.hasRunes.Count > runes));
		Assert.Equal(4, User.myInfo.messages.Count);
	}

	[Fact]
	public void ChipMailOfAnEventThatIsOverWarns()
	{
		SignIn();
		OpenLobby();
		int units = User.myInfo.hasUnits.Count;
		Message late = User.myInfo.messages.Values.Last(m => m.rewardType == TakeType.chip); // its rate-up event has ended
		Row(late).OnClickAcceptButton();
		Assert.True(Engine.RunUntil(() => ShownMessage() == LangPack.Get("InvalidDrawEvent")));
		Assert.Equal(units, User.myInfo.hasUnits.Count);
		// The message is removed even though no unit is drawn.
		Assert.False(User.myInfo.messages.ContainsKey(late.id));
	}

	[Fact]
	public void ClaimAllEmptiesTheMailbox()
	{
		SignIn();
		int items = User.myInfo.hasItems.Values.Sum(i => i.hasCount);
		Assert.True(Wait(cb => Message.AsseptAllMessage(cb)).GetBoolean("success"));
		Assert.Empty(User.myInfo.messages);
		// Claiming all raises the summed item counts by three.
		Assert.Equal(items + 3, User.myInfo.hasItems.Values.Sum(i => i.hasCount));
	}

	[Fact]
	public void FriendshipPointsToAllGoToEachFriendDue()
	{
		SignIn();
		int points = User.myInfo.wealth.friendPoint;
		// Only friends whose point cooldown has run out count as due before the send.
		Assert.Equal(2, User.myInfo.friends.Count(f => f.RemainFriendPointTime() <= 0)); // one of the three was sent to two hours ago
		Wait(cb => Message.SendFP(User.myInfo.friends, cb));
		Assert.All(User.myInfo.friends, f => Assert.True(f.RemainFriendPointTime() > 0));
		Assert.True(User.myInfo.wealth.friendPoint > points);
	}
}
