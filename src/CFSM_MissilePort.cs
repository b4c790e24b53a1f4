/// <summary>
/// The missile port's states. Hide comes first: the port starts hidden, and hide accepts the APPEAR
/// that ShowMissilePort sends.
/// </summary>
public class CFSM_MissilePort : CFSM
{
	public CFSM_MissilePort()
	{
		AddState(new CState_MissilePort_Hide());
		AddState(new CState_MissilePort_Appear());
		AddState(new CState_MissilePort_Idle());
		AddState(new CState_MissilePort_Attack());
	}
}
