/// <summary>
/// A flag-man at his tower rides its lift up: the tower takes him as its rider (or loses its old
/// one), and he leaves the field.
/// </summary>
public class CState_Unit_Climb : CState_Unit_Base
{
	public CState_Unit_Climb()
		: base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_HIDE);
	}

	public override void OnEnter()
	{
		TowerObject tower = ownerUnit.GetTargetTower();
		if (tower != null && tower.AvailShowLift(ownerUnit))
		{
			tower.ShowLift(ownerUnit);
			stateStepID = STATE_STEP.STATE_STEP_END;
		}
		else
		{
			// The lift was taken meanwhile: he stays on the field.
			CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
		}
	}

	public override void OnUpdate()
	{
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_CLIMB;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		return CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_HIDE, FSM_INPUT.FSM_INPUT_ID_IDLE, FSM_INPUT.FSM_INPUT_ID_APPEAR);
	}
}
