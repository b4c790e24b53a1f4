using UnityEngine;

/// <summary>
/// Holding the line for the time given (the attack delay): a defending unit is not staggered and
/// blocks the enemies' targeting behind it; then it rests and chooses again.
/// </summary>
public class CState_Unit_Defense : CState_Unit_Base
{
	public CState_Unit_Defense()
		: base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
	}

	public override void OnEnter()
	{
		// The defence animation where the model has one, else standing.
		ownerUnit.PlayAnimation(StringList.IDLE, true);
		ownerUnit.PlayAnimation(StringList.DEFENSE, true);
		m_stateTimer = 0f;
		m_stateTime = ownerUnit.currFSMMsg.m_stateTotalTime;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		m_stateTimer += Time.deltaTime;
		if (m_stateTimer > m_stateTime)
			stateStepID = STATE_STEP.STATE_STEP_END;
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_DEFENSE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		return CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_IDLE, FSM_INPUT.FSM_INPUT_ID_MOVE, FSM_INPUT.FSM_INPUT_ID_DIE,
			FSM_INPUT.FSM_INPUT_ID_FLY, FSM_INPUT.FSM_INPUT_ID_HIDE, FSM_INPUT.FSM_INPUT_ID_APPEAR);
	}
}
