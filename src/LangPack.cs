using System.Collections.Generic;

/// <summary>
/// The game's texts by key in every language, from the "lang" table: one row a key, with a column
/// per LangType name ({"key": "...", "KOR": "...", "ENG": "..."}).
/// </summary>
public class LangPack : Lorneren.DataTable
{
	/// <summary>
	/// Also the index of the language slots in name arrays (UnitData.m_name).
	/// </summary>
	public enum LangType
	{
		KOR = 0,
		ENG = 1,
	}

	const string tableName = "lang";

	static Dictionary<string, string[]> s_texts = new Dictionary<string, string[]>();

	/// <summary>
	/// The language picked in the settings, read again by ReloadLang.
	/// </summary>
	public static LangType langType { get; private set; }

	/// <summary>
	/// The text of key in the current language, else its Korean text, else the key itself.
	/// </summary>
	public static string Get(string key)
	{
		string[] texts;
		if (key == null || !s_texts.TryGetValue(key, out texts))
			return key;

		string text = texts[(int)langType];
		if (string.IsNullOrEmpty(text))
			text = texts[(int)LangType.KOR];
		return text ?? key;
	}

	/// <summary>
	/// Takes the language from the settings and loads the texts again.
	/// </summary>
	public static void ReloadLang()
	{
		langType = (LangType)PlayerPrefsManager.GetLang();
		if (langType < LangType.KOR || langType > LangType.ENG)
			langType = LangType.KOR;

		s_texts.Clear();

		LangPack table = new LangPack();

		table.LoadFile(tableName, true);
	}

	public override void InsertData(List<JSONObject> datas)
	{
		foreach (JSONObject data in datas)
		{
			string key = data.GetString("key");
			if (string.IsNullOrEmpty(key) || s_texts.ContainsKey(key))
				continue;

			string[] texts = new string[2];
			for (LangType lang = LangType.KOR; lang <= LangType.ENG; ++lang)
				texts[(int)lang] = data.GetString(lang.ToString());
			s_texts.Add(key, texts);
		}
	}
}
