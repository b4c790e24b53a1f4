/*
 * The target comes first: for a heal it is a recovery target within attack range, otherwise the
 * current target, and the unit itself when neither exists. Animation events route by name: THROW
 * and SHOW act only for a throwing weapon, while HIT either heals that target or calls the unit's
 * own Hit. Leaving the state for any accepted input hides an effect that is still playing.
 */
using UnityEngine;

/// <summary>
/// The special attack: as the attack state, with the special weapon (slot 1), the special attack
/// type, effect and sounds. Its end hands what is left of the delay on to idle.
/// </summary>
public class CState_Unit_SpecialAttack : CState_Unit_Base
{
    EffectObject attackEffect;

    public CState_Unit_SpecialAttack()
        : base()
    {
    }

    public override void OnEnd()
    {
        attackEffect = null;
        // For example, a total time of 2 seconds with the animation ending at 0.8 leaves idle 1.2
        // seconds; when the animation outlasts the total, Max gives 0.
        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, Mathf.Max(m_stateTime - m_stateTimer, 0.0f));
    }

    public override void OnEnter()
    {
        ownerUnit.SetCurrentWeapon(1);
        UnitData data = ownerUnit.unitItem.unitData;
        bool isHeal = data.specialAttackType == Lorneren.AttackType.Heal;
        // A heal goes to the most wounded ally in range, else to the unit itself.
        TObject target = isHeal ? ownerUnit.GetRecoveryTarget(ownerUnit.unitObjData.attackRange) : ownerUnit.targetObject;
        if (target == null)
            target = ownerUnit;
        WeaponObject weapon = ownerUnit.GetCurrentWeapon();

        // The playback speed is 1 plus attackParam percent, so an attackParam of 50 plays at 1.5.
        ownerUnit.PlayAnimation(isHeal ? StringList.HEAL : StringList.ATTACK, false, 1f + ownerUnit.unitObjData.attackParam / 100f);
        // Effect_Self places the effect on the attacker and any other bullet type on the target,
        // shifted by −100 on z.
        Vector3 effectPosition = (data.specialBulletType == WeaponObject.WeaponType.Effect_Self ? ownerUnit : target).cachedTransform.position;
        effectPosition.z += -100f;
        attackEffect = EffectObjectPool.Instance.ShowObject(data.specialAttackEffect, effectPosition, ownerUnit, true, delegate
        {
            // Clearing the field when the effect finishes keeps Transition from hiding an effect
            // that has already gone.
            attackEffect = null;
        });
        if (data.specialAttackSound != SoundManager.characterSoundName.none)
            SoundManager.instance.PlaySound(SoundManager.SoundType.character, data.specialAttackSound.ToString());
        if (data.specialAttackVoice != SoundManager.characterSoundName.none)
            SoundManager.instance.PlaySound(SoundManager.SoundType.character, data.specialAttackVoice.ToString());

        // With a sub model, the events come from it, so both triggers are set and cleared on that
        // manager only.
        SpineAnimationManager eventModel = subModelAnimationManager != null ? subModelAnimationManager : modelAnimationManager;
        eventModel.EventTrigger = delegate(string eventName, int param)
        {
            bool isThrow = weapon != null && weapon.weaponType == WeaponObject.WeaponType.Throw;
            if (eventName == StringList.THROW && isThrow)
                weapon.ThrowWeapon(target);
            else if (eventName == StringList.SHOW && isThrow)
                weapon.ShowWeapon(target);
            else if (eventName == StringList.HIT && isHeal)
                ownerUnit.Hit(target, param);
            else if (eventName == StringList.HIT)
                ownerUnit.Hit(param);
        };
        eventModel.EndEventTrigger = delegate
        {
            eventModel.EventTrigger = null;
            eventModel.EndEventTrigger = null;
            SetStateStep(STATE_STEP.STATE_STEP_END);
        };

        // Weapons that do not fly hit at the target at once.
        if (weapon != null && weapon.weaponType != WeaponObject.WeaponType.Throw)
            weapon.HitWeapon(target, target.cachedTransform.position);

        // OnUpdate only counts time here; the end event alone finishes the state, and the count
        // measures how much of the delay remains.
        m_stateTimer = 0.0f;
        m_stateTime = ownerUnit.currFSMMsg.m_stateTotalTime;
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }

    public override void OnUpdate()
    {
        m_stateTimer += Time.deltaTime;
    }

    public override void SetStateID()
    {
        stateID = FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK;
    }

    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
    {
        bool transitioned = CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_APPEAR, FSM_INPUT.FSM_INPUT_ID_IDLE,
            FSM_INPUT.FSM_INPUT_ID_ATTACK, FSM_INPUT.FSM_INPUT_ID_MOVE, FSM_INPUT.FSM_INPUT_ID_DIE, FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER,
            FSM_INPUT.FSM_INPUT_ID_HIT, FSM_INPUT.FSM_INPUT_ID_HIDE, FSM_INPUT.FSM_INPUT_ID_BACK_MOVE, FSM_INPUT.FSM_INPUT_ID_DEFENSE,
            FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK, FSM_INPUT.FSM_INPUT_ID_FLY);
        // An effect still playing does not outlive the attack.
        if (transitioned && attackEffect != null)
            attackEffect.HideObject();
        return transitioned;
    }
}
