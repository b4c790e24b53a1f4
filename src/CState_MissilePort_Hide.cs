using UnityEngine;


/// <summary>
/// <!--kr==============================================================
/// The port goes down: plays its hide animation (when the model has one) and then hides the port.
/// It stays here until APPEAR.
/// ===================================================================-->
/// </summary>
public class CState_MissilePort_Hide : CState_MissilePort_Base
{
    public CState_MissilePort_Hide()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
        ownerMissilePort.HideObject();
    }


    // 상태 시작
    public override void OnEnter()
    {
        modelAnimationManager.EventTrigger = null;
        modelAnimationManager.EndEventTrigger = null;
        if (modelAnimationManager.AvailableAnimtion(StringList.HIDE))
        {
            modelAnimationManager.CrossFadeAuto(StringList.HIDE, false, 1f);
            modelAnimationManager.EndEventTrigger = delegate
            {
                modelAnimationManager.EndEventTrigger = null;
                SetStateStep(STATE_STEP.STATE_STEP_END);
            };
            stateStepID = STATE_STEP.STATE_STEP_UPDATE;
        }
        else
        {
            stateStepID = STATE_STEP.STATE_STEP_END;
        }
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
        nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
        return FSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_APPEAR;
    }
}
