/// <summary>
/// The unit is off the field: a unit still active (dead, or gone up a tower) goes back to its
/// pool. Only APPEAR brings it out.
/// </summary>
public class CState_Unit_Hide : CState_Unit_Base
{
	public CState_Unit_Hide()
		: base()
	{
	}

	public override void OnEnd()
	{
	}

	public override void OnEnter()
	{
		if (ownerUnit.isActive)
			ObjectManager.Instance.DeactiveUnit(ownerUnit);
		stateStepID = STATE_STEP.STATE_STEP_UPDATE2;
	}

	public override void OnUpdate()
	{
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_HIDE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		return CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_APPEAR, FSM_INPUT.FSM_INPUT_ID_HIDE);
	}
}
