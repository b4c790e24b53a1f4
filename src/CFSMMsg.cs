/// <summary>
/// An input sent to an object's state machine: the input, the total time of the state it leads
/// to, and a parameter (e.g. the camp of a tower's new team).
/// </summary>
public class CFSMMsg
{
	public FSM_INPUT m_nInputID;
	public float m_stateTotalTime;
	public object m_param;

	public CFSMMsg(FSM_INPUT inputID, float stateTotalTime, object param)
	{
		m_nInputID = inputID;
		m_stateTotalTime = stateTotalTime;
		m_param = param;
	}
}
