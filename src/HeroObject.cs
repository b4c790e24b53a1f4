using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hero on the battle field: a unit the player can steer (AxisX: -1 left, 1 right, 0 stand)
/// or leave on auto, when it acts by itself and falls back home while in danger. Its runes give
/// it skills, used from the skill buttons.
/// </summary>
public class HeroObject : UnitObject
{
	// Below this share of its hit points the hero is in danger
	const float DANGER_HP_RATE = 0.3f;
	// A skill's value grows by this share of its power for each reinforcement
	const float REINFORCEMENT_RATE = 0.1f;

	public float AxisX;

	bool m_isAuto = true;
	Dictionary<Rune, List<EKSkillDataWrapper.AttributeWrapper>> m_skills;
	Dictionary<Rune, float> m_skillReadyTimes = new Dictionary<Rune, float>();
	EffectObject m_topEffect;
	EffectObject m_shadowEffect;

	public bool isAuto { get { return m_isAuto; } }

	/// <summary>
	/// The skills of the hero's runes: each rune's attributes, valued at its reinforcement.
	/// </summary>
	public Dictionary<Rune, List<EKSkillDataWrapper.AttributeWrapper>> skills
	{
		get
		{
			if (m_skills == null)
			{
				m_skills = new Dictionary<Rune, List<EKSkillDataWrapper.AttributeWrapper>>();
				Hero hero = unitItem as Hero;
				for (int i = 0; hero != null && i < hero.equipRune.Length; ++i)
				{
					Rune rune = hero.equipRune[i];
					if (rune == null || rune.runeData == null || m_skills.ContainsKey(rune))
						continue;

					List<EKSkillDataWrapper.AttributeWrapper> attributes = new List<EKSkillDataWrapper.AttributeWrapper>();
					foreach (EKSkillData.Attribute attribute in rune.runeData.GetSkills().attributes)
						attributes.Add(new EKSkillDataWrapper.AttributeWrapper(attribute, rune.reinforcement, attribute.power * (1f + rune.reinforcement * REINFORCEMENT_RATE)));
					m_skills.Add(rune, attributes);
				}
			}
			return m_skills;
		}
	}

	protected override void _Init()
	{
		base._Init();
		m_objType = ObjectType.Hero;
	}

	public void Left()
	{
		AxisX = -1f;
	}

	public void Right()
	{
		AxisX = 1f;
	}

	public void Stop()
	{
		AxisX = 0f;
	}

	public void SetAuto(bool isAuto)
	{
		m_isAuto = isAuto;
		AxisX = 0f;
	}

	public bool isDangerous()
	{
		return objectData.remainHPPercent < DANGER_HP_RATE;
	}

	/// <summary>
	/// The marks over and under the hero, in its side's colour; they go with the hero.
	/// </summary>
	public void ShowHeroEffect()
	{
		bool isPlayer = currentCamp == CampType.Player;
		_ShowEffect(ref m_topEffect, isPlayer ? EffectType.hero_top : EffectType.hero_top_enemy, new Vector3(0f, unitItem.unitData.size, 0f));
		_ShowEffect(ref m_shadowEffect, isPlayer ? EffectType.hero_shadow : EffectType.hero_shadow_enemy, Vector3.zero);
	}

	void _ShowEffect(ref EffectObject effect, EffectType effectType, Vector3 position)
	{
		if (effect != null)
			effect.HideObject();
		effect = EffectObjectPool.Instance.ShowObject(effectType, cachedTransform, position);
	}

	/// <summary>
	/// True while the hero heads home: steered toward its own camp, or on auto while
	/// ObjectManager finds it in danger at the front.
	/// </summary>
	bool _IsBack()
	{
		if (m_isAuto)
			return ObjectManager.Instance.RunAwayCheck(this);
		return AxisX != 0f && (AxisX < 0f) != (currentCamp == CampType.Enemy);
	}

	/// <summary>
	/// A steered hero walks as AxisX says and stands at 0.
	/// </summary>
	public override void Move(bool isBack = false)
	{
		if (!m_isAuto && AxisX == 0f)
			return;
		base.Move(isBack || _IsBack());
	}

	/// <summary>
	/// A hero heading home does not stop to fight.
	/// </summary>
	public override bool AvailableBasicAction(float penalty = 0)
	{
		return !_IsBack() && base.AvailableBasicAction(penalty);
	}

	/// <summary>
	/// Uses the rune's skill when its cool time is over: a summon calls its units; the other
	/// actions reach the units (and camp) around the first target in the skill's range. False
	/// while cooling down, when the hero is down, or when nothing was reached.
	/// </summary>
	public bool AttatchSkill(Rune rune)
	{
		float readyTime;
		if (!isLive || (m_skillReadyTimes.TryGetValue(rune, out readyTime) && Time.time < readyTime))
			return false;

		bool isUsed = false;
		foreach (EKSkillDataWrapper.AttributeWrapper attribute in skills[rune])
		{
			if (attribute.actionType == EKActionType.Summon)
			{
				ObjectManager.Instance.SummonSkill(this, attribute);
				isUsed = true;
				continue;
			}

			EKSkillData.Attribute data = attribute.attribute;
			EKTargetInfo targetInfo = new EKTargetInfo(data.targetGroup, data.targetType, data.range, data.area);
			TObject target = ObjectManager.Instance.GetTargetUnit(this, targetInfo);
			if (target == null)
				continue;

			foreach (TObject unit in ObjectManager.Instance.GetAreaInUnits(this, target.cachedTransform.position, targetInfo))
			{
				switch (attribute.actionType)
				{
					case EKActionType.Attack:
						unit.OnDamage((int)attribute.value, false, true, false);
						break;
					case EKActionType.Heal:
						unit.OnRecovery((int)attribute.value);
						break;
					default:
						unit.ApplyStatus(data.name, attribute);
						break;
				}
				EffectObjectPool.Instance.ShowObject(data.effect, unit.GetCenterPosition(), this);
				isUsed = true;
			}
		}

		if (isUsed)
			m_skillReadyTimes[rune] = Time.time + rune.runeData.coolTime;
		return isUsed;
	}
}
