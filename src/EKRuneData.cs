/// <summary>
/// One row of the runes table (ids 8001 and up).
/// </summary>
public class EKRuneData
{
	public int id;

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

	public EKRuneData(JSONObject data)
	{
		id = data.GetInt("id");
		m_name[(int)LangPack.LangType.KOR] = data.GetString("name", string.Empty);
		m_name[(int)LangPack.LangType.ENG] = data.GetString("nameEng", string.Empty);
	}
}
