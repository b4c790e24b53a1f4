using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A wind storm: sweeps from one base toward targetType's base, hitting each unit of that side it
/// reaches once with a powerful (throwing) hit of the item's value, and ends at that base.
/// </summary>
public class WindStormObject : ItemObject
{
	const float SPEED = 6f;
	const float AREA_RANGE = 1f;

	public TObject.CampType targetType;

	List<TObject> m_hitUnits = new List<TObject>();

	public void ShowItem(Vector3 position, TObject.CampType targetType)
	{
		this.targetType = targetType;
		m_hitUnits.Clear();
		ShowItem(position);
	}

	void Update()
	{
		if (!m_isShow)
			return;

		// Against the enemy it blows right, against the player left.
		float dir = targetType == TObject.CampType.Enemy ? 1f : -1f;
		cachedTransform.position += new Vector3(dir * SPEED * Time.deltaTime, 0f, 0f);
		float x = cachedTransform.position.x;

		foreach (TObject unit in ObjectManager.Instance.GetAreaInUnits(targetType, AREA_RANGE, x))
		{
			if (unit is UnitObject && !m_hitUnits.Contains(unit))
			{
				m_hitUnits.Add(unit);
				// A powerful hit: the unit is thrown up (FLY).
				unit.OnDamage((int)m_value, true, false, false);
			}
		}

		TObject baseCamp = targetType == TObject.CampType.Enemy ? (TObject)ObjectManager.Instance.enemyBaseCamp : ObjectManager.Instance.playerBaseCamp;
		if (dir * (x - baseCamp.centerXPos) >= 0f)
			ObjectManager.Instance.HideWindStorm(targetType);
	}
}
