using System.Linq;
using UnityEngine;
using Xunit;

// B6: the mailbox rows, claiming mail and chips, claiming all, friendship points.
public class MailTests : ServerTest
{
	static MessageObject Row(Message message)
	{
		MessageObject row = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UI/List/MessageObject"))).GetComponent<MessageObject>();
		row.data = message;
		row.setLoad();
		return row;
	}

	static Message Mail(TakeType type)
	{
		return User.myInfo.messages.Values.First(m => m.rewardType == type);
	}

	[Fact]
	public void RowShowsTheMailAndClaimingItGrantsAndRefreshes()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		Message gold = Mail(TakeType.gold);
		MessageObject row = Row(gold);
		Assert.Equal(gold.text, row.messageLabel.text);
		Assert.Equal("message_icon_gold", row.readIcon.spriteName);
		Assert.StartsWith(LangPack.Get("NextTime"), row.remainTimeLabel.text);

		int before = User.myInfo.wealth.gold;
		row.OnClickAcceptButton();
		Assert.True(Engine.RunUntil(() => !User.myInfo.messages.ContainsKey(gold.id) && lobby.goldLabel.text == (before + 1000).ToString()));
		Assert.Equal(before + 1000, User.myInfo.wealth.gold);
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
		Assert.False(User.myInfo.messages.ContainsKey(late.id));
	}

	[Fact]
	public void ClaimAllEmptiesTheMailbox()
	{
		SignIn();
		int items = User.myInfo.hasItems.Values.Sum(i => i.hasCount);
		Assert.True(Wait(cb => Message.AsseptAllMessage(cb)).GetBoolean("success"));
		Assert.Empty(User.myInfo.messages);
		Assert.Equal(items + 3, User.myInfo.hasItems.Values.Sum(i => i.hasCount));
	}

	[Fact]
	public void FriendshipPointsToAllGoToEachFriendDue()
	{
		SignIn();
		int points = User.myInfo.wealth.friendPoint;
		Assert.Equal(2, User.myInfo.friends.Count(f => f.RemainFriendPointTime() <= 0)); // one of the three was sent to two hours ago
		Wait(cb => Message.SendFP(User.myInfo.friends, cb));
		Assert.All(User.myInfo.friends, f => Assert.True(f.RemainFriendPointTime() > 0));
		Assert.True(User.myInfo.wealth.friendPoint > points);
	}
}
