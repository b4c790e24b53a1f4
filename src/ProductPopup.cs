using System.Text;

/// <summary>
/// The shop window for one product type: lists the table's products of that type, one line each
/// with name and price.
/// </summary>
public class ProductPopup : EarthKeeperPopupUI
{
	public void SetPopupInfo(PopupType popupType, ProductData.ProductType productType)
	{
		StringBuilder builder = new StringBuilder();
		foreach (ProductData product in ProductTable.itemDataList)
		{
			if (product.productType != productType)
			{
				continue;
			}
			if (builder.Length > 0)
			{
				builder.Append('\n');
			}
			builder.Append(string.Format("{0}: {1} {2}", product.name, product.price, product.priceType));
		}
		base.SetPopupInfo(popupType, string.Empty, builder.ToString());
	}
}
