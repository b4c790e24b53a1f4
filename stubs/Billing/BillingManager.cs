// Stand-in for the app-store billing service: the store cannot be had, so a purchase answers unpaid
// (false, null). Only a test's own call may make it answer paid (answerPaidForTest), with token and
// receipt attributes made from the SKU and a counter. Product details come from the products table.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using GameServerStub;

public static class BillingManager
{
	public class ProductDetailInfo
	{
		public string sku;
		public string price;
		public string priceCurrencyCode;
	}

	/// <summary>Set by a test only: purchases then answer paid.</summary>
	public static bool answerPaidForTest;

	/// <summary>Paid purchases not yet removed by RemovePurchaseInfo.</summary>
	public static readonly List<XElement> pendingPurchases = new List<XElement>();

	static int s_count;

	public static void BuyItem(string sku, Action<bool, XElement> callBack)
	{
		if (!answerPaidForTest)
		{
			if (callBack != null)
				callBack(false, null);
			return;
		}
		int n = ++s_count;
		XElement info = new XElement("purchase",
			new XAttribute("sku", sku ?? ""),
			new XAttribute("token", "token-" + sku + "-" + n),
			new XAttribute("receipt", Convert.ToBase64String(Encoding.UTF8.GetBytes(sku + ":" + n))));
		pendingPurchases.Add(info);
		if (callBack != null)
			callBack(true, info);
	}

	/// <summary>The price of the products-table row with this SKU, as text, in USD (empty when no
	/// row has it).</summary>
	public static ProductDetailInfo GetProductDetailInfo(string sku)
	{
		ProductDetailInfo info = new ProductDetailInfo { sku = sku, price = string.Empty, priceCurrencyCode = "USD" };
		foreach (JsonNode row in ServerTables.Get("products"))
		{
			if (row is JsonObject o && J.Str(o["SKU"]) == sku && sku != null)
			{
				info.price = J.Str(o["price"], string.Empty);
				break;
			}
		}
		return info;
	}

	public static void RemovePurchaseInfo(XElement purchaseInfo)
	{
		pendingPurchases.Remove(purchaseInfo);
	}
}
