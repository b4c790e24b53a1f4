using UnityEngine;

/// <summary>
/// Walking back toward its own camp, for the time given, or until another input when the time is
/// zero; then it rests and chooses again.
/// </summary>
public class CState_Unit_BackMove : CState_Unit_Base
{
	public CState_Unit_BackMove()
		: base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
	}

	public override void OnEnter()
	{
		ownerUnit.PlayAnimation(StringList.WALK, true, ownerUnit.moveAnimationSpeed);
		m_stateTimer = 0f;
		m_stateTime = ownerUnit.currFSMMsg.m_stateTotalTime;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		ownerUnit.Move(true);
		m_stateTimer += Time.deltaTime;
		if (m_stateTime > 0f && m_stateTimer > m_stateTime)
			stateStepID = STATE_STEP.STATE_STEP_END;
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_BACK_MOVE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		return CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_IDLE, FSM_INPUT.FSM_INPUT_ID_MOVE, FSM_INPUT.FSM_INPUT_ID_BACK_MOVE,
			FSM_INPUT.FSM_INPUT_ID_ATTACK, FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK, FSM_INPUT.FSM_INPUT_ID_DEFENSE, FSM_INPUT.FSM_INPUT_ID_HIT,
			FSM_INPUT.FSM_INPUT_ID_DIE, FSM_INPUT.FSM_INPUT_ID_FLY, FSM_INPUT.FSM_INPUT_ID_HIDE, FSM_INPUT.FSM_INPUT_ID_APPEAR);
	}
}
