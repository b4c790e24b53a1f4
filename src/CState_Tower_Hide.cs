using UnityEngine;

/// <summary>
/// Hide state: waits with no timer or animation until an idle input arrives.
/// </summary>
public class CState_Tower_Hide : CState_Tower_Base
{

    public CState_Tower_Hide()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
    }


    // 상태 시작
    public override void OnEnter()
    {
        // Goes straight to update and never ends by itself.
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }


    // 업데이트
    public override void OnUpdate()
    {
    }

    // 상태에 대한 ID 설정
    public override void SetStateID()
    {
        stateID = FSM_STATE.FSM_STATE_ID_HIDE;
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
        // Only an idle input leaves this state; every other input is refused.
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
        switch (FSMMsg.m_nInputID)
        {
            case FSM_INPUT.FSM_INPUT_ID_IDLE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
                return true;
        }
        return false;
    }
}
