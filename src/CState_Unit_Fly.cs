/*
 * Throws a hit unit back over a fixed half second. Each frame it recomputes the position from the
 * point where the throw started: x moves linearly by up to FLY_DISTANCE, toward +x for the enemy
 * camp and −x otherwise, and the stage's jump curve is added to y. It then sends IDLE with no rest
 * time.
 */
using UnityEngine;

/// <summary>
/// Knocked flying by a powerful hit: the unit jumps along the stage's knock-back curve and lands
/// a little way back, then rests and chooses again.
/// </summary>
public class CState_Unit_Fly : CState_Unit_Base
{
	const float FLY_TIME = 0.5f;
	const float FLY_DISTANCE = 1f;

	Vector3 m_startPosition;

	public CState_Unit_Fly()
		: base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
	}

	public override void OnEnter()
	{
		ownerUnit.PlayAnimation(StringList.DAMAGE, false);
		m_startPosition = ownerUnit.cachedTransform.position;
		m_stateTimer = 0f;
		m_stateTime = FLY_TIME;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		// Capping the timer at FLY_TIME makes t reach exactly 1, so the last frame lands on the
		// curve's end and ends the state.
		m_stateTimer = Mathf.Min(m_stateTimer + Time.deltaTime, m_stateTime);
		float t = m_stateTimer / m_stateTime;
		float back = ownerUnit.currentCamp == TObject.CampType.Enemy ? FLY_DISTANCE : -FLY_DISTANCE;
		Vector3 position = m_startPosition;
		// Clamped to the stage's x limits; for example, at t 0.5 an enemy that started at x 3 is
		// placed at 3.5 before clamping.
		position.x = Mathf.Clamp(position.x + back * t, ObjectManager.Instance.limitMinXPos, ObjectManager.Instance.limitMaxXPos);
		position.y += ObjectManager.Instance.unitKnockbackJumpCurve.Evaluate(t);
		ownerUnit.cachedTransform.position = position;
		if (t >= 1f)
			stateStepID = STATE_STEP.STATE_STEP_END;
	}

	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_FLY;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		return CFSM_Unit.Accept(FSMMsg, out nNextStateID, FSM_INPUT.FSM_INPUT_ID_IDLE, FSM_INPUT.FSM_INPUT_ID_DIE,
			FSM_INPUT.FSM_INPUT_ID_HIDE, FSM_INPUT.FSM_INPUT_ID_APPEAR);
	}
}
