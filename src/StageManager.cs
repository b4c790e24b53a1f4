/*
 * Runs one battle stage as a state machine: Loading, then Ready, then Play, and after a Win, Draw
 * or Lose, a delayed Reset that goes straight on to Result. A load coroutine (LoadStageData or
 * LoadPvPStageData) sets up objects, effects, map, camera and UI in that order and ends in Ready.
 * Update does nothing until StartStageManager has been called; after that, Ready waits out the
 * loading screen and a short timer before starting Play. Timed boosts (blizzards and attack or
 * defence auras) are bit flags in currentSubState. Each has a coroutine timer that clears it, and
 * ResetSubState cancels them all when a battle ends.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
public class StageManager : MonoBehaviour
{
	public enum StageState
	{
		Loading,                        //초기화
		Ready,                          //ready상태
		Play,                           //게임 진행중
		Pause,
		Reset,
		Result                          //게임종료
	}

	public enum StageResult
	{
		Win,
		Draw,
		Lose,
		None,
	}

	/// <summary>
	/// Each value is one bit, so several boosts can be active together in currentSubState.
	/// </summary>
	public enum StageSubState : int
	{
		None = 0,

		PlayerBlizzard = 0x01,
		EnemyBlizzard = 0x02,

		PlayerAttackAura = 0x04,
		EnemyAttackAura = 0x08,

		PlayerDefenceAura = 0x10,
		EnemyDefenceAura = 0x20,
	}

	public StageSubState currentSubState;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; a second manager would replace the first as the
	/// instance.
	/// </summary>
	static StageManager	s_instance				= null;
	StageState			m_currentState			= StageState.Loading;
	StageResult			mResult					= StageResult.None;
	float				m_stateTimer			= 0.0f;
	/// <summary>
	/// How long Ready lasts before Play; set to 0.3 s on each entry into Ready.
	/// </summary>
	float				m_stateTime				= 0.0f;
	/// <summary>
	/// Set by the first of Win, Draw or Lose so later calls are ignored until Ready clears it.
	/// </summary>
	bool				m_isEnd					= false;
	bool				m_isStartStageManager	= false;
	bool tutorialCheck = false;
	private SGuard.CSecureVar<int>		se_captureCount = new SGuard.CSecureVar<int>();
	public List<int> useItemId = new List<int>();
	/// <summary>
	/// Timers started by ChangeSubState; entries are removed only by ResetSubState.
	/// </summary>
	List<Coroutine> m_subStateTimers = new List<Coroutine>();

	static Action<StageState> oh;
	/// <summary>
	/// Starts with an empty handler so it can be raised without a null check.
	/// </summary>
	public event Action<StageState> onUpdateState = (StageState a) => { };

	public static StageManager Instance
	{
		get
		{
			return s_instance;
		}
	}

	public StageState currentState
	{
		get
		{
			return m_currentState;
		}
	}
	public int captureCount
	{
		get
		{
			return se_captureCount.Get();
		}
		set
		{
			se_captureCount.Set(value);
		}
	}

	public StageResult result
	{
		get
		{
			return mResult;
		}
		private set
		{
			mResult = value;
		}
	}

	public bool isWin
	{
		get
		{
			return mResult == StageResult.Win;
		}
	}
	public bool isEnd
	{
		get
		{
			return m_isEnd;
		}
	}
	public bool isPVP
	{
		get
		{
			return (Stage.selectStageData.stageType == StageData.StageType.PVP ||  Stage.selectStageData.stageType == StageData.StageType.GuildWar);
		}
	}

	public void StartStageManager()
	{
		m_isStartStageManager = true;
	}

	void Awake()
	{
		s_instance = this;
	}

	// Use this for initialization
	void Start()
	{
		_init();
	}

	void OnDestroy()
	{
		s_instance = null;
	}

	void _init()
	{
		ChangeStageState(StageState.Loading);
	}

	public IEnumerator LoadStageData()
	{
		ChangeStageState(StageState.Loading);
		
		// Each step is awaited before the next starts, so the map loads after objects and effects,
		// and the player hero is summoned only after the map.
		yield return StartCoroutine(ObjectManager.Instance.Init(Stage.selectStageData));
		yield return StartCoroutine(EffectObjectPool.Instance.Init());
		
		yield return StartCoroutine(MapManager.Instance.LoadMapData(Stage.selectStageData));

		ObjectManager.Instance.SummonPlayerHero();

		CameraManObject.Instance.InitCameraman(Stage.selectStageData, MapManager.Instance.nearObj, MapManager.Instance.farObj);
		IngameUIManager.Instance.InitUI(ObjectManager.Instance.playerBaseCamp);
		
		captureCount = 0;

		ChangeStageState(StageState.Ready);
	}

	public IEnumerator LoadPvPStageData()
	{
		ChangeStageState(StageState.Loading);

		// Uses the PvP setup and effect pool in place of the normal ones and summons no player
		// hero.
		yield return StartCoroutine(ObjectManager.Instance.PVPInit(PVP.selectEnemy, Stage.selectStageData));
		yield return StartCoroutine(EffectObjectPool.Instance.InitPVPMode());

		yield return StartCoroutine(MapManager.Instance.LoadMapData(Stage.selectStageData));
		CameraManObject.Instance.InitCameraman(Stage.selectStageData, MapManager.Instance.nearObj, MapManager.Instance.farObj);

		IngameUIManager.Instance.InitUI(ObjectManager.Instance.playerBaseCamp);
		
		captureCount = 0;

		ChangeStageState(StageState.Ready);
	}

	public void ChangeStageState(StageState nextStageState)
	{
		// A request for the current state is ignored, so nothing here runs twice for the same
		// state.
		if (m_currentState != nextStageState)
		{
			// Leaving Pause for any state turns the pause off before the new state's work runs.
			if (m_currentState == StageState.Pause)
			{
				TimeScaleButton.Instance.SetPause(false);
			}

			switch (nextStageState)
			{
				case StageState.Loading:
					break;

				case StageState.Pause:
					TimeScaleButton.Instance.SetPause(true);
					break;

				case StageState.Play:
					// Resuming from Pause skips the camera, base-camp start, speed and start
					// effect, but the tutorial check below runs on every entry into Play.
					if (m_currentState != StageState.Pause)
					{
						CameraManObject.Instance.StartCameraman();

						ObjectManager.Instance.StartBaseCamp();

						if(TimeScaleButton.Instance != null)
						{
							TimeScaleButton.Instance.ApplySpeed();
						}
						IngameUIManager.Instance.ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType.gogo, "default");
					}
					TutorialScreen.ShowTutorial(TutorialScreen.TutorialType.IngameTutorial, IngameUIManager.Instance.uiCamera.transform, false, null);
					break;

				case StageState.Ready:
					// Entering Ready from any state other than Loading is a restart, so objects,
					// camera, UI and boosts are reset first.
					if (m_currentState != StageState.Loading)
					{
						CameraManObject.Instance.EndCameraman();
						ObjectManager.Instance.ResetObjectManager();
						IngameUIManager.Instance.ResetUI();
						currentSubState = StageSubState.None;
					}

					m_isEnd = false;
					m_stateTime = 0.3f;
					break;

				case StageState.Reset:
					// Reset clears the objects and goes straight on to Result, which the recursive
					// call makes the current state.
					ObjectManager.Instance.ResetObjectManager();
					ChangeStageState(StageState.Result);
					return;

				case StageState.Result:
					// While a synopsis is showing, the next synopsis step runs in place of the
					// result screen.
					if (!Synopsys.showSynopsys)
					{
						IngameUIManager.Instance.SetResultData();
						if (isPVP)
						{
							UIMessageManager.SendUIMessage(UIMessageID.SendPVPResult);
						}
						else
						{
							UIMessageManager.SendUIMessage(UIMessageID.SendResult);
						}
					}
					else
					{
						Synopsys.NextSynopsys();
					}
					break;
			}

			// The timer restarts on each real change, so the Ready delay counts from the moment
			// Ready began.
			m_stateTimer = 0.0f;
			m_currentState = nextStageState;
		}
	}

	void Update()
	{
		if (m_isStartStageManager)
		{
			_UpdateState();
		}
	}

	void _UpdateState()
	{
		switch (m_currentState)
		{
			case StageState.Ready:
				{
					// While the loading screen is up, the timer does not advance and onUpdateState
					// is not raised for that frame.
					if (SceneManager.Instance.loadingScreen.isShowLoadingScreen)
						return;

					m_stateTimer += Time.deltaTime;
					// With m_stateTime at 0.3, the timer must pass 0.3 s of frame time after the
					// loading screen has gone; at 60 frames a second that is about 19 frames.
					if (m_stateTimer > m_stateTime)
					{
						ChangeStageState(StageState.Play);
					}
				}
				break;

			case StageState.Play:
				{
					m_stateTimer += Time.deltaTime;
					ObjectManager.Instance.UpdateFirstUnit();
				}
				break;
		}

		// Raised every frame once the manager is started, for any state, with the current state.
		onUpdateState(m_currentState);
	}

	public void Win()
	{
		// Only the first outcome counts; a Lose or Draw after a Win is ignored.
		if (!m_isEnd)
		{
			//오브젝트중 죽지 않은 뉴비들 확인
			ObjectManager.Instance.CheckNpcLive();

			// After 3 s the stage goes to Reset, which clears objects and moves on to Result.
			StartCoroutine(delayChangeState(StageState.Reset, 3.0f));
			// The camera follows the enemy base camp on a win; Lose follows the player's own base
			// camp.
			CameraManObject.Instance.AttachFollowTarget(ObjectManager.Instance.enemyBaseCamp.cachedTransform, 12.0f, 8.0f, 100.0f, 999.0f, true, 0.0f);
			SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.mission_complete.ToString());
			result = StageResult.Win;
			m_isEnd = true;

			IngameUIManager.Instance.SaveGameSpeedAndAutoSetting();

			// PvP uses the vs_win effect; other stages show complete, or efc_clear for EFC stages.
			if (!isPVP)
			{
				IngameUIManager.Instance.ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType.Result, Stage.selectStageData.stageType == StageData.StageType.EFC ? "efc_clear" : "complete");
			}
			else
			{
				IngameUIManager.Instance.ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType.Result, "vs_win");
			}
		}
	}

	/// <summary>
	/// A draw moves no camera and has a single result effect for every stage type.
	/// </summary>
	public void Draw()
	{
		if (!m_isEnd)
		{
			// 오브젝트중 죽지 않은 뉴비들 확인
			ObjectManager.Instance.CheckNpcLive();

			StartCoroutine(delayChangeState(StageState.Reset, 3f));
			SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.mission_complete.ToString());
			result = StageResult.Draw;
			m_isEnd = true;

			IngameUIManager.Instance.SaveGameSpeedAndAutoSetting();

			IngameUIManager.Instance.ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType.Result, "vs_draw");
		}
	}

	public void Lose()
	{
		if (!m_isEnd)
		{
			// Unlike Win and Draw, a loss does not call CheckNpcLive.
			result = StageResult.Lose;
			StartCoroutine(delayChangeState(StageState.Reset, 3.0f));
            CameraManObject.Instance.AttachFollowTarget(ObjectManager.Instance.playerBaseCamp.cachedTransform, 12.0f, 8.0f, 100.0f, 999.0f, true, 0.0f);
			SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.mission_fail.ToString());
			m_isEnd = true;

			IngameUIManager.Instance.SaveGameSpeedAndAutoSetting();
			if (!isPVP)
			{
				IngameUIManager.Instance.ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType.Result, Stage.selectStageData.stageType == StageData.StageType.EFC ? "efc_fail" : "fail");
			}
			else
			{
				IngameUIManager.Instance.ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType.Result, "vs_lose");
			}
		}
	}

	IEnumerator delayChangeState(StageState nextState, float time)
	{
		// Boosts are cancelled and the fade begins at once; only the state change waits.
		ResetSubState();
		IngameUIManager.Instance.ScreenFadeEffect(1f, 0.8f, false);

		yield return new WaitForSeconds(time);

		ChangeStageState(nextState);
	}

	public void ChangeSubState(StageSubState nextState, float time)
	{
		// A boost that is already on is ignored, so a repeat does not restart or lengthen it; with
		// PlayerBlizzard|PlayerAttackAura (0x05) on, asking for PlayerAttackAura (0x04) gives 0x05
		// & 0x04 = 0x04 and returns.
		if ((currentSubState & nextState) != StageSubState.None)
			return;

		currentSubState |= nextState;

		// Player boosts add screen effects as well as the object effect; enemy boosts only change
		// the objects. A value with several bits sets its flags and timer but matches no case
		// here.
		switch (nextState)
		{
			case StageSubState.PlayerBlizzard:
				{
					IngameUIManager.Instance.ScreenEffect(IngameScreenEffect.ScreenEffectType.Snow);
					ObjectManager.Instance.ShowBlizzard(TObject.CampType.Enemy);
				}
				break;

			case StageSubState.EnemyBlizzard:
				{
					IngameUIManager.Instance.ScreenEffect(IngameScreenEffect.ScreenEffectType.Snow);
					ObjectManager.Instance.ShowBlizzard(TObject.CampType.Player);
				}
				break;

			case StageSubState.PlayerAttackAura:
				{
					IngameUIManager.Instance.ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType.powerup, "default");
					CameraManObject.Instance.ShowScreenEffect(EffectType.ItemAura);
					ObjectManager.Instance.ShowAttackAura(TObject.CampType.Player);
				}
				break;

			case StageSubState.EnemyAttackAura:
				{
					ObjectManager.Instance.ShowAttackAura(TObject.CampType.Enemy);
				}
				break;

			case StageSubState.PlayerDefenceAura:
				{
					IngameUIManager.Instance.ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType.defenseup, "default");
					CameraManObject.Instance.ShowScreenEffect(EffectType.ItemAura);
					ObjectManager.Instance.ShowDefenceAura(TObject.CampType.Player);
				}
				break;

			case StageSubState.EnemyDefenceAura:
				{
					ObjectManager.Instance.ShowDefenceAura(TObject.CampType.Enemy);
				}
				break;
		}

		m_subStateTimers.Add(StartCoroutine(delayEndSubState(nextState, time)));
	}

	IEnumerator delayEndSubState(StageSubState subState, float time)
	{
		// Blizzards begin a 0.5 s fade 0.5 s before they end, so their total time stays at time; a
		// 5 s blizzard waits 4.5 s, then fades for 0.5 s.
		if (subState == StageSubState.PlayerBlizzard || subState == StageSubState.EnemyBlizzard)
		{
			yield return new WaitForSeconds(time-0.5f);
			IngameUIManager.Instance.ScreenFadeEffect(0.5f, 0.8f, false);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			yield return new WaitForSeconds(time);
		}
		// The bit is cleared before the checks below, so they see only the boosts still running.
		currentSubState &= ~subState;

		switch (subState)
		{
			case StageSubState.PlayerBlizzard:
				{
					ObjectManager.Instance.HideBlizzard(TObject.CampType.Enemy);
				}
				break;

			case StageSubState.EnemyBlizzard:
				{
					ObjectManager.Instance.HideBlizzard(TObject.CampType.Player);
				}	
				break;

			case StageSubState.PlayerAttackAura:
				{
					// The player attack and defence auras share the ItemAura camera effect, so it
					// is hidden only when the other aura is no longer on.
					if ((currentSubState & StageSubState.PlayerDefenceAura) == StageSubState.None)
					{
						CameraManObject.Instance.HideScreenEffect(EffectType.ItemAura);
					}
					ObjectManager.Instance.HideAttackAura(TObject.CampType.Player);
				}
				break;

			case StageSubState.EnemyAttackAura:
				{
					ObjectManager.Instance.HideAttackAura(TObject.CampType.Enemy);
				}
				break;

			case StageSubState.PlayerDefenceAura:
				{
					if ((currentSubState & StageSubState.PlayerAttackAura) == StageSubState.None)
					{
						CameraManObject.Instance.HideScreenEffect(EffectType.ItemAura);
					}
					ObjectManager.Instance.HideDefenceAura(TObject.CampType.Player);
				}
				break;

			case StageSubState.EnemyDefenceAura:
				{
					ObjectManager.Instance.HideDefenceAura(TObject.CampType.Enemy);
				}
				break;
		}
		// The snow stays while a blizzard is still on.
		if (!CheckSubState(StageSubState.PlayerBlizzard | StageSubState.EnemyBlizzard))
			IngameUIManager.Instance.StopScreenEffect();
	}

	/// <summary>
	/// Called when a battle ends through delayChangeState.
	/// </summary>
	public void ResetSubState()
	{
		// The boosts' timers are stopped, so none of them clears a later boost's flag.
		foreach (Coroutine timer in m_subStateTimers)
			StopCoroutine(timer);
		m_subStateTimers.Clear();
		currentSubState = StageSubState.None;
		IngameUIManager.Instance.StopScreenEffect();
	}

	public bool CheckSubState(StageSubState subState)
	{
		// True if any bit in subState is on, so a combined mask asks whether any of those boosts
		// is active.
		return ((currentSubState & subState) != StageSubState.None);
	}
}
