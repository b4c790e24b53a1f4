using System;

/// <summary>
/// The shop window for one product type: a card for each of the table's products of that type.
/// </summary>
public class ProductPopup : EarthKeeperPopupUI
{
	public ProductGrid productGrid;

	public void SetPopupInfo(PopupType popupType, ProductData.ProductType productType)
	{
		ShowProducts(p => p.productType == productType);
		base.SetPopupInfo(popupType);
	}

	/// <summary>
	/// Fills the grid with the products that match, one card each, from the top.
	/// </summary>
	protected void ShowProducts(Predicate<ProductData> match)
	{
		productGrid.itemPrefab = ResourcesManager.LoadAsset<UnityEngine.GameObject>(AssetManager.AssetBundleType.Prefab, "UI/List/PackageProduct");
		productGrid.UpdateList(ProductTable.itemDataList.FindAll(match).ConvertAll(p => (ListDataBase)p), -1, false);
	}
}
