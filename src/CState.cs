/// <summary>
/// A state of an object's state machine. The machine runs OnEnter, OnUpdate or OnEnd each frame
/// by the step the state sets itself.
/// </summary>
public abstract class CState
{
	public CFSM ownerFSM;
	public FSM_STATE stateID;

	protected float m_stateTimer;
	protected float m_stateTime;

	protected CState()
	{
	}

	public STATE_STEP stateStepID
	{
		get;
		set;
	}

	public void SetStateStep(STATE_STEP step)
	{
		stateStepID = step;
	}

	public abstract void OnEnter();
	public abstract void OnUpdate();
	public abstract void OnEnd();
	public abstract void SetStateID();
	public abstract bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID);
}
