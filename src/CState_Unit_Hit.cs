/*
 * Plays the damage animation once, waits 0.3 seconds of frame time, then sends IDLE with zero
 * rest. A further HIT re-enters this state and restarts the timer, and DIE or FLY cut the stagger
 * short.
 */
using UnityEngine;

/// <summary>A short stagger from a hit; then the unit rests and chooses again.</summary>
public class CState_Unit_Hit : CState_Unit_Base
{
	const float HIT_TIME = 0.3f;

	public CState_Unit_Hit()
		: base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
	}

	public override void OnEnter()
	{
		ownerUnit.PlayAnimation(StringList.DAMAGE, false);
		m_stateTimer = 0f;
		m_stateTime = HIT_TIME;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		m_stateTimer += Time.deltaTime;
		// Strictly greater, so a timer that lands exactly on 0.3 runs one more frame.
		if (m_stateTimer > m_stateTime)
			stateStepID = STATE_STEP.STATE_STEP_END;
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_HIT;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		return CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_IDLE, FSM_INPUT.FSM_INPUT_ID_HIT, FSM_INPUT.FSM_INPUT_ID_DIE,
			FSM_INPUT.FSM_INPUT_ID_FLY, FSM_INPUT.FSM_INPUT_ID_HIDE, FSM_INPUT.FSM_INPUT_ID_APPEAR);
	}
}
