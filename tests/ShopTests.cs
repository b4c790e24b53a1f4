using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The product list of the shop (ProductGrid rows), bought in the store.
public class ShopTests : ServerTest
{
	[Fact]
	public void ProductGridShowsCardsAndAStoreCardDeliversItsPackage()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		ProductGrid grid = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UI/List/ProductGrid"))).GetComponent<ProductGrid>();
		grid.itemPrefab = Resources.Load<GameObject>("UI/List/PackageProduct");
		List<ListDataBase> packages = ProductTable.itemDataList.Where(p => p.productType == ProductData.ProductType.Package).Cast<ListDataBase>().ToList();
		grid.UpdateList(packages, -1, false);
		Assert.Equal(packages.Count, grid.items.Count);

		PackageProduct card = (PackageProduct)grid.items.First(r => ((ProductData)r.data).id == 7); // in the store: a unit, a hero, 1000 gold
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
	}
}
