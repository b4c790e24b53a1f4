using UnityEngine;

/// <summary>
/// A nuke: falls from where it is shown to the ground in downTime seconds, then blasts the field
/// through ObjectManager.HitNuclear.
/// </summary>
public class NuclearItemObject : ItemObject
{
	const float GROUND_Y = 2f;

	public float downTime;

	Vector3 m_startPosition;
	float m_timer;

	public override void ShowItem(Vector3 position)
	{
		m_startPosition = position;
		m_timer = 0f;
		base.ShowItem(position);
	}

	void Update()
	{
		if (!m_isShow)
			return;

		m_timer += Time.deltaTime;
		Vector3 ground = new Vector3(m_startPosition.x, GROUND_Y, m_startPosition.z);
		cachedTransform.position = Vector3.Lerp(m_startPosition, ground, m_timer / downTime);
		if (m_timer >= downTime)
		{
			HideItem();
			ObjectManager.Instance.HitNuclear();
		}
	}
}
