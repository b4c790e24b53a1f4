/*
 * Signs in, opens the lobby's tactics screen and presses the first tactic, the base camp's HP. A
 * paid press raises the level from 0 to 1, doubles the price from 300 to 600 and lifts the base
 * camp's max HP to 1100. The other test sets the player's paid gold to 0 and free gold to 200 on
 * the server store, then reloads wealth. With that, the press offers the shop instead of raising
 * the level.
 */
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// 15.2: the tactics screen, one TacticsObject a tactic.
public class TacticsTests : ServerTest
{
	static LobbyUIManager TacticsScreen()
	{
		// The popup stack is static; it is cleared so popups left by an earlier test do not sit
		// above the tactics screen.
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
		// Switched off first, so the activeSelf check below proves the press turned it on.
		hp.levelUpEffect.SetActive(false);
		hp.OnClickButton();
		Assert.True(Engine.RunUntil(() => hp.levelLabel.text == "1"));
		Assert.True(hp.levelUpEffect.activeSelf);
		Assert.Equal("600", hp.priceLabel.text);
		// The 3500 gold given at sign-in, less the 300 price.
		Assert.Equal("3200", lobby.goldLabel.text);
		Assert.Equal("0", lobby.taticUI.tacticsObjects[1].levelLabel.text);
		Assert.Equal(1100, User.myInfo.GetBaseCampObjectData().currentMaxHitPoint);
	}

	[Fact]
	public void TacticShortOfGoldOffersTheGoldShopAndStaysAtItsLevel()
	{
		SignIn();
		JsonObject me = server.store.players[User.myInfo.id];
		// Changed on the server's store only. RequestEntity reloads "wealth", so the client sees
		// 200, short of the 300 price.
		me["wealth"]["gold"] = 0;
		me["wealth"]["freeGold"] = 200;
		Wait(reply => User.RequestEntity("user", -1, new object[] { "wealth" }, null, reply));
		TacticsObject hp = TacticsScreen().taticUI.tacticsObjects[0];
		hp.OnClickButton(); // 300 gold
		EarthKeeperPopupUI yesNo = EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.YesNoPopup);
		Assert.Equal(LangPack.Get("Shortagegold_GotoShop"), yesNo.descCenterLabel.text);
		// OK opens the shop popup. A second later the level is still 0 and the 200 gold is
		// untouched.
		yesNo.OnClickOK();
		Assert.NotNull(EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.ShopPopup));
		Engine.Step(1f);
		Assert.Equal("0", hp.levelLabel.text);
		Assert.Equal(200, User.myInfo.wealth.gold);
	}
}
