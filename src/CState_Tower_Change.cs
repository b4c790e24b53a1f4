/*
 * Moves a tower to a new camp. OnEnter reads the camp from the current message's m_param, plays a
 * sound for it and picks a Spine skin from the rider's camp and attack type. It then applies the
 * camp and plays REVERSE for a neutral result or TRANSFORM otherwise. While that runs, OnUpdate
 * blends the shadow scale toward its target until the end handler ends the state. OnEnd snaps the
 * shadow, shows or hides the target area, counts Player captures and asks for IDLE.
 */
using UnityEngine;
using Lorneren;

/// <summary>
/// <!--kr==============================================================
/// 구조물 변형 상태 클래스이다.
/// ===================================================================-->
/// </summary>
public class CState_Tower_Change : CState_Tower_Base
{
    // 다음 진영 타입
    public TObject.CampType nextCampType = TObject.CampType.None;
    //이전 스케일사이즈
    float m_prevShadowSize;
    //현재 스케일사이즈
    float m_shadowSize;

    public CState_Tower_Change()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
        // This is read after OnEnter called SetCampType(nextCampType); the else branch handles a
        // tower left in camp None.
        if (ownerTower.currentCamp != TObject.CampType.None)
        {
            ownerTower.targetArea.ShowTargetArea();
            if (ownerTower.currentCamp == TObject.CampType.Player)
            {
                // The count rises once per change into the Player camp, not for a change into
                // Enemy or None.
                StageManager.Instance.captureCount++;
            }
        }
        else
        {
            // A neutral tower gets the PLAYERGUN skin, overriding any skin set in OnEnter, and
            // loses its target area.
            ownerTower.modelSkeleton.skeleton.SetSkin(StringList.PLAYERGUN);
            ownerTower.targetArea.HideTargetArea();
        }
        // Snaps the shadow to the target, since the last OnUpdate frame may stop short of t = 1.
        ownerTower.ChangeShadowScale(m_shadowSize);
        
        // 유닛에 대한 기본 상태로 전환 메시지 발송
        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0.0f);
    }


    // 상태 시작
    public override void OnEnter()
    {

        nextCampType = (TObject.CampType)ownerTower.currFSMMsg.m_param;
        bool isNeutral = false;
        // The blend starts from the shadow's current x scale, whatever an earlier change left
        // there.
        m_prevShadowSize = ownerTower.shadowTransform.localScale.x;
        // The target is 1.0 for Enemy and Player and 0.62 for None. A camp value outside these
        // three cases keeps 1.0 and plays no sound.
        m_shadowSize = 1.0f;
        switch (nextCampType)
        {
            case TObject.CampType.Enemy:
                SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_ready.ToString() );
                break;
            case TObject.CampType.None:
                isNeutral = true;
                SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_neutral.ToString());
                
                m_shadowSize = 0.62f;
                break;
            case TObject.CampType.Player:
                SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_ready.ToString());
                break;
        }
        if (ownerTower.rider != null)
        {
            // Any rider camp other than Player yields the enemy prefix, so a Player rider with a
            // Slow attack gets skin player_iced. Other attack types leave the skin unchanged.
            string teamColorName = ownerTower.rider.currentCamp == TObject.CampType.Player ? "player" : "enemy";
            switch (ownerTower.rider.unitItem.GetAttackType())
            {
                case AttackType.Nomal:
                    ownerTower.modelSkeleton.skeleton.SetSkin(string.Format("{0}_gun", teamColorName));
                    break;
                case AttackType.Slow:
                    ownerTower.modelSkeleton.skeleton.SetSkin(string.Format("{0}_iced", teamColorName));
                    break;
                case AttackType.Fire:
                    ownerTower.modelSkeleton.skeleton.SetSkin(string.Format("{0}_poison", teamColorName));
                    break;
            }
        }
        
        ownerTower.SetCampType(nextCampType);
        
        if (isNeutral)
        {
            spineAnimationManager.CrossFadeAuto(StringList.REVERSE, false);
        }
        else
        {
            spineAnimationManager.CrossFadeAuto(StringList.TRANSFORM, false);
        }
        
        spineAnimationManager.EndEventTrigger = delegate
        {
            spineAnimationManager.EndEventTrigger = null;
            SetStateStep(STATE_STEP.STATE_STEP_END);
        };
        
        m_stateTimer = 0f;
        // This is read after the CrossFadeAuto call, so the blend length follows the current
        // track's end time.
        m_stateTime = spineAnimationManager.currentTrack.endTime;
        
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }


    // 업데이트
    public override void OnUpdate()
    {
        m_stateTimer += Time.deltaTime;
        // Linear blend with t capped at 1. Going from 0.62 to 1.0, at half the time t is 0.5 and
        // the scale is 0.81. A positive timer over an end time of 0 gives infinity, which the cap
        // turns into 1.
        float t = Mathf.Min(m_stateTimer / m_stateTime, 1f);
        ownerTower.ChangeShadowScale(m_prevShadowSize * (1 - t) + m_shadowSize * t);
    }

    // 상태에 대한 ID 설정
    public override void SetStateID()
    {
        stateID = FSM_STATE.FSM_STATE_ID_CHANGE;
    }

    /// <summary>
    /// <!--kr==============================================================
    /// 배열 전환 실행
    /// 전달된 FSM 입력 메시지를 통해 모델 변경 여부를 검사하고 변경할 경우 다음 상태ID를 반환
    /// - nNextStateID : StateBase 객체 시스템 시작 후 다음 실행될 상태 객체 ID
    /// ===================================================================-->
    /// </summary>
    /// <param name="FSMMsg"></param>
    /// <param name="nNextStateID"></param>
    /// <returns></returns>
    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
    {
        // Only IDLE and HIDE are accepted during a change, so CHANGE_TEAM or ATTACK returns false;
        // the ATTACK id written first only fills the out parameter.
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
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
