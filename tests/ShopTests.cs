using System.Linq;
using UnityEngine;
using Xunit;

// The package shop's cards, bought in the store or with gold.
public class ShopTests : ServerTest
{
	[Fact]
	public void StoreCardDeliversItsPackageAndIsThenSoldOut()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		PackageProduct card = ShopCard(7); // in the store: a unit, a hero, 1000 gold
		int gold = User.myInfo.wealth.gold;
		Assert.Empty(User.myInfo.GetClearAchievements()); // 5400 of 6000 gold obtained
		BillingManager.answerPaidForTest = true;
		try
		{
			card.OnClickBuyBtn();
			Assert.True(Engine.RunUntil(() => lobby.goldLabel.text == (gold + 1000).ToString()));
		}
		finally
		{
			BillingManager.answerPaidForTest = false;
		}
		Assert.Contains(Object.FindObjectsOfType<EffectPopup>(), p => p.effectSprite.spriteName == "achievement");
		Assert.Equal("1/1", card.label_buyCount.text);

		card = ShopCard(7); // the shop again: bought up to its limit, sold out
		Assert.Equal("0/1", card.label_buyCount.text);
		Assert.True(card.soldOut.activeSelf);
		Assert.False(card.btn_buy.isEnabled);
	}

	/// <summary>The product's card in the package shop, opened anew.</summary>
	static PackageProduct ShopCard(int productId)
	{
		EarthKeeperPopupUI.PopupType type = EarthKeeperPopupUI.PopupType.PackageShopPopup;
		EarthKeeperPopupUI old = EarthKeeperPopupUI.GetPopupUI(type);
		UIMessageManager.SendUIMessage(UIMessageID.ShowPackageShop, new object[0]);
		Assert.True(Engine.RunUntil(() => EarthKeeperPopupUI.GetPopupUI(type) != old));
		return (PackageProduct)((PackageShopPopup)EarthKeeperPopupUI.GetPopupUI(type)).productGrid.items.Single(r => ((ProductData)r.data).id == productId);
	}

	[Fact]
	public void PackageShopCardBuysTheEventPackWithGoldOnce()
	{
		SignIn();
		OpenLobby();
		PackageProduct card = ShopCard(8);
		Assert.False(card.soldOut.activeSelf); // the packageOpen event offers it
		int runes = User.myInfo.hasRunes.Count;
		card.OnClickBuyBtn();
		EarthKeeperPopupUI.popupStack.Last().OnClickOK(); // the price popup
		Assert.True(Engine.RunUntil(() => User.myInfo.wealth.gold == 500));
		Assert.Equal(runes + 1, User.myInfo.hasRunes.Count); // and 10 stones
		Assert.Equal(60, User.myInfo.wealth.stone);

		card = ShopCard(8); // the event's one sale is gone
		Assert.True(card.soldOut.activeSelf);
	}
}
