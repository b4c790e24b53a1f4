using UnityEngine;
using Lorneren;

/// <summary>
/// <!--kr==============================================================
/// 구조물 기본상태(대기) 클래스이다.
/// ===================================================================-->
/// </summary>
public class CState_Tower_Idle : CState_Tower_Base
{
    public CState_Tower_Idle()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
        //일반 공격 상태로 전환...
        if (ownerFSM.ownerObject.AvailableBasicAction())
        {
            // The rider's attack delay becomes the attack state's total time, and is later passed
            // on as the idle wait; this assumes a rider exists whenever a basic action is allowed.
            CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, ownerTower.rider.unitObjData.attackDelay);
        }
        else
        {
            // 대기시간 상태로 전환 메시지 발송
            CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0.0f);
        }
    }


    // 상태 시작
    public override void OnEnter()
    {
        

        // The wait comes from the triggering message, for example the leftover time sent by
        // attack.
        m_stateTimer = 0f;
        m_stateTime = ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
        // Towers with no camp loop the "neutral" animation; owned towers loop idle.
        string animName = "neutral";
        switch (ownerTower.currentCamp)
        {
            case TObject.CampType.Enemy:
            case TObject.CampType.Player:
                animName = StringList.IDLE;
                break;
        }
        spineAnimationManager.CrossFadeAuto(animName, true);

        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }


    // 업데이트
    public override void OnUpdate()
    {
        m_stateTimer += Time.deltaTime;
        // The state waits past its time while basic actions are blocked, then ends.
        if (m_stateTimer > m_stateTime && ownerFSM.ownerObject.AvailableBasicAction())
        {
            stateStepID = STATE_STEP.STATE_STEP_END;
        }
    }

    // 상태에 대한 ID 설정
    public override void SetStateID()
    {
        stateID = FSM_STATE.FSM_STATE_ID_IDLE;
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
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
        switch (FSMMsg.m_nInputID)
        {
            case FSM_INPUT.FSM_INPUT_ID_ATTACK:
                nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_IDLE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
                nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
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
