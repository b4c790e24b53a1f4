/// <summary>
/// A unit's state machine. A new unit waits hidden in its pool, so the hide state comes first:
/// it takes the APPEAR that Respawn sends.
/// </summary>
public class CFSM_Unit : CFSM
{
	// The state each input leads to, by FSM_INPUT value.
	static readonly FSM_STATE[] s_inputStates = {
		FSM_STATE.FSM_STATE_ID_IDLE, FSM_STATE.FSM_STATE_ID_ATTACK, FSM_STATE.FSM_STATE_ID_CLIMB,
		FSM_STATE.FSM_STATE_ID_HIT, FSM_STATE.FSM_STATE_ID_DIE, FSM_STATE.FSM_STATE_ID_MOVE,
		FSM_STATE.FSM_STATE_ID_HIDE, FSM_STATE.FSM_STATE_ID_CHANGE, FSM_STATE.FSM_STATE_ID_DEFENSE,
		FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK, FSM_STATE.FSM_STATE_ID_BACK_MOVE, FSM_STATE.FSM_STATE_ID_APPEAR,
		FSM_STATE.FSM_STATE_ID_FLY,
	};

	public CFSM_Unit()
	{
		AddState(new CState_Unit_Hide());
		AddState(new CState_Unit_Appear());
		AddState(new CState_Unit_Idle());
		AddState(new CState_Unit_Walk());
		AddState(new CState_Unit_BackMove());
		AddState(new CState_Unit_Attack());
		AddState(new CState_Unit_SpecialAttack());
		AddState(new CState_Unit_Defense());
		AddState(new CState_Unit_Hit());
		AddState(new CState_Unit_Fly());
		AddState(new CState_Unit_Die());
		AddState(new CState_Unit_Climb());
	}

	/// <summary>True when the message's input is one of the inputs; next is the state it names.</summary>
	public static bool Accept(CFSMMsg FSMMsg, out FSM_STATE nNextStateID, params FSM_INPUT[] inputs)
	{
		nNextStateID = s_inputStates[(int)FSMMsg.m_nInputID];
		return System.Array.IndexOf(inputs, FSMMsg.m_nInputID) >= 0;
	}
}
