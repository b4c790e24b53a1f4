/// <summary>
/// The port goes down: plays its hide animation (when the model has one) and then hides the port.
/// It stays here until APPEAR.
/// </summary>
public class CState_MissilePort_Hide : CState_MissilePort_Base
{
	public CState_MissilePort_Hide()
		: base()
	{
	}

	public override void OnEnd()
	{
		ownerMissilePort.HideObject();
	}

	public override void OnEnter()
	{
		modelAnimationManager.EventTrigger = null;
		modelAnimationManager.EndEventTrigger = null;
		if (modelAnimationManager.AvailableAnimtion(StringList.HIDE))
		{
			modelAnimationManager.CrossFadeAuto(StringList.HIDE, false, 1f);
			modelAnimationManager.EndEventTrigger = delegate
			{
				modelAnimationManager.EndEventTrigger = null;
				SetStateStep(STATE_STEP.STATE_STEP_END);
			};
			stateStepID = STATE_STEP.STATE_STEP_UPDATE;
		}
		else
		{
			stateStepID = STATE_STEP.STATE_STEP_END;
		}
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
		nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
		return FSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_APPEAR;
	}
}
