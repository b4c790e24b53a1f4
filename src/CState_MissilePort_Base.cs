using UnityEngine;


/// <summary>
/// <!--kr==============================================================
/// Shared base for missile port states; caches the owner cast to MissilePort.
/// ===================================================================-->
/// </summary>
public abstract class CState_MissilePort_Base : CState
{
    MissilePort m_ownerMissilePort;

    protected CState_MissilePort_Base()
        : base()
    {

    }

    // 소속 유닛 객체 속성자
    protected MissilePort ownerMissilePort
    {
        get
        {
            if (m_ownerMissilePort == null)
                m_ownerMissilePort = (MissilePort)ownerFSM.ownerObject;
            return m_ownerMissilePort;
        }
    }

    // 소속 모델 애니메이션 매니저 속성자
    protected SpineAnimationManager modelAnimationManager
    {
        get { return ownerMissilePort.modelAnimationManager; }
    }
}
