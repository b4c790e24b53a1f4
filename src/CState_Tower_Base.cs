/// <summary>
/// <!--kr==============================================================
/// 구조물 상태 기본 클래스이다.
/// ===================================================================-->
/// </summary>
using UnityEngine;

/// <summary>
/// Shared base for tower states; caches the owner cast to TowerObject and exposes its animation
/// manager.
/// </summary>
public abstract class CState_Tower_Base : CState
{
    TowerObject m_ownerTower;

    protected CState_Tower_Base()
        : base()
    {

    }

    // 소속 유닛 객체 속성자
    protected TowerObject ownerTower
    {
        get
        {
            // The cast happens once on first use; the owner must be a TowerObject or this throws.
            if (m_ownerTower == null)
            {
                m_ownerTower = (TowerObject)ownerFSM.ownerObject;
            }
            return m_ownerTower;
        }
    }

    // 소속 모델 애니메이션 매니저 속성자
    protected SpineAnimationManager spineAnimationManager
    {
        get
        {
            return ownerFSM.ownerObject.modelAnimationManager;
        }
    }
}
