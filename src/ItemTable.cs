/*
 * Keeps the items table in a static dictionary keyed by item id, which Item.itemData and other
 * callers read through itemDataList.
 */
using System.Collections.Generic;

/// <summary>
/// Battle items by id.
/// </summary>
public class ItemTable : Lorneren.DataTable
{
	const string tableName = "items";

	static Dictionary<int, ItemData> s_itemDataList = new Dictionary<int, ItemData>();
	static public Dictionary<int, ItemData> itemDataList { get { return s_itemDataList; } }

	public override void InsertData(List<JSONObject> datas)
	{
		foreach (JSONObject data in datas)
		{
			// The first row of an id wins
			ItemData item = new ItemData(data);
			if (!s_itemDataList.ContainsKey(item.id))
				s_itemDataList.Add(item.id, item);
		}
	}

	public static void LoadTable()
	{
		// Cleared first, so a reload does not keep ids from the previous load.
		s_itemDataList.Clear();

		ItemTable table = new ItemTable();

		table.LoadFile(tableName, true);
	}
}
