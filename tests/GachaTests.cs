/*
 * Exercises the slot machines and the collection screen by sending UI messages in a signed-in
 * lobby and reading back wealth, owned units, runes and the popups shown. Purchases ask through a
 * yes/no popup confirmed with OnClickOK, then frames run until the wallet or inventory changes.
 * Shown reads the newest InfoPopup, and YesNo reads the open yes/no popup.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// E4: the unit and rune slot machines and the collection through their UI messages (tactics: TacticsTests).
public class GachaTests : ServerTest
{
	static void Send(UIMessageID id, params object[] param) { UIMessageManager.SendUIMessage(id, param); }

	/// <summary>
	/// xUnit builds a new instance for every test, so this clears popups left by the previous test.
	/// </summary>
	public GachaTests() { EarthKeeperPopupUI.popupStack.Clear(); }

	/// <summary>The newest message on screen.</summary>
	static string Shown() { return System.Linq.Enumerable.Last(Object.FindObjectsOfType<InfoPopup>()).descLabel.text; }

	static EarthKeeperPopupUI YesNo() { return EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.YesNoPopup); }

	[Fact]
	public void UnitChipIsRefusedWhenFullShortOrItsEventHasEnded()
	{
		SignIn();
		OpenLobby();
		User.UserInfo me = User.myInfo;
		// Capping the inventory at the current unit count makes any draw overflow it; the expected
		// 5, 5 means the player holds five units.
		GameStatusTable.maxInventory = me.hasUnits.Count;
		Send(UIMessageID.BuyChip, 3);
		Assert.Equal(string.Format(LangPack.Get("UnitLimitExceeded"), 5, 5), ShownMessage());
		GameStatusTable.maxInventory = 200;

		me.events[4].Init(JSONObject.Parse("{\"id\":4,\"type\":\"SlotMachineRateUP\",\"value\":2}")); // on when loaded, over on the server
		Send(UIMessageID.BuyChip, 2); // 2000 gold
		YesNo().OnClickOK();
		Assert.True(Engine.RunUntil(() => Shown() == LangPack.Get("InvalidDrawEvent")));
		Assert.Equal(3500, me.wealth.gold);

		me.events.Remove(4);
		Send(UIMessageID.BuyChip, 2);
		YesNo().OnClickOK();
		// 3500 minus the 2000 price leaves 1500, so a third 2000-gold draw falls short and offers
		// the shop.
		Assert.True(Engine.RunUntil(() => me.wealth.gold == 1500));
		Send(UIMessageID.BuyChip, 2);
		Assert.Equal(LangPack.Get("Shortagegold_GotoShop"), YesNo().descCenterLabel.text);
	}

	[Fact]
	public void DrawnUnitsAreShownByTheirNamesInTheLanguageSet()
	{
		SignIn();
		OpenLobby();
		User.UserInfo me = User.myInfo;
		int[] held = me.hasUnits.Keys.ToArray();
		PlayerPrefsManager.SetLangType((int)LangPack.LangType.ENG);
		Send(UIMessageID.ChangeLang);
		try
		{
			Send(UIMessageID.BuyChip, 2);
			YesNo().OnClickOK();
			Assert.True(Engine.RunUntil(() => me.hasUnits.Count > held.Length));
			// The shown text is the new units' names, joined by a comma and a space, in the
			// language just set.
			Assert.Equal(string.Join(", ", me.hasUnits.Values.Where(u => !held.Contains(u.id)).Select(u => u.unitData.name)), Shown());
		}
		finally
		{
			// The language is set back to Korean even if an assertion fails, because it stays
			// stored for later tests.
			PlayerPrefsManager.SetLangType((int)LangPack.LangType.KOR);
			Send(UIMessageID.ChangeLang);
		}
	}

	[Fact]
	public void RuneChipDrawsForItsSalePriceAndShowsTheRune()
	{
		SignIn();
		OpenLobby();
		User.UserInfo me = User.myInfo;
		// The server's stored player gets a sale that prices rune machine 1 at 10 for one minute.
		// The client then refetches slotMachineSales, so the popup shows that price.
		server.store.players[me.id]["slotMachineSales"] = new JsonArray { new JsonObject {
			["slotMachineId"] = 1, ["price"] = 10, ["endTime"] = (System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 60000).ToString() } };
		Wait(cb => User.RequestEntity("user", -1, new object[] { "slotMachineSales" }, null, cb));
		int runes = me.hasRunes.Count;
		Send(UIMessageID.BuyRuneChip, 1);
		Assert.Equal("10", YesNo().imgLabel.text);
		YesNo().OnClickOK();
		Assert.True(Engine.RunUntil(() => me.hasRunes.Count > runes));
		// 40 stones are left once the sale price of 10 is taken.
		Assert.Equal(40, me.wealth.stone);
		Assert.Equal(LangPack.Get("RecruitResult"), Object.FindObjectOfType<InfoPopup>().titleLabel.text);

		Send(UIMessageID.BuyRuneChip, 2); // 200 PVP shop points
		YesNo().OnClickOK();
		Assert.True(Engine.RunUntil(() => me.wealth.pvpShopPoint == 100));
		Send(UIMessageID.BuyRuneChip, 2);
		Assert.Equal(LangPack.Get("ShortagepvpShopPoint"), Shown());
	}

	[Fact]
	public void CollectionListsTheDrawableUnitsAndShowsThePickedOneAtItsTopLevel()
	{
		SignIn();
		OpenLobby();
		Send(UIMessageID.ShowCollectUI);
		CollectUI collect = CollectUI.Instance;
		Assert.True(collect.gameObject.activeInHierarchy);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, collect.collectUnitScrollWindow.items.Select(u => u.unitID)); // not the flag-man
		// With no unit picked, ShowStatusPopup opens nothing.
		collect.ShowStatusPopup(); // nothing picked
		Assert.Null(EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.StatusPopup));

		collect.collectUnitScrollWindow.mainSelectItem = UnitTable.GetUnitData(1);
		collect.ShowStatusPopup();
		Assert.Equal("1 Lv.10", EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.StatusPopup).descCenterLabel.text);
	}
}
