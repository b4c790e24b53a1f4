using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The product list of the shop (ProductGrid rows), bought with currency or in the store.
public class ShopTests : ServerTest
{
	[Fact]
	public void ProductGridShowsCardsAndACardBuysWithCurrency()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		ProductGrid grid = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UI/List/ProductGrid"))).GetComponent<ProductGrid>();
		grid.itemPrefab = Resources.Load<GameObject>("UI/List/PackageProduct");
		List<ListDataBase> packages = ProductTable.itemDataList.Where(p => p.productType == ProductData.ProductType.Package).Cast<ListDataBase>().ToList();
		grid.UpdateList(packages, -1, false);
		Assert.Equal(packages.Count, grid.items.Count);

		PackageProduct store = (PackageProduct)grid.items.First(r => ((ProductData)r.data).id == 7);
		Assert.Equal("USD 5", store.label_price.text);
		store.OnClickBuyBtn(); // the store answers unpaid: nothing is bought
		PackageProduct card = (PackageProduct)grid.items.First(r => ((ProductData)r.data).id == 8);
		Assert.Equal("3000", card.label_price.text);
		Assert.True(card.btn_buy.isEnabled);

		card.OnClickBuyBtn();
		EarthKeeperPopupUI.popupStack.Last().OnClickOK(); // the price popup
		Assert.True(Engine.RunUntil(() => lobby.goldLabel.text == "500"));
		grid.Refresh();
		Assert.False(card.btn_buy.isEnabled); // the event package sells once
	}
}
