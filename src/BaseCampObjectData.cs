using UnityEngine;

/// <summary>
/// A base camp's battle values: its hit points and attacks, the resource that charges over time
/// up to a cap (both raised by the resource level), and the attack gauge that normal attacks fill
/// for the special attack.
/// </summary>
public class BaseCampObjectData : ObjectData
{
	/// <summary>
	/// The highest resource level; currentLevel runs from 0 up to it.
	/// </summary>
	public int level;
	public int currentLevel;
	public float currentResource;
	/// <summary>
	/// The attack gauge, 0 to 100.
	/// </summary>
	public float currentAttackCharge;
	/// <summary>
	/// Resource an attack takes, and the seconds before the camp can attack again.
	/// </summary>
	public int attackCost;
	public float attackDelay;

	int m_attackCharge;
	int m_maxResource;
	float m_resourceCharge;

	/// <summary>
	/// attackCharge is the gauge a normal attack adds; maxResource and resourceCharge (a second)
	/// are the resource cap and charge at level 0.
	/// </summary>
	public void SetBaseData(int hitPoint, int attack, int specialAttack, int level, int attackCharge, int maxResource, float resourceCharge, int attackCost, float attackDelay)
	{
		currentMaxHitPoint = currentHitPoint = hitPoint;
		this.attack = attack;
		this.specialAttack = specialAttack;
		this.level = level;
		m_attackCharge = attackCharge;
		m_maxResource = maxResource;
		m_resourceCharge = resourceCharge;
		this.attackCost = attackCost;
		this.attackDelay = attackDelay;
	}

	/// <summary>
	/// The resource cap: the level 0 cap once more for each level.
	/// </summary>
	public int GetMaxResource()
	{
		return m_maxResource * (currentLevel + 1);
	}

	/// <summary>
	/// A level up costs half the current cap.
	/// </summary>
	public bool CheckPossibleToLeverUP()
	{
		return currentLevel < level && currentResource >= GetMaxResource() / 2;
	}

	public bool CheckPossibleToAttack()
	{
		return currentResource >= attackCost;
	}

	public bool CheckMaxGauge()
	{
		return currentAttackCharge >= 100f;
	}

	/// <summary>
	/// Charges the resource for the time passed, faster at each level, up to the cap.
	/// </summary>
	public void ChargeResource(float time)
	{
		currentResource = Mathf.Min(currentResource + m_resourceCharge * (currentLevel + 1) * time, GetMaxResource());
	}

	public bool LevelUp()
	{
		if (!CheckPossibleToLeverUP())
			return false;

		currentResource -= GetMaxResource() / 2;
		currentLevel++;
		return true;
	}

	public bool UseResource(int resource)
	{
		if (currentResource < resource)
			return false;

		currentResource -= resource;
		return true;
	}

	/// <summary>
	/// Pays an attack: a normal one adds to the gauge, the special one empties it.
	/// </summary>
	public void UseAttack(bool isSpecial)
	{
		currentResource -= attackCost;
		currentAttackCharge = isSpecial ? 0f : Mathf.Min(currentAttackCharge + m_attackCharge, 100f);
	}

	public void ResetData()
	{
		currentLevel = 0;
		currentResource = 0f;
		currentAttackCharge = 0f;
	}
}
