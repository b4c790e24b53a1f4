using UnityEngine;

/// <summary>
/// A fireball: drops onto its place and burns the target's side in a small area around it.
/// </summary>
public class FireBallItemObject : ItemObject
{
	const float FALL_HEIGHT = 6f;
	const float FALL_TIME = 0.5f;
	// The width burnt, as wide as the 1.2 spacing between the balls.
	const float AREA_RANGE = 1.2f;

	TObject.CampType m_targetCamp;
	Vector3 m_landPosition;
	float m_timer;

	public void ShowItem(TObject target, Vector3 position)
	{
		m_targetCamp = target.currentCamp;
		m_landPosition = position;
		m_timer = 0f;
		ShowItem(position + new Vector3(0f, FALL_HEIGHT, 0f));
	}

	void Update()
	{
		if (!m_isShow)
			return;

		m_timer += Time.deltaTime;
		cachedTransform.position = m_landPosition + new Vector3(0f, FALL_HEIGHT * Mathf.Max(1f - m_timer / FALL_TIME, 0f), 0f);
		if (m_timer < FALL_TIME)
			return;

		// The item's value is the damage to each unit (and base camp) in the area.
		foreach (TObject unit in ObjectManager.Instance.GetAreaInUnits(m_targetCamp, AREA_RANGE, m_landPosition.x))
		{
			unit.OnDamage((int)m_value, true, false, false);
		}
		HideItem();
	}
}
