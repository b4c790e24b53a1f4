using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The enemy camp of a normal stage. It sends the stage's units, each picked by its ratio, as its
/// camp's resource pays for them and the last one's delay runs out; the semi bosses come when the
/// camp is down to two thirds of its hit points and the bosses at one third.
/// </summary>
public class AutoRespawnControler : MonoBehaviour
{
	BaseCampObject m_baseCamp;
	List<Unit> m_appearUnits = new List<Unit>();
	List<int> m_appearRatios = new List<int>();
	List<Unit> m_semiBosses = new List<Unit>();
	List<Unit> m_bosses = new List<Unit>();

	Unit m_nextUnit;
	float m_nextTime;
	float m_lastTime;
	bool m_isSemiBoss;
	bool m_isBoss;

	public void SetStageData(StageData stageData)
	{
		m_baseCamp = GetComponent<BaseCampObject>();

		for (int i = 0; i < stageData.se_appearUnit.Length; ++i)
		{
			// A unit never picked (ratio 0) or not in the table is left out
			if (UnitTable.GetUnitData(stageData.se_appearUnit[i].Get()) != null && stageData.GetAppearUnitRatio(i) > 0)
			{
				m_appearUnits.Add(new Unit(-1, stageData.se_appearUnit[i].Get(), stageData.GetAppearUnitLv(i), 0, 0));
				m_appearRatios.Add(stageData.GetAppearUnitRatio(i));
			}
		}
		for (int i = 0; stageData.se_semiBoss != null && i < stageData.se_semiBoss.Length; ++i)
		{
			if (UnitTable.GetUnitData(stageData.GetSemiBoss(i)) != null)
				m_semiBosses.Add(new Unit(-1, stageData.GetSemiBoss(i), stageData.GetSemiBossLv(i), 0, 0));
		}
		for (int i = 0; stageData.se_boss != null && i < stageData.se_boss.Length; ++i)
		{
			if (UnitTable.GetUnitData(stageData.GetBoss(i)) != null)
				m_bosses.Add(new Unit(-1, stageData.GetBoss(i), stageData.GetBossLv(i), 0, 0));
		}
	}

	void Update()
	{
		if (StageManager.Instance.currentState != StageManager.StageState.Play || StageManager.Instance.isEnd || !m_baseCamp.isLive)
			return;

		// The camp's timer going back means a new round
		if (m_baseCamp.activeTimer < m_lastTime)
		{
			m_nextTime = 0f;
			m_isSemiBoss = m_isBoss = false;
		}
		m_lastTime = m_baseCamp.activeTimer;

		if (!m_isSemiBoss && m_baseCamp.objectData.remainHPPercent <= 2f / 3f)
		{
			m_isSemiBoss = true;
			for (int i = 0; i < m_semiBosses.Count; ++i)
				ObjectManager.Instance.RespawnUnit(m_baseCamp, m_semiBosses[i]);
		}
		if (!m_isBoss && m_baseCamp.objectData.remainHPPercent <= 1f / 3f)
		{
			m_isBoss = true;
			for (int i = 0; i < m_bosses.Count; ++i)
				ObjectManager.Instance.RespawnUnit(m_baseCamp, m_bosses[i]);
		}

		if (m_appearUnits.Count == 0 || m_baseCamp.activeTimer < m_nextTime)
			return;

		// The unit picked waits until the resource pays for it
		if (m_nextUnit == null)
			m_nextUnit = _PickUnit();
		UnitData unitData = m_nextUnit.unitData;
		if (m_baseCamp.baseCampObjectData.UseResource(unitData.spendResource))
		{
			ObjectManager.Instance.RespawnUnit(m_baseCamp, m_nextUnit);
			m_nextTime = m_baseCamp.activeTimer + unitData.delayTime;
			m_nextUnit = null;
		}
	}

	Unit _PickUnit()
	{
		int total = 0;
		for (int i = 0; i < m_appearRatios.Count; ++i)
			total += m_appearRatios[i];

		int roll = Util.Rand(0, total - 1);
		for (int i = 0; i < m_appearRatios.Count; ++i)
		{
			roll -= m_appearRatios[i];
			if (roll < 0)
				return m_appearUnits[i];
		}
		return m_appearUnits[m_appearUnits.Count - 1];
	}
}
