using UnityEngine;

/// <summary>
/// A summoned unit: from its first attack it lives the delay time of its table row in seconds,
/// then dies.
/// </summary>
public class SummonUnitObject : UnitObject
{
	float m_lifeTimer = -1f;

	/// <summary>Starts the life count once; later calls leave the running count alone.</summary>
	public void StartLifeCheck()
	{
		if (m_lifeTimer < 0f)
			m_lifeTimer = unitItem.unitData.delayTime;
	}

	protected override bool _Update()
	{
		if (m_isActive && m_isPause == false && isLive && m_lifeTimer >= 0f)
		{
			m_lifeTimer -= Time.deltaTime;
			if (m_lifeTimer < 0f)
			{
				objectData.SetCurrentHitPoint(0);
				CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_DIE);
			}
		}
		return base._Update();
	}

	public override void Respawn(TObject baseCamp, float xPos)
	{
		m_lifeTimer = -1f;
		base.Respawn(baseCamp, xPos);
	}
}
