using UnityEngine;

/// <summary>
/// The in-game HUD: the base camp's status and attack button, the stage mission (towers to capture,
/// or the time to hold out or left in PVP), the hero's HP, screen effects and fades, and the result
/// screens.
/// </summary>
public class IngameUIManager : MonoBehaviour
{
	public static IngameUIManager Instance { get; private set; }

	public Camera uiCamera;
	public StatusUI statusUI;
	public AttackButton attackButton;
	public TowerMissionUI towerMissionUI;
	public TimeMission timeMission;
	public EFCTime efcTime;
	public UISlider heroHPGauge;
	public UITexture whiteScreen;
	public UITexture blackScreen;
	public ResultScreen resultScreen;
	public PVPResultScreen pvpResultScreen;
	public TimeScaleButton timeScaleButton;

	BaseCampObject m_playerBaseCamp;
	HeroObject m_hero;
	// Seconds the mission timer counts down from; 0 when the stage has no timer.
	float m_missionTime;
	UITexture m_fadeScreen;
	float m_fadeAlpha;
	float m_fadeTime;
	float m_fadeTimer;
	GameObject m_screenEffect;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Sets the HUD for the stage and the player's base camp.</summary>
	public void InitUI(BaseCampObject playerBaseCamp)
	{
		m_playerBaseCamp = playerBaseCamp;
		StageData stageData = Stage.selectStageData;
		if (!StageManager.Instance.isPVP)
		{
			bool isCapture = stageData.vConditionType == StageData.VConditionType.Capture;
			towerMissionUI.gameObject.SetActive(isCapture);
			towerMissionUI.SetMaxTowerCount(stageData.towerCnt);
			timeMission.gameObject.SetActive(!isCapture);
			m_missionTime = isCapture ? 0f : stageData.vConditionValue;
		}
		efcTime.gameObject.SetActive(stageData.stageType == StageData.StageType.EFC);
		if (stageData.stageType == StageData.StageType.EFC)
			efcTime.Init(User.myInfo.stage.efcRound + 1);
		heroHPGauge.gameObject.SetActive(m_hero != null);
		ResetUI();
	}

	/// <summary>A PVP round: no towers to count, but a match time, the end of the last deck window.</summary>
	public void InitPVPMap(PVPRespawnController playerAI, PVPRespawnController enemyAI)
	{
		towerMissionUI.gameObject.SetActive(false);
		timeMission.gameObject.SetActive(true);
		m_missionTime = GameStatusTable.pvpTime[GameStatusTable.pvpTime.Length - 1];
	}

	/// <summary>The HUD as at the start of a round.</summary>
	public void ResetUI()
	{
		StopScreenEffect();
		m_fadeScreen = null;
		whiteScreen.alpha = 0f;
		blackScreen.alpha = 0f;
		resultScreen.gameObject.SetActive(false);
		pvpResultScreen.gameObject.SetActive(false);
		towerMissionUI.SetTowerCaptureCount(0);
		statusUI.InitUI(m_playerBaseCamp);
		attackButton.InitUI(m_playerBaseCamp);
	}

	public void SetHeroHPUI(HeroObject hero)
	{
		m_hero = hero;
		heroHPGauge.gameObject.SetActive(true);
		heroHPGauge.value = hero.objectData.remainHPPercent;
	}

	public void SetTowerCaptureCount(int count)
	{
		towerMissionUI.SetTowerCaptureCount(count);
	}

	/// <summary>True when every tower of the stage is captured.</summary>
	public bool CheckTowerCaptureCount(int count)
	{
		return count >= towerMissionUI.maxTowerCount;
	}

	public void UpdateStatusUI()
	{
		statusUI.UpdateBaseCampInfo();
	}

	public void AttackFail()
	{
		attackButton.AttackFail();
	}

	public void SetPause(bool pause)
	{
		attackButton.SetPause(pause);
		statusUI.SetPause(pause);
	}

	/// <summary>The speed and the hero's auto mode in play at the round's end are kept for the next.</summary>
	public void SaveGameSpeedAndAutoSetting()
	{
		if (Time.timeScale >= 1f)
			PlayerPrefsManager.GameSpeed = Mathf.RoundToInt(Time.timeScale);
		if (m_hero != null)
			PlayerPrefsManager.IsAuto = m_hero.isAuto;
	}

	/// <summary>Opens the round's result screen, which the server's reply then fills.</summary>
	public void SetResultData()
	{
		if (StageManager.Instance.isPVP)
			pvpResultScreen.gameObject.SetActive(true);
		else
			resultScreen.gameObject.SetActive(true);
	}

	/// <summary>Plays the animation of the spine screen effect "UI/ScreenEffect/{type}" once over the HUD.</summary>
	public void ScreenSpineEffect(IngameScreenEffect.SpineDataAssetType type, string animationName)
	{
		GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("UI/ScreenEffect/{0}", type));
		if (prefab == null)
			return;

		GameObject effect = Instantiate(prefab, uiCamera.transform);
		SpineAnimationManager animation = effect.GetComponent<SpineAnimationManager>();
		animation.CrossFadeAuto(animationName, false);
		animation.EndEventTrigger = delegate { Destroy(effect); };
	}

	/// <summary>Shows the particle screen effect "ParticleSystem/effect_{type}" (e.g. snow) until StopScreenEffect.</summary>
	public void ScreenEffect(IngameScreenEffect.ScreenEffectType type)
	{
		if (m_screenEffect != null)
			return;

		GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, string.Format("ParticleSystem/effect_{0}", type.ToString().ToLower()));
		if (prefab != null)
			m_screenEffect = Instantiate(prefab, uiCamera.transform);
	}

	public void StopScreenEffect()
	{
		if (m_screenEffect != null)
			Destroy(m_screenEffect);
		m_screenEffect = null;
	}

	/// <summary>Covers the screen, white or dark, at alpha and fades the cover out over time.</summary>
	public void ScreenFadeEffect(float time, float alpha, bool isWhite)
	{
		if (m_fadeScreen != null)
			m_fadeScreen.alpha = 0f;
		m_fadeScreen = isWhite ? whiteScreen : blackScreen;
		m_fadeAlpha = alpha;
		m_fadeTime = time;
		m_fadeTimer = 0f;
		m_fadeScreen.alpha = alpha;
	}

	void Update()
	{
		if (m_fadeScreen != null)
		{
			m_fadeTimer += Time.deltaTime;
			m_fadeScreen.alpha = m_fadeAlpha * Mathf.Clamp01(1f - m_fadeTimer / m_fadeTime);
			if (m_fadeTimer >= m_fadeTime)
				m_fadeScreen = null;
		}

		if (m_hero != null)
		{
			heroHPGauge.value = m_hero.objectData.remainHPPercent;
			// The auto button sets the hero on auto or back to the player's hand.
			if (m_hero.isAuto != PlayerPrefsManager.IsAuto)
				m_hero.SetAuto(PlayerPrefsManager.IsAuto);
		}

		if (m_missionTime > 0f && m_playerBaseCamp != null)
		{
			float remain = Mathf.Max(m_missionTime - m_playerBaseCamp.activeTimer, 0f);
			timeMission.SetTimeCount(Mathf.CeilToInt(remain));
			// A PVP match ends at its time: the side holding more towers wins.
			if (remain <= 0f && StageManager.Instance.isPVP && !StageManager.Instance.isEnd)
				ObjectManager.Instance.CheckCaptureWin(true);
		}
	}
}
