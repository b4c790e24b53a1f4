using UnityEngine;

/// <summary>
/// A unit's battle values at its level: hit points and attacks grow with the level by the rates
/// of its growth type; statuses move the params (percent changes by EKParamType) on top of them.
/// </summary>
public class UnitObjectData : ObjectData
{
	int[] m_params = new int[System.Enum.GetValues(typeof(EKParamType)).Length];
	int m_baseAttack;
	int m_baseSpecialAttack;
	float m_attackSpeed;
	float m_moveSpeed;

	public float attackRange;

	/// <summary>Percent change of the attack speed; it also speeds up the attack animations.</summary>
	public int attackParam
	{
		get { return m_params[(int)EKParamType.AttackSpeed]; }
	}

	/// <summary>Seconds from one attack to the next.</summary>
	public float attackDelay
	{
		get { return m_attackSpeed * 100f / Mathf.Max(100 + attackParam, 1); }
	}

	/// <summary>The move speed as a part of the table's, e.g. 0.7 under a slow of 30.</summary>
	public float moveSpeedRate
	{
		get { return Mathf.Max(100 + m_params[(int)EKParamType.MoveSpeed], 0) / 100f; }
	}

	public float moveSpeed
	{
		get { return m_moveSpeed * moveSpeedRate; }
	}

	/// <summary>Percent of the damage taken away, at most all of it.</summary>
	public int reduceDamage
	{
		get { return Mathf.Clamp(m_params[(int)EKParamType.Armor], 0, 100); }
	}

	/// <summary>
	/// The multiplier of a stat at the level: each level past the first adds a tenth of the
	/// growth rate, e.g. level 11 with rate 1.2 doubles and a fifth.
	/// </summary>
	public static float GrowthRate(UnitData data, int level, bool isHitPoint)
	{
		UnitGrowthData growth;
		float rate = 1f;
		if (UnitGrowthTable.itemDataList.TryGetValue(data.growthType, out growth))
			rate = isHitPoint ? growth.hpRate : growth.attackRate;
		return 1f + (Mathf.Max(level, 1) - 1) * rate * 0.1f;
	}

	/// <summary>Sets every value from the table row at the level, with no params and full HP.</summary>
	public void SetStatus(UnitData data, int level)
	{
		System.Array.Clear(m_params, 0, m_params.Length);
		currentMaxHitPoint = Mathf.RoundToInt(data.hitPoint * GrowthRate(data, level, true));
		m_baseAttack = Mathf.RoundToInt(data.attack * GrowthRate(data, level, false));
		m_baseSpecialAttack = Mathf.RoundToInt(data.specialAttack * GrowthRate(data, level, false));
		critical = data.critical;
		specialAttackRate = data.specialAttackRate;
		m_attackSpeed = data.attackSpeed;
		m_moveSpeed = data.moveSpeed;
		attackRange = data.attackRange;
		_ApplyAttack();
		currentHitPoint = currentMaxHitPoint;
	}

	public void IncreaseParam(EKParamType type, int value)
	{
		m_params[(int)type] += value;
		if (type == EKParamType.Attack)
			_ApplyAttack();
	}

	public void DecreaseParam(EKParamType type, int value)
	{
		IncreaseParam(type, -value);
	}

	void _ApplyAttack()
	{
		int rate = Mathf.Max(100 + m_params[(int)EKParamType.Attack], 0);
		attack = m_baseAttack * rate / 100;
		specialAttack = m_baseSpecialAttack * rate / 100;
	}
}
