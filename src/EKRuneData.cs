using System.Collections.Generic;

/// <summary>
/// One row of the runes table (ids 8001 and up).
/// </summary>
public class EKRuneData
{
	public int id;
	/// <summary>
	/// Seconds before the hero can use the rune's skill again.
	/// </summary>
	public float coolTime;

	EKSkillData m_skills = new EKSkillData();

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
		coolTime = data.GetFloat("coolTime");

		// Each row of "skills" is one attribute of the rune's skill, its enums by member name.
		foreach (JSONObject skill in data.GetJSONList("skills") ?? new List<JSONObject>())
		{
			EKSkillData.Attribute attribute = new EKSkillData.Attribute(skill.GetString("name", string.Empty), skill.GetInt("rate", 100), skill.GetInt("power"), skill.GetInt("applyPower"),
				Util.Parse<EKApplyType>(skill.GetString("applyType")), Util.Parse<EKTargetGroup>(skill.GetString("targetGroup")), Util.Parse<EKTargetType>(skill.GetString("targetType")),
				skill.GetFloat("range"), skill.GetFloat("area"), Util.Parse<EffectType>(skill.GetString("effect", "None")), Util.Parse<SoundManager.characterSoundName>(skill.GetString("sound", "none")));
			attribute.actionType = Util.Parse<EKActionType>(skill.GetString("actionType"));
			attribute.summonId = skill.GetIntList("summonId") ?? attribute.summonId;
			m_skills.attributes.Add(attribute);
		}
	}

	public EKSkillData GetSkills()
	{
		return m_skills;
	}
}
