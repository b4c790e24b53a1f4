using System;

/// <summary>
/// The package shop: a card for each of the table's packages and subscriptions.
/// </summary>
public class PackageShopPopup : ProductPopup
{
	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
	{
		ShowProducts(p => p.productType == ProductData.ProductType.Package || p.productType == ProductData.ProductType.Subscription);
		base.SetPopupInfo(popupType, titleText, descText, iconSpriteName, IconText, okAction, cancelAction);
	}
}
