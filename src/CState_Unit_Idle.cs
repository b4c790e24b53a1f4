/// <summary>
/// The rest between actions: stands for the time it is given (what an attack left of its delay),
/// then, as the appear state does, attacks, defends or walks on.
/// </summary>
public class CState_Unit_Idle : CState_Unit_Appear
{
	public CState_Unit_Idle()
		: base()
	{
	}

	public override void OnEnter()
	{
		m_stateTimer = 0f;
		m_stateTime = ownerUnit.currFSMMsg.m_stateTotalTime;
		ownerUnit.PlayAnimation(StringList.IDLE, true);
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_IDLE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		if (CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_FLY, FSM_INPUT.FSM_INPUT_ID_IDLE))
			return true;
		return base.Transition(FSMMsg, out nNextStateID);
	}
}
