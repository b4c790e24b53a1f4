/// <summary>
/// One row of the items table. The id is the item's ItemObject.ItemType value.
/// </summary>
public class ItemData
{
	public int id;
	/// <summary>
	/// Gold price of one item.
	/// </summary>
	public int price;
	/// <summary>
	/// Cost of the item in a PVP deck.
	/// </summary>
	public int cost;
	/// <summary>
	/// The effect's strength; for the timed items (StopTime, AttackAura, DefenseAura) its seconds.
	/// </summary>
	public float value;

	// Indexed by (int)LangPack.LangType
	string[] m_name = new string[2];

	public string name
	{
		get
		{
			string text = m_name[(int)LangPack.langType];
			return string.IsNullOrEmpty(text) ? m_name[(int)LangPack.LangType.KOR] : text;
		}
	}

	public ItemData(JSONObject data)
	{
		id = data.GetInt("id");
		price = data.GetInt("price");
		cost = data.GetInt("cost", 1);
		value = data.GetFloat("value");
		m_name[(int)LangPack.LangType.KOR] = data.GetString("name", string.Empty);
		m_name[(int)LangPack.LangType.ENG] = data.GetString("nameEng", string.Empty);
	}
}
