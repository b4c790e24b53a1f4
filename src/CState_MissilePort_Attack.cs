using UnityEngine;

/// <summary>
/// The port fires: plays the attack animation with the rider's special attack effect and sounds;
/// its throw events throw and its hit events hit with every weapon of the port at the target. At
/// the end it goes idle for the rest of the attack time.
/// </summary>
public class CState_MissilePort_Attack : CState_MissilePort_Base
{
	public CState_MissilePort_Attack()
		: base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, Mathf.Max(m_stateTime - m_stateTimer, 0f), null);
	}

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

	public override void OnUpdate()
	{
		m_stateTimer += Time.deltaTime;
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_ATTACK;
	}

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
