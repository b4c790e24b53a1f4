/// <summary>Shared base for missile port states; caches the owner cast to MissilePort.</summary>
public abstract class CState_MissilePort_Base : CState
{
	MissilePort m_ownerMissilePort;

	protected CState_MissilePort_Base()
		: base()
	{
	}

	protected MissilePort ownerMissilePort
	{
		get
		{
			if (m_ownerMissilePort == null)
				m_ownerMissilePort = (MissilePort)ownerFSM.ownerObject;
			return m_ownerMissilePort;
		}
	}

	protected SpineAnimationManager modelAnimationManager
	{
		get { return ownerMissilePort.modelAnimationManager; }
	}
}
