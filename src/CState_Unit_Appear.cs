/*
 * Runs a unit's appearance and then picks its first action. Summon units play the non-looping
 * APPEAR animation on the main model and any sub model and end on its end event; Heal attackers
 * show an extra effect first. Other units loop IDLE and end once m_stateTime has passed and the
 * current weapon is absent or ready. They end at once on entry when that time is zero and the
 * weapon is ready. OnEnd rolls against specialAttackRate to choose the special or the basic attack
 * type: Nomal and Heal map to an attack input and Defense to DEFENSE, each with attackDelay. When
 * no basic action is available it sends MOVE.
 */
using UnityEngine;

/// <summary>
/// <!--kr==============================================================
/// 유닛 등장 상태 클래스이다.
/// ===================================================================-->
/// </summary>
public class CState_Unit_Appear : CState_Unit_Base
{
    public CState_Unit_Appear()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
        // 일반 공격 상태로 전환
        if (ownerFSM.ownerObject.AvailableBasicAction())
        {
            // Roll against specialAttackRate; a higher rate makes the special branch more likely.
            if (Util.Rand(0, 99) < ownerUnit.objectData.specialAttackRate)
            {
                // A special attack type other than Nomal, Heal or Defense matches no case, and no
                // message is sent.
                switch (ownerUnit.unitItem.GetSpecialAttackType())
                {
                    case Lorneren.AttackType.Nomal:
                    case Lorneren.AttackType.Heal:
                        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK, ownerUnit.unitObjData.attackDelay);
                        break;
                    case Lorneren.AttackType.Defense:
                        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DEFENSE, ownerUnit.unitObjData.attackDelay);
                        break;
                }
            }
            else
            {
                // The same mapping is applied to the basic attack type; other types again send
                // nothing.
                switch (ownerUnit.unitItem.GetAttackType())
                {
                    case Lorneren.AttackType.Nomal:
                    case Lorneren.AttackType.Heal:
                        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, ownerUnit.unitObjData.attackDelay);
                        break;
                    case Lorneren.AttackType.Defense:
                        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DEFENSE, ownerUnit.unitObjData.attackDelay);
                        break;
                }
            }
        }
        else
        {
            // 유닛에 대한 이동상태로 전환 메시지 발송
            CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_MOVE, 0.0f);
        }
    }


    // 상태 시작
    public override void OnEnter()
    {

        m_stateTimer = 0f;
        // The wait comes from the message that entered this state and governs only the non-summon
        // path.
        m_stateTime = ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
        if (ownerUnit.unitItem.GetUnitType() == Lorneren.UnitType.Summon)
        {
            modelAnimationManager.CrossFadeAuto(StringList.APPEAR, false);
            if (subModelAnimationManager)
            {
                subModelAnimationManager.CrossFadeAuto(StringList.APPEAR, false);
            }
            // A summon finishes through this handler, not the timer. The handler clears itself
            // before ending the state, so a later animation on this manager does not run it again.
            modelAnimationManager.EndEventTrigger = delegate
            {
                if (ownerUnit.unitItem.GetAttackType() == Lorneren.AttackType.Heal)
                {
                    ownerUnit.ShowBacchusEffect();
                }
                modelAnimationManager.EndEventTrigger = null;
                SetStateStep(STATE_STEP.STATE_STEP_END);
            };
            // Summons are marked with STATE_STEP_UPDATE2 rather than the STATE_STEP_UPDATE used by
            // the timed path below.
            stateStepID = STATE_STEP.STATE_STEP_UPDATE2;
        }
        else
        {
            // Exact zero check. With no wait and a missing or ready weapon, the state ends
            // immediately, calling OnEnd directly and skipping the IDLE animation. A weapon not
            // yet ready falls through to the timed wait.
            if (m_stateTime == 0.0f)
            {
                if (ownerUnit.GetCurrentWeapon() == null || ownerUnit.GetCurrentWeapon().AvailableAttack())
                {
                    stateStepID = STATE_STEP.STATE_STEP_END;
                    OnEnd();
                    return;
                }
            }

            modelAnimationManager.CrossFadeAuto(StringList.IDLE, true);
            if (subModelAnimationManager)
            {
                subModelAnimationManager.CrossFadeAuto(StringList.IDLE, true);
            }
            stateStepID = STATE_STEP.STATE_STEP_UPDATE;
        }
    }


    // 업데이트
    public override void OnUpdate()
    {
        m_stateTimer += Time.deltaTime;
        // Both conditions must hold. With m_stateTime 0.5 and a weapon that becomes ready at 0.8
        // seconds, the state ends at 0.8.
        if (m_stateTimer > m_stateTime)
        {
            if (ownerUnit.GetCurrentWeapon() == null || ownerUnit.GetCurrentWeapon().AvailableAttack())
            {
                stateStepID = STATE_STEP.STATE_STEP_END;
            }
        }
    }

    // 상태에 대한 ID 설정
    public override void SetStateID()
    {
        stateID = FSM_STATE.FSM_STATE_ID_APPEAR;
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
        // IDLE, FLY and CHANGE_TEAM are not in this list; for those the method returns false and
        // the ATTACK id only fills the out parameter.
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
        switch (FSMMsg.m_nInputID)
        {
            case FSM_INPUT.FSM_INPUT_ID_APPEAR:
                nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_HIT:
                nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_ATTACK:
                nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_BACK_MOVE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_BACK_MOVE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_DEFENSE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_DEFENSE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK:
                nNextStateID = FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_MOVE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_DIE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
                nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_HIDE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
                return true;

        }
        return false;
    }
}
