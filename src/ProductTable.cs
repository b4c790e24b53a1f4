using System.Collections.Generic;

/// <summary>
/// The shop's products in table order.
/// </summary>
public class ProductTable : Lorneren.DataTable
{
	const string tableName = "products";

	static List<ProductData> s_itemDataList = new List<ProductData>();
	static public List<ProductData> itemDataList { get { return s_itemDataList; } }

	/// <summary>
	/// The product with this id, or null.
	/// </summary>
	public static ProductData GetProductData(int productId)
	{
		for (int i = 0; i < s_itemDataList.Count; i++)
		{
			if (s_itemDataList[i].id == productId)
				return s_itemDataList[i];
		}
		return null;
	}

	public override void InsertData(List<JSONObject> datas)
	{
		s_itemDataList.Clear();

		foreach (JSONObject data in datas)
		{
			// The first row of an id wins
			ProductData product = new ProductData(data);
			if (GetProductData(product.id) == null)
				s_itemDataList.Add(product);
		}
	}

	public static void LoadTable()
	{
		s_itemDataList.Clear();

		ProductTable table = new ProductTable();

		table.LoadFile(tableName, true);
	}
}
