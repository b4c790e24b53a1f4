/// <summary>The tower's states.</summary>
public class CFSM_Tower : CFSM
{
	public CFSM_Tower()
	{
		// Idle is added first, so each new tower starts idle rather than hidden.
		AddState(new CState_Tower_Idle());
		AddState(new CState_Tower_Attack());
		AddState(new CState_Tower_Change());
		AddState(new CState_Tower_Hide());
	}
}
