using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A PVP match from the lobby to its result on the server, and the ways a round is won.</summary>
public class PvpMatchTests : ServerTest
{
	/// <summary>The PVP screen (with the server's enemies), then a match against friend 9001 (its deck loaded by its PVP popup) with the player's saved deck; the units each side sent, as "camp:unit id".</summary>
	static List<string> StartMatch(float matchTime = 0f)
	{
		StageTests.OpenGame();
		if (matchTime > 0f)
			GameStatusTable.pvpTime = new float[] { matchTime / 3f, matchTime * 2f / 3f, matchTime }; // the table's match time, short
		PVP.Reset(); // no enemies kept from another test's player
		UIMessageManager.SendUIMessage(UIMessageID.ShowPVP);
		Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance.currentState == LobbyUIManager.LobbyState.PVP));
		Assert.True(Engine.RunUntil(() => PVP.enemyUsers.Count > 0)); // the screen loads them as it opens
		User.FriendInfo enemy = User.myInfo.friends.First(f => f.id == 9001);
		UIMessageManager.SendUIMessage(UIMessageID.ShowFriendPVPInfoPopup, enemy); // loads the friend's deck
		Assert.True(Engine.RunUntil(() => enemy.pvpSlot != null));
		UIMessageManager.SendUIMessage(UIMessageID.StartPVP, enemy);
		List<string> sent = new List<string>();
		Assert.True(Engine.RunUntil(() => ObjectManager.Instance));
		ObjectManager.Instance.OnRespawnUnit += u => sent.Add(u.currentCamp + ":" + u.unitItem.unitID);
		Assert.True(Engine.RunUntil(() => StageManager.Instance.isEnd, 30f));
		Assert.Equal(4, User.myInfo.wealth.pvpTicket);
		return sent;
	}

	[Fact]
	public void MatchEndsAtItsTimeAndTheResultReachesTheServer()
	{
		List<string> sent = StartMatch(30f);
		Assert.Subset(new HashSet<string>(sent), new HashSet<string> { "Player:1", "Player:2", "Player:4001", "Enemy:1", "Enemy:3" });
		Assert.True(ObjectManager.Instance.playerBaseCamp.activeTimer >= 30f);
		Assert.True(ObjectManager.Instance.enemyBaseCamp.isLive && ObjectManager.Instance.playerBaseCamp.isLive);
		Assert.Equal(StageManager.StageResult.Draw, StageManager.Instance.result); // no towers held on either side
		Assert.True(Engine.RunUntil(() => PVPResultScreen.Instance.resultLabel.text == "Draw" && PVPResultScreen.Instance.gameObject.activeSelf));
		Assert.Equal(300, User.myInfo.wealth.pvpShopPoint);
	}

	[Fact]
	public void EnemyBaseFallingWinsTheMatch()
	{
		StartMatch();
		Assert.False(ObjectManager.Instance.enemyBaseCamp.isLive);
		Assert.Equal(StageManager.StageResult.Win, StageManager.Instance.result);
		Assert.True(Engine.RunUntil(() => PVPResultScreen.Instance.resultLabel.text == "Win"));
		Assert.Equal(310, User.myInfo.wealth.pvpShopPoint);
	}

	[Fact]
	public void HoldingOutWinsAnEndureStage()
	{
		StageTests.OpenStage(5);
		StageTests.PlayToTheEnd();
		Assert.Equal(StageManager.StageResult.Win, StageManager.Instance.result);
		Assert.InRange(ObjectManager.Instance.playerBaseCamp.activeTimer, 60f, 61f);
		Assert.True(ObjectManager.Instance.enemyBaseCamp.isLive);
	}
}
