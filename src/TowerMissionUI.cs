/*
 * Shows captured towers against a stored maximum as "count/max" with the count colored; the
 * maximum reads 0 until SetMaxTowerCount is called.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TowerMissionUI : MonoBehaviour
{
	[SerializeField] public UILabel descLabel;

	int m_maxTowerCount = 0;

	public int maxTowerCount
	{
		get{ return m_maxTowerCount; }
	}

	public void SetMaxTowerCount(int count)
	{
		m_maxTowerCount = count;
	}

	public void SetTowerCaptureCount(int count)
	{
		descLabel.text = string.Format("[05d3ae]{0}[-]/{1}",count,maxTowerCount);
	}
}
