using System.Collections.Generic;

/// <summary>
/// Heroes by id (5001 to 8000).
/// </summary>
public class HeroTable : Lorneren.DataTable
{
	const string tableName = "heroes";

	static Dictionary<int, HeroData> s_itemDataList = new Dictionary<int, HeroData>();

	/// <summary>
	/// The hero with this id, or null.
	/// </summary>
	public static HeroData GetData(int heroId)
	{
		HeroData hero;
		return s_itemDataList.TryGetValue(heroId, out hero) ? hero : null;
	}

	public override void InsertData(List<JSONObject> datas)
	{
		foreach (JSONObject data in datas)
		{
			// The first row of an id wins
			HeroData hero = new HeroData(data);
			if (!s_itemDataList.ContainsKey(hero.id))
				s_itemDataList.Add(hero.id, hero);
		}
	}

	public static void LoadTable()
	{
		s_itemDataList.Clear();

		HeroTable table = new HeroTable();

		table.LoadFile(tableName, true);
	}
}
