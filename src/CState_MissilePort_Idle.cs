using UnityEngine;


/// <summary>
/// <!--kr==============================================================
/// missileport 기본상태(idle missileport) 클래스이다.
/// ===================================================================-->
/// </summary>
public class CState_MissilePort_Idle : CState_MissilePort_Base
{
    public CState_MissilePort_Idle()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
        // Only reaches attack when a basic action is allowed; otherwise it re-enters idle with a
        // zero wait, so the port polls again next cycle instead of stalling.
        if (ownerFSM.ownerObject.AvailableBasicAction())
        {
            
                // The attack speed is passed as the next state's total time, which attack's end
                // turns into the following idle wait.
                CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, ownerMissilePort.attackSpeed, null);
            
        }
        else
        {
            
            CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f, null);
        }
    }


    // 상태 시작
    public override void OnEnter()
    {
        
        m_stateTimer = 0f;
        // The wait comes from the message that caused this transition, so a zero total time ends
        // idle on the first update where a basic action is allowed.
        m_stateTime = ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
        modelAnimationManager.CrossFadeAuto(StringList.IDLE, true, 1f);
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }


    // 업데이트
    public override void OnUpdate()
    {
        
        m_stateTimer += Time.deltaTime;
        // The timer alone is not enough; while basic actions are blocked the state stays in update
        // past its time.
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
        // The out value defaults to attack but is only used when true is returned.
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
