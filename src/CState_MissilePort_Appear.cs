/// <summary>The port rises: plays its appear animation, then goes idle at once.</summary>
public class CState_MissilePort_Appear : CState_MissilePort_Base
{
	public CState_MissilePort_Appear()
		: base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f, null);
	}

	public override void OnEnter()
	{
		modelAnimationManager.CrossFadeAuto(StringList.APPEAR, false, 1f);
		modelAnimationManager.EventTrigger = null;
		modelAnimationManager.EndEventTrigger = delegate
		{
			modelAnimationManager.EndEventTrigger = null;
			SetStateStep(STATE_STEP.STATE_STEP_END);
		};
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_APPEAR;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
		switch (FSMMsg.m_nInputID)
		{
			case FSM_INPUT.FSM_INPUT_ID_IDLE:
				nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
				return true;
			case FSM_INPUT.FSM_INPUT_ID_HIDE:
				nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
				return true;
		}
		return false;
	}
}
