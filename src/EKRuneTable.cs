using System.Collections.Generic;

/// <summary>
/// Runes by id (8001 and up).
/// </summary>
public class EKRuneTable : Lorneren.DataTable
{
	const string tableName = "runes";

	static Dictionary<int, EKRuneData> s_itemDataList = new Dictionary<int, EKRuneData>();

	/// <summary>
	/// The rune with this id, or null.
	/// </summary>
	public static EKRuneData GetData(int runeId)
	{
		EKRuneData rune;
		return s_itemDataList.TryGetValue(runeId, out rune) ? rune : null;
	}

	public override void InsertData(List<JSONObject> datas)
	{
		foreach (JSONObject data in datas)
		{
			// The first row of an id wins
			EKRuneData rune = new EKRuneData(data);
			if (!s_itemDataList.ContainsKey(rune.id))
				s_itemDataList.Add(rune.id, rune);
		}
	}

	public static void LoadTable()
	{
		s_itemDataList.Clear();

		EKRuneTable table = new EKRuneTable();

		table.LoadFile(tableName, true);
	}
}
