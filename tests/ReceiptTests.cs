/*
 * Opens the package shop, presses buy on the store card for product 7 without a paid answer from
 * the store, and checks after a second of frames that gold and the product's purchase count are
 * unchanged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Store purchases: an unpaid one delivers nothing.</summary>
public class ReceiptTests : ServerTest
{
	[Fact]
	public void UnpaidStorePurchaseDeliversNothing()
	{
		SignIn();
		OpenLobby();
		UIMessageManager.SendUIMessage(UIMessageID.ShowPackageShop, new object[0]);
		PackageShopPopup shop = null;
		Assert.True(Engine.RunUntil(() => (shop = (PackageShopPopup)EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.PackageShopPopup)) != null));
		PackageProduct card = (PackageProduct)shop.productGrid.items.Single(r => ((ProductData)r.data).id == 7); // in the store: 1000 gold and more
		int gold = User.myInfo.wealth.gold;
		card.OnClickBuyBtn();
		Engine.Run(1f);
		Assert.Equal(gold, User.myInfo.wealth.gold);
		Assert.Equal(0, User.myInfo.PurchaseCount(7));
	}
}
