/*
 * Runs one tower attack. On entry it plays a sound chosen by the rider's attack type and starts
 * the non-looping ATTACK Spine animation with two handlers: a HIT event calls delayAttack, and the
 * end event clears both handlers and ends the state. OnUpdate shows a hit effect once, 0.18
 * seconds in, for Nomal and Slow riders, while Fire riders get their burn effect on entry instead.
 * OnEnd hides the hit effect and asks for IDLE with the unspent attack time.
 */
using UnityEngine;
using Lorneren;

public class CState_Tower_Attack : CState_Tower_Base
{
    /// <summary>
    /// Latch so the timed hit effect fires at most once per entry. Instance fields persist, so
    /// OnEnter clears it each time.
    /// </summary>
    bool showHitEffect = false;

    public CState_Tower_Attack()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
        // 휴식시간 상태로 전환 메시지 발송
        //모델 타겟팅 이펙트 제거
        ownerTower.targetArea.HideHitEffect();
        
        // Unspent time is clamped at zero. With m_stateTime 1.5 and m_stateTimer 0.9 the IDLE
        // message carries 0.6; if the animation outlasted 1.5 it carries 0.
        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, Mathf.Max(m_stateTime - m_stateTimer, 0.0f));
    }


    // 상태 시작
    public override void OnEnter()
    {
        showHitEffect = false;
        m_stateTimer = 0;
        // This value does not end the state, which the animation end handler does; it only feeds
        // the leftover that OnEnd sends.
        m_stateTime = ownerTower.currFSMMsg.m_stateTotalTime;
        
        // Without a rider no sound or effect plays, but the animation and both handlers still run.
        if (ownerTower.rider != null)
        {
            switch (ownerTower.rider.unitItem.GetAttackType())
            {
                case AttackType.Fire:
                    SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_poison.ToString());
                    ownerTower.targetArea.ShowBurnAttackEffect();
                    break;
                case AttackType.Nomal:
                    SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_attack.ToString());
                    break;
                case AttackType.Slow:
                    SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_iced.ToString());
                    break;
            }
        }
        
        spineAnimationManager.CrossFadeAuto(StringList.ATTACK, false);
        spineAnimationManager.EventTrigger = delegate(string eventName, int param)
        {
            if (eventName == StringList.HIT)
            {
                ownerTower.delayAttack();
            }
        };
        
        spineAnimationManager.EndEventTrigger = delegate
        {
            spineAnimationManager.EventTrigger = null;
            spineAnimationManager.EndEventTrigger = null;
            SetStateStep(STATE_STEP.STATE_STEP_END);
        };
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }


    // 업데이트
    public override void OnUpdate()
    {
        m_stateTimer += Time.deltaTime;
        // The comparison is strict, so the effect appears on the first frame after 0.18 seconds. A
        // Fire rider matches neither branch and shows nothing here.
        if (showHitEffect == false && m_stateTimer > 0.18f)
        {
            showHitEffect = true;
            
            if(ownerTower.rider != null)
			{
                if (ownerTower.rider.unitItem.GetAttackType() == AttackType.Nomal)
                {
                    ownerTower.targetArea.ShowHitEffect();
                }
                else if (ownerTower.rider.unitItem.GetAttackType() == AttackType.Slow)
                {
                    ownerTower.targetArea.ShowBubbleHitEffect();
                }
            }
        }
    }

    // 상태에 대한 ID 설정
    public override void SetStateID()
    {
        stateID = FSM_STATE.FSM_STATE_ID_ATTACK;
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
        // This value only fills the out parameter; it matters only when true is returned. An
        // ATTACK input is not accepted in this state.
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
        switch (FSMMsg.m_nInputID)
        {
            case FSM_INPUT.FSM_INPUT_ID_IDLE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_HIDE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_CHANGE_TEAM:
                nNextStateID = FSM_STATE.FSM_STATE_ID_CHANGE;
                return true;
        }
        return false;
    }
}
