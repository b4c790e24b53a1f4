/*
 * Checks the PVP screen against the server: the enemy list and labels it fills as it opens, a
 * ranking request, and a match that sends only the units of the team just saved. Two more tests
 * open the screen through OpenPvpScreen and check refusals made before anything is sent: a deck
 * over its cost or left with no unit, and a shop product the remaining points do not cover.
 * PVP.Reset and clearing totalRanking keep static PVP data from one test's player out of the next
 * test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The PVP screen: the enemies it opens with, a match against one with the team chosen, the deck's and the shop's refusals.</summary>
public class PvpScreenTests : ServerTest
{
	[Fact]
	public void ScreenShowsTheEnemiesAndAMatchAgainstOnePlaysTheChosenTeam()
	{
		StageTests.OpenGame();
		PVP.Reset(); // no enemies kept from another test's player
		UIMessageManager.SendUIMessage(UIMessageID.ShowPVP);
		PVPUI screen = LobbyUIManager.Instance.pvpUI;
		// The enemy label stays empty until the server's enemies arrive, so non-empty text signals
		// that loading finished.
		Assert.True(Engine.RunUntil(() => screen.enemyLabel.text != ""));
		Assert.Equal(3, PVP.enemyUsers.Count);
		foreach (User.FriendInfo enemy in PVP.enemyUsers.Values)
			Assert.Contains(string.Format("{0} Lv.{1} {2}", enemy.fullname, enemy.level, enemy.pvpScore), screen.enemyLabel.text);
		Assert.Equal("1200", screen.scoreLabel.text);
		Assert.Equal("5/5", screen.ticketLabel.text);
		screen.OnClickRanking();
		Assert.True(Engine.RunUntil(() => screen.rankingLabel.text.StartsWith("1. Chen Lv.12 1500\n2. Aria")));
		PVP.totalRanking.Clear(); // no ranking kept for another test's player

		PVPSlot deck = User.myInfo.pvpSlot;
		deck.SelectTeam(1);
		// The medic goes into the team chosen with SelectTeam(1), and the save sends that team as
		// the deck.
		deck.UpdateSlot(User.myInfo.hasUnits[104], 0); // a medic alone
		screen.OnClickSaveDeck();
		Assert.True(Engine.RunUntil(() => deck.Slots.Count == 1));
		User.FriendInfo picked = new List<User.FriendInfo>(PVP.enemyUsers.Values)[0];
		UIMessageManager.SendUIMessage(UIMessageID.StartPVP, picked);
		List<int> sent = new List<int>();
		Assert.True(Engine.RunUntil(() => ObjectManager.Instance));
		ObjectManager.Instance.OnRespawnUnit += u => { if (u.currentCamp == TObject.CampType.Player) sent.Add(u.unitItem.unitID); };
		// Waits up to 20 seconds for unit 5 to be sent, then six more so that any unit of another
		// team would also have shown up before the checks.
		Assert.True(Engine.RunUntil(() => sent.Contains(5), 20f));
		Engine.Run(6f);
		Assert.DoesNotContain(1, sent); // nor the first team's
		Assert.DoesNotContain(2, sent);
		Assert.Same(picked, PVP.selectEnemy);
	}

	static LobbyUIManager OpenPvpScreen()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		Engine.Step(Engine.frameTime);
		PVP.Reset();
		UIMessageManager.SendUIMessage(UIMessageID.ShowPVP);
		Assert.True(Engine.RunUntil(() => lobby.pvpUI.enemyLabel.text != ""));
		return lobby;
	}

	[Fact]
	public void DeckWithoutAUnitOrOverItsCostIsNotSent()
	{
		LobbyUIManager lobby = OpenPvpScreen();
		PVPSlot deck = User.myInfo.pvpSlot;
		Unit medic = User.myInfo.hasUnits[104];
		// Saving with the medic added at 25 is refused with the PVPCostOver message.
		deck.UpdateSlot(medic, 25);
		lobby.pvpUI.OnClickSaveDeck();
		Assert.Equal(LangPack.Get("PVPCostOver"), ShownMessage());
		// The message is closed and a frame run so that ShownMessage next finds the popup of the
		// second refusal.
		Object.FindObjectOfType<InfoPopup>().OnClickOK();
		Engine.Step(Engine.frameTime);

		deck.RemoveSlot(medic);
		foreach (int id in new[] { 101, 102 })
			deck.RemoveSlot(User.myInfo.hasUnits[id]);
		lobby.pvpUI.OnClickSaveDeck();
		Assert.Equal(LangPack.Get("EquippedOneUnit"), ShownMessage());
		Engine.Run(1f);
		// Both saves were refused, so the local removals never reached the server and its
		// four-unit deck comes back.
		Assert.Equal(4, deck.Slots.Count); // the server's deck as it was
	}

	[Fact]
	public void ShopRefusesAProductWhenThePointsAreShort()
	{
		LobbyUIManager lobby = OpenPvpScreen();
		lobby.pvpUI.OnClickShop();
		Assert.True(Engine.RunUntil(() => PVP.shopProducts.Count > 0));
		lobby.pvpUI.OnClickBuyProduct(102); // all 300 points
		Assert.True(Engine.RunUntil(() => User.myInfo.wealth.pvpShopPoint == 0));
		lobby.pvpUI.OnClickBuyProduct(103);
		// After a second of frames the ticket count and the purchase count of product 103 are
		// unchanged.
		Assert.Equal(LangPack.Get("ShortagepvpShopPoint"), ShownMessage());
		Engine.Run(1f);
		Assert.Equal(5, User.myInfo.wealth.pvpTicket);
		Assert.Equal(0, User.myInfo.PurchaseCount(103));
	}
}
