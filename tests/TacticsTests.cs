using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// 15.2: the tactics screen, one TacticsObject a tactic.
public class TacticsTests : ServerTest
{
	static LobbyUIManager TacticsScreen()
	{
		EarthKeeperPopupUI.popupStack.Clear();
		LobbyUIManager lobby = OpenLobby();
		Engine.Step(Engine.frameTime);
		UIMessageManager.SendUIMessage(UIMessageID.ShowTaticUI);
		return lobby;
	}

	[Fact]
	public void PressedTacticIsRaisedForItsShownPriceAndStrengthensTheNextBaseCamp()
	{
		SignIn();
		LobbyUIManager lobby = TacticsScreen();
		TacticsObject hp = lobby.taticUI.tacticsObjects[0];
		Assert.Equal(TacticsObjectData.TacticsType.BaseCampHP, hp.tacticsData.tacticsType);
		Assert.Equal("0 300", hp.levelLabel.text + " " + hp.priceLabel.text);
		hp.levelUpEffect.SetActive(false);
		hp.OnClickButton();
		Assert.True(Engine.RunUntil(() => hp.levelLabel.text == "1"));
		Assert.True(hp.levelUpEffect.activeSelf);
		Assert.Equal("600", hp.priceLabel.text);
		Assert.Equal("3200", lobby.goldLabel.text);
		Assert.Equal("0", lobby.taticUI.tacticsObjects[1].levelLabel.text);
		Assert.Equal(1100, User.myInfo.GetBaseCampObjectData().currentMaxHitPoint);
	}

	[Fact]
	public void PriceIsTheListedOneOfTheLevelAndTheTopLevelHasNone()
	{
		SignIn();
		JsonObject me = server.store.players[User.myInfo.id];
		me["tactics"] = new JsonObject { ["AttackCharge"] = 4 };
		me["wealth"]["gold"] = 2000; // and 3000 free gold
		Wait(reply => User.RequestEntity("user", -1, new object[] { "wealth", "tactics" }, null, reply));
		LobbyUIManager lobby = TacticsScreen();
		TacticsObject charge = lobby.taticUI.tacticsObjects[2];
		Assert.Equal("4 4800", charge.levelLabel.text + " " + charge.priceLabel.text);
		charge.OnClickButton();
		Assert.True(Engine.RunUntil(() => charge.levelLabel.text == "5"));
		Assert.Equal("", charge.priceLabel.text);
		Assert.Equal(200, User.myInfo.wealth.gold);
		charge.OnClickButton(); // the server refuses a level past the last price
		Assert.True(Engine.RunUntil(() => ShownMessage() != null));
		Assert.Contains("top level", ShownMessage());
		Assert.Equal(5, User.myInfo.tactics[2]);
	}

	[Fact]
	public void TacticShortOfGoldOffersTheGoldShopAndStaysAtItsLevel()
	{
		SignIn();
		JsonObject me = server.store.players[User.myInfo.id];
		me["wealth"]["gold"] = 0;
		me["wealth"]["freeGold"] = 200;
		Wait(reply => User.RequestEntity("user", -1, new object[] { "wealth" }, null, reply));
		TacticsObject hp = TacticsScreen().taticUI.tacticsObjects[0];
		hp.OnClickButton(); // 300 gold
		EarthKeeperPopupUI yesNo = EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.YesNoPopup);
		Assert.Equal(LangPack.Get("Shortagegold_GotoShop"), yesNo.descCenterLabel.text);
		yesNo.OnClickOK();
		Assert.NotNull(EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.ShopPopup));
		Engine.Step(1f);
		Assert.Equal("0", hp.levelLabel.text);
		Assert.Equal(200, User.myInfo.wealth.gold);
	}
}
