using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>Store purchases: only a receipt the store issued for the product delivers it.</summary>
public class ReceiptTests : ServerTest
{
	[Fact]
	public void MadeUpOrOtherProductsReceiptDeliversNothing()
	{
		SignIn();
		Wealth wealth = User.myInfo.wealth;
		int stone = wealth.stone;
		XElement madeUp = new XElement("purchase", new XAttribute("token", "token"), new XAttribute("receipt", "made-up"));
		Assert.False(Wait(cb => Wealth.BuyProduct(4, false, madeUp, cb)).GetBoolean("success"));
		BillingManager.answerPaidForTest = true;
		try
		{
			XElement other = null;
			BillingManager.BuyItem("stone_100", (ok, info) => other = info); // paid, but for product 5
			Assert.False(Wait(cb => Wealth.BuyProduct(4, false, other, cb)).GetBoolean("success"));
		}
		finally
		{
			BillingManager.answerPaidForTest = false;
		}
		Assert.Equal(stone, wealth.stone);
	}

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
