using System;
using System.Text;

/// <summary>
/// The package shop: lists the table's package products, one line each with name and price.
/// </summary>
public class PackageShopPopup : EarthKeeperPopupUI
{
	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
	{
		StringBuilder builder = new StringBuilder();
		foreach (ProductData product in ProductTable.itemDataList)
		{
			if (product.productType != ProductData.ProductType.Package)
			{
				continue;
			}
			if (builder.Length > 0)
			{
				builder.Append('\n');
			}
			builder.Append(string.Format("{0}: {1} {2}", product.name, product.price, product.priceType));
		}
		base.SetPopupInfo(popupType, titleText, builder.ToString(), iconSpriteName, IconText, okAction, cancelAction);
	}
}
