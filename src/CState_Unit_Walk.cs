/// <summary>
/// Drives a unit while it walks: entering starts the looping walk animation and resets the state
/// timer. Each update either moves the unit or, when a basic action is available, posts an attack,
/// special attack or defense message chosen by chance and the unit's item. Those messages come back
/// through Transition, which maps each accepted input to the next state.
/// </summary>
public class CState_Unit_Walk : CState_Unit_Base
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CState_Unit_Walk()
	{
	}
	
	/// <summary>
	/// 歩き状態から脱出するときの処理
	/// </summary>
	public override void OnEnd()
	{
	}
	
	/// <summary>
	/// 歩き状態に遷移してきた時の処理
	/// </summary>
	public override void OnEnter()
	{
		// The final argument scales playback by the unit's move speed, so faster units animate
		// their steps faster.
		modelAnimationManager.CrossFadeAuto( StringList.WALK, true, ownerUnit.moveAnimationSpeed );
		if ( subModelAnimationManager ) {
			subModelAnimationManager.CrossFadeAuto( StringList.WALK, true, ownerUnit.moveAnimationSpeed );
		}
		
		m_stateTimer = 0.0f;
		// The timer restarts from zero and the duration is taken from the message that triggered
		// this state.
		m_stateTime = ownerUnit.currFSMMsg.m_stateTotalTime;
		
		// Entry is done in one step, so the state goes straight to its update step.
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	
	/// <summary>
	/// 歩き状態の時常時実行される
	/// </summary>
	public override void OnUpdate()
	{
		// While no basic action is available the unit keeps moving; otherwise it sends an action
		// message instead of moving that update.
		if ( ownerFSM.ownerObject.AvailableBasicAction() ) {
			// With a rate of 30, a draw of 12 chooses the special attack and a draw of 45 the
			// normal one.
			if ( Util.Rand( 0, 99 ) < ownerUnit.objectData.specialAttackRate ) {
				switch ( ownerUnit.unitItem.GetSpecialAttackType() ) {
				case Lorneren.AttackType.Nomal:
				case Lorneren.AttackType.Heal:
					CFSM.SendFSMMessage( ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK, ownerUnit.unitObjData.attackDelay );
					break;
					
				case Lorneren.AttackType.Defense:
					CFSM.SendFSMMessage( ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DEFENSE, ownerUnit.unitObjData.attackDelay );
					break;
				}
			}
			else {
				// An attack type not listed here sends no message, and the unit does not move on
				// that update.
				switch ( ownerUnit.unitItem.GetAttackType() ) {
				case Lorneren.AttackType.Nomal:
				case Lorneren.AttackType.Heal:
					CFSM.SendFSMMessage( ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, ownerUnit.unitObjData.attackDelay );
					break;
					
				case Lorneren.AttackType.Defense:
					CFSM.SendFSMMessage( ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DEFENSE, ownerUnit.unitObjData.attackDelay );
					break;
				}
			}
		}
		else {
			ownerUnit.Move();
		}
	}
	
	/// <summary>
	/// 状態IDを設定する
	/// </summary>
	public override void SetStateID()
	{
		stateID = FSM_STATE.FSM_STATE_ID_MOVE;
	}
	
	/// <summary>
	/// 遷移処理
	/// </summary>
	/// <param name="FSMMsg"> FSMセット情報 </param>
	public override bool Transition( CFSMMsg FSMMsg, out FSM_STATE nNextStateID )
	{
		// The out value must be set on every path; when false is returned it does not come from
		// the input.
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		switch ( FSMMsg.m_nInputID ) {
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			return ( true );
			
		case FSM_INPUT.FSM_INPUT_ID_HIT:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
			return ( true );
			
		case FSM_INPUT.FSM_INPUT_ID_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
			return ( true );
			
		case FSM_INPUT.FSM_INPUT_ID_DIE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
			return ( true );
			
		case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
			nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
			return ( true );
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			return ( true );
			
		case FSM_INPUT.FSM_INPUT_ID_BACK_MOVE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_BACK_MOVE;
			return ( true );
			
		case FSM_INPUT.FSM_INPUT_ID_DEFENSE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DEFENSE;
			return ( true );
			
		case FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK;
			return ( true );
			
		case FSM_INPUT.FSM_INPUT_ID_FLY:
			nNextStateID = FSM_STATE.FSM_STATE_ID_FLY;
			return ( true );
		
		default:
			break;
		}
		return ( false );
	}
}
