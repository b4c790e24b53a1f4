/*
 * Runs one unit attack. OnEnter equips weapon 0, plays HEAL or ATTACK at a speed raised by
 * attackParam and spawns the attack effect at the unit or its target. It also plays the attack
 * sound and voice and, for summons, starts the life check. Spine events are read from the sub
 * model if there is one, else the main model: THROW throws the weapon, HIT applies damage or
 * healing, SHOW shows a thrown weapon, and the end event ends the state. A weapon that is not
 * thrown gets HitWeapon at once on entry. Heal attackers aim at GetRecoveryTarget within
 * attackRange or at themselves. OnUpdate starts super armor once, OnEnd asks for IDLE with the
 * unspent time, and Transition hides a live attack effect on any accepted input.
 */
using UnityEngine;
using Lorneren;

/// <summary>
/// <!--kr==============================================================
/// 유닛 공격 상태 클래스이다.
/// ===================================================================-->
/// </summary>
public class CState_Unit_Attack : CState_Unit_Base
{
    /// <summary>
    /// Latch so super armor starts once per entry; it is cleared in OnEnter and OnEnd.
    /// </summary>
    bool startSuperArmor = false;
    /// <summary>
    /// Effect spawned on entry. It is cleared by the pool callback and in OnEnd, and Transition
    /// hides it while it is still set.
    /// </summary>
    EffectObject attackEffect;
    Vector3 effectPosition = Vector3.zero;

    public CState_Unit_Attack()
        : base()
    {

    }

    // 상태 종료 이벤트
    public override void OnEnd()
    {
        
        // This only drops the reference; hiding the effect is left to Transition.
        attackEffect = null;
        startSuperArmor = false;
        // 휴식시간 상태로 전환 메시지 발송
        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, Mathf.Max(m_stateTime - m_stateTimer, 0.0f));
    }


    // 상태 시작
    public override void OnEnter()
    {
        //0번무기 장착
        ownerUnit.SetCurrentWeapon(0);

        // Shared by the event handler and the melee step below, so each assignment overwrites what
        // an earlier event chose.
        TObject target = null;
        // Events come from the sub model when present, so the handlers and their cleanup are
        // installed there. OnUpdate still reads the main model's track.
        SpineAnimationManager eventModel = subModelAnimationManager != null ? subModelAnimationManager : modelAnimationManager;
        switch (ownerUnit.unitItem.GetAttackType())
        {
            case Lorneren.AttackType.Heal:
                // Playback speed is 1 + attackParam / 100, so attackParam 50 plays at 1.5 and -20
                // at 0.8.
                modelAnimationManager.CrossFadeAuto(StringList.HEAL, false, 1f + ownerUnit.unitObjData.attackParam / 100f);
                if (subModelAnimationManager)
                {
                    subModelAnimationManager.CrossFadeAuto(StringList.HEAL, false, 1f + ownerUnit.unitObjData.attackParam / 100f);
                }

                // Heal effects always sit on the attacker, shifted by -100 on z.
                effectPosition = ownerUnit.cachedTransform.position;
                effectPosition.z += -100f;
                break;
            default:
                modelAnimationManager.CrossFadeAuto(StringList.ATTACK, false, 1f + ownerUnit.unitObjData.attackParam / 100f);
                if (subModelAnimationManager)
                {
                    subModelAnimationManager.CrossFadeAuto(StringList.ATTACK, false, 1f + ownerUnit.unitObjData.attackParam / 100f);
                }

                // Effect_Self bullets place the effect on the attacker. Any other bullet type
                // reads targetObject's position, so a target is expected here.
                if (ownerUnit.unitItem.unitData.bulletType == WeaponObject.WeaponType.Effect_Self)
                {
                    effectPosition = ownerUnit.cachedTransform.position;
                    effectPosition.z += -100f;
                }
                else
                {
                    effectPosition = ownerUnit.targetObject.cachedTransform.position;
                    effectPosition.z += -100f;
                }
                break;
        }

        // The delegate given to the pool clears attackEffect when invoked, so Transition only
        // hides an effect the field still refers to.
        attackEffect = EffectObjectPool.Instance.ShowObject(ownerUnit.unitItem.unitData.attackEffect, effectPosition, ownerUnit, true, delegate
        {
            attackEffect = null;
        });

        // The sound and the voice are each skipped when set to none.
        if(ownerUnit.unitItem.unitData.attackSound != SoundManager.characterSoundName.none)
                SoundManager.instance.PlaySound(SoundManager.SoundType.character, ownerUnit.unitItem.unitData.attackSound.ToString());
        if(ownerUnit.unitItem.unitData.attackVoice != SoundManager.characterSoundName.none)
                SoundManager.instance.PlaySound(SoundManager.SoundType.character, ownerUnit.unitItem.unitData.attackVoice.ToString());
                
        // StartLifeCheck is called on every entry into this state by a summon.
        if (ownerUnit.unitItem.GetUnitType() == Lorneren.UnitType.Summon)
        {
            ((SummonUnitObject)ownerUnit).StartLifeCheck();
        }



        eventModel.EventTrigger = delegate(string eventName, int param)
        {
            // THROW plays throwSound, then throws only a Throw-type weapon. Non-heal units throw
            // at targetObject when basic action is available; healers throw at the recovery target
            // or at themselves.
            if (eventName == StringList.THROW)
            {
                if(ownerUnit.unitItem.unitData.throwSound != SoundManager.characterSoundName.none)
                    SoundManager.instance.PlaySound(SoundManager.SoundType.character, ownerUnit.unitItem.unitData.throwSound.ToString());
                if (ownerUnit.unitItem.GetAttackType() != Lorneren.AttackType.Heal)
                {
                    if (ownerUnit.GetCurrentWeapon() != null && ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
                    {
                        if (ownerUnit.AvailableBasicAction() )
                        {
                            ownerUnit.GetCurrentWeapon().ThrowWeapon(ownerUnit.targetObject);
                        }
                    }
                }
                else if (ownerUnit.GetCurrentWeapon() != null && ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
                {
                    // Healers aim at GetRecoveryTarget within attackRange and fall back to
                    // themselves when it returns null.
                    target = ownerUnit.GetRecoveryTarget(ownerUnit.unitObjData.attackRange);
                    if (target == null)
                    {
                        target = ownerUnit;
                    }
                    ownerUnit.GetCurrentWeapon().ThrowWeapon(target);
                }
            }
            else if (eventName == StringList.HIT)
            {
                // For a non-heal unit, HIT calls Hit(param) only when basic action is available.
                // Healers apply Hit to the recovery target or themselves with the same param.
                if (ownerUnit.unitItem.GetAttackType() != Lorneren.AttackType.Heal)
                {
                    if (ownerUnit.AvailableBasicAction())
                    {
                        ownerUnit.Hit(param);
                    }
                }
                else
                {
                    target = ownerUnit.GetRecoveryTarget(ownerUnit.unitObjData.attackRange);
                    if (target == null)
                    {
                        target = ownerUnit;
                    }
                    ownerUnit.Hit(target, param);
                }
            }
            else if (eventName == StringList.SHOW && ownerUnit.GetCurrentWeapon() != null && ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
            {
                // SHOW reaches here only for Throw weapons and shows the weapon toward the same
                // target THROW would choose.
                if (ownerUnit.unitItem.GetAttackType() != Lorneren.AttackType.Heal)
                {
                    if (ownerUnit.AvailableBasicAction())
                    {
                        ownerUnit.GetCurrentWeapon().ShowWeapon(ownerUnit.targetObject);
                    }
                }
                else
                {
                    target = ownerUnit.GetRecoveryTarget(ownerUnit.unitObjData.attackRange);
                    if (target == null)
                    {
                        target = ownerUnit;
                    }
                    ownerUnit.GetCurrentWeapon().ShowWeapon(target);
                }
            }
        };
        // Clears both handlers on the event model before ending, so a later animation on it does
        // not run them again.
        eventModel.EndEventTrigger = delegate
        {
            eventModel.EventTrigger = null;
            eventModel.EndEventTrigger = null;
            SetStateStep(STATE_STEP.STATE_STEP_END);
        };

        // 근접 공격인 경우 타겟 방향으로 모션이 이루어지도록 한다.
        if (ownerUnit.GetCurrentWeapon() != null && ownerUnit.GetCurrentWeapon().weaponType != WeaponObject.WeaponType.Throw)
        {
            // Weapons other than Throw get HitWeapon here at entry, aimed at targetObject or, for
            // healers, at the recovery target or themselves.
            if (ownerUnit.unitItem.GetAttackType() != Lorneren.AttackType.Heal)
            {
                target = ownerUnit.targetObject;
            }
            else
            {
                target = ownerUnit.GetRecoveryTarget(ownerUnit.unitObjData.attackRange);
                if (target == null)
                {
                    target = ownerUnit;
                }
            }
            Vector3 targetPosition = target.cachedTransform.position;
            if (ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Effect)
            {
                if (ownerUnit.currentCamp == TObject.CampType.Player)
                {
                    // Effect weapons reach at most attackRange past the unit's edge. A Player unit
                    // with rightXPos 10, range 3 and target x 20 gets x 13.
                    targetPosition.x = Mathf.Min(ownerUnit.rightXPos + ownerUnit.unitObjData.attackRange, targetPosition.x);
                }
                else
                {
                    // Other camps clamp to the left: leftXPos 10, range 3 and target x 2 give x 7.
                    targetPosition.x = Mathf.Max(ownerUnit.leftXPos - ownerUnit.unitObjData.attackRange, targetPosition.x);
                }
            }
            else
            {
                // Other non-Throw weapons use the weapon's own position rather than the target's.
                targetPosition = ownerUnit.GetCurrentWeapon().cachedTransform.position;
            }

            ownerUnit.GetCurrentWeapon().HitWeapon(target, targetPosition);
        }
        
        m_stateTimer = 0.0f;
        // Used only for the leftover time that OnEnd sends; the attack itself ends on the
        // animation end event.
        m_stateTime = ownerUnit.currFSMMsg.m_stateTotalTime;
        startSuperArmor = false;
        // 업데이트 시작
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }


    // 업데이트
    public override void OnUpdate()
    {
        
        m_stateTimer += Time.deltaTime;
        if (startSuperArmor == false && m_stateTimer > 0.1f)
        {
            // Super armor lasts from here to the end of the main model's track, so endTime 0.8 and
            // timer 0.12 give 0.68 seconds.
            ownerUnit.StartSuperArmor(modelAnimationManager.currentTrack.endTime - m_stateTimer);
            startSuperArmor = true;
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
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
        // Records acceptance so the effect is hidden only when a transition will happen.
        bool transitioned = false;
        switch (FSMMsg.m_nInputID)
        {
            case FSM_INPUT.FSM_INPUT_ID_APPEAR:
                nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_IDLE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_ATTACK:
                nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_MOVE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_DIE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
                nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_HIT:
                nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_HIDE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_BACK_MOVE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_BACK_MOVE;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_DEFENSE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_DEFENSE;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK:
                nNextStateID = FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK;
                transitioned = true;
                break;
            case FSM_INPUT.FSM_INPUT_ID_FLY:
                nNextStateID = FSM_STATE.FSM_STATE_ID_FLY;
                transitioned = true;
                break;

        }
        // An accepted input either leaves the attack or restarts it, so an attack effect still
        // referenced here is hidden first.
        if (transitioned && attackEffect != null)
        {
            attackEffect.HideObject();
        }
        // IDLE, FLY and ATTACK are accepted here; CHANGE_TEAM is not, and returns false.
        return transitioned;
    }
}
