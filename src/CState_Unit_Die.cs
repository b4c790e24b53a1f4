/*
 * Ends a dying unit's statuses, plays its death animation once and puts a tombstone at its
 * position. It then waits a fixed time before sending HIDE, which takes it into the hide state.
 * Only HIDE and APPEAR can interrupt it.
 */
using UnityEngine;

/// <summary>
/// Death: statuses end, a tombstone shows, and after a moment the unit hides back into its pool.
/// </summary>
public class CState_Unit_Die : CState_Unit_Base
{
	const float DIE_TIME = 1f;

	public CState_Unit_Die()
		: base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_HIDE);
	}

	public override void OnEnter()
	{
		ownerUnit.ExitStatus();
		ownerUnit.PlayAnimation(StringList.DIE, false);
		EffectObjectPool.Instance.ShowObject(EffectType.TombStoneEffect, ownerUnit.cachedTransform.position, ownerUnit);
		m_stateTimer = 0f;
		m_stateTime = DIE_TIME;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		m_stateTimer += Time.deltaTime;
		// Strictly greater, so the state ends on the first frame the timer passes one second.
		if (m_stateTimer > m_stateTime)
			stateStepID = STATE_STEP.STATE_STEP_END;
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_DIE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		return CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_HIDE, FSM_INPUT.FSM_INPUT_ID_APPEAR);
	}
}
