using UnityEngine;


/// <summary>
/// <!--kr==============================================================
/// The port fires: plays the attack animation with the rider's special attack effect and sounds;
/// its throw events throw and its hit events hit with every weapon of the port at the target. At
/// the end it goes idle for the rest of the attack time.
/// ===================================================================-->
/// </summary>
public class CState_MissilePort_Attack : CState_MissilePort_Base
{
    public CState_MissilePort_Attack()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, Mathf.Max(m_stateTime - m_stateTimer, 0f), null);
    }


    // 상태 시작
    public override void OnEnter()
    {
        MissilePort port = ownerMissilePort;
        m_stateTimer = 0f;
        m_stateTime = port.currFSMMsg.m_stateTotalTime;

        modelAnimationManager.CrossFadeAuto(StringList.ATTACK, false, 1f);
        Vector3 effectPosition = port.cachedTransform.position;
        effectPosition.z += -100f;
        EffectObjectPool.Instance.ShowObject(port.attackEffect, effectPosition, port);
        if (port.attackSound != SoundManager.characterSoundName.none)
            SoundManager.instance.PlaySound(SoundManager.SoundType.character, port.attackSound.ToString());
        if (port.attackVoice != SoundManager.characterSoundName.none)
            SoundManager.instance.PlaySound(SoundManager.SoundType.character, port.attackVoice.ToString());

        // The target is looked up again at each event, so a target gone meanwhile is not fired at.
        modelAnimationManager.EventTrigger = delegate(string eventName, int param)
        {
            if (eventName == StringList.THROW && port.throwSound != SoundManager.characterSoundName.none)
                SoundManager.instance.PlaySound(SoundManager.SoundType.character, port.throwSound.ToString());
            if ((eventName != StringList.THROW && eventName != StringList.HIT) || !port.AvailableBasicAction())
                return;

            for (int i = 0; i < port.weapons.Count; ++i)
            {
                if (port.weapons[i] == null)
                    continue;
                // Each call acts only for its kind of weapon: throw for throwing ones, hit for the others.
                if (eventName == StringList.THROW)
                    port.weapons[i].ThrowWeapon(port.targetObject);
                else
                    port.weapons[i].HitWeapon(port.targetObject, port.targetObject.cachedTransform.position);
            }
        };
        modelAnimationManager.EndEventTrigger = delegate
        {
            modelAnimationManager.EventTrigger = null;
            modelAnimationManager.EndEventTrigger = null;
            SetStateStep(STATE_STEP.STATE_STEP_END);
        };
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }


    // 업데이트
    public override void OnUpdate()
    {
        m_stateTimer += Time.deltaTime;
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
        nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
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
