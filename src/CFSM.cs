using System.Collections.Generic;

/// <summary>
/// An object's state machine: its states by id, the current one, and the messages that move
/// between them.
/// </summary>
public class CFSM
{
	Dictionary<FSM_STATE, CState> m_states = new Dictionary<FSM_STATE, CState>();
	CState m_currState;

	public TObject ownerObject
	{
		get;
		set;
	}

	public FSM_STATE currStateID
	{
		get { return m_currState.stateID; }
	}

	protected void AddState(CState state)
	{
		state.ownerFSM = this;
		state.SetStateID();
		m_states[state.stateID] = state;
		// The first state added is where the machine starts.
		if (m_currState == null)
			m_currState = state;
	}

	/// <summary>
	/// Asks the current state to accept the input; on acceptance the message becomes the owner's
	/// current one and the next state starts at its enter step. A refused input is dropped.
	/// </summary>
	public static void SendFSMMessage(TObject obj, FSM_INPUT input, float stateTotalTime = 0f, object param = null)
	{
		CFSM fsm = obj.m_fsm;
		if (fsm == null)
			return;

		CFSMMsg msg = new CFSMMsg(input, stateTotalTime, param);
		FSM_STATE next;
		if (fsm.m_currState.Transition(msg, out next) == false || fsm.m_states.ContainsKey(next) == false)
			return;

		obj.currFSMMsg = msg;
		fsm.m_currState = fsm.m_states[next];
		fsm.m_currState.stateStepID = STATE_STEP.STATE_STEP_ENTER;
	}

	/// <summary>One frame of the current state, by its step.</summary>
	public void Update()
	{
		CState state = m_currState;
		switch (state.stateStepID)
		{
			case STATE_STEP.STATE_STEP_ENTER:
				state.OnEnter();
				break;
			case STATE_STEP.STATE_STEP_UPDATE:
				state.OnUpdate();
				break;
			case STATE_STEP.STATE_STEP_END:
				state.OnEnd();
				break;
		}
	}
}
