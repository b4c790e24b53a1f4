/*
 * Drives a base-camp status panel from the BaseCampObject passed to InitUI, which must run before
 * Update does anything. Each unpaused frame, Update copies the current resource into a number
 * table and into a gauge capped per level, and shows or hides an upgrade button as levelling up
 * becomes possible. UpdateBaseCampInfo switches the level title and lock overlay, and SetPause
 * freezes both the per-frame refresh and the button.
 */
using UnityEngine;

public class StatusUI : MonoBehaviour {

	public ChangeSliderAnimate ResourceGauge;
	public UISprite lockGauge;
	public UISprite levelTitleSprite;
	public UISprite levelNumSprite;
	public SpriteTable currentResourceNumTable;
	public SpriteTable maxResourceNumTable;
	public GameObject upgradeButtonObject;
	private UIButton m_upgradeButton;
	public AutoScaleAnimator upgradeSpriteImg;
	private BaseCampObject m_playerBaseCampObject;
	private bool m_isPause;

	/// <summary>
	/// Per-level upper limit of the resource gauge, indexed by currentLevel.
	/// </summary>
	private float[] maxSliderValues = new float[] { 0.524f,0.618f,0.715f,0.811f,0.907f, 1f};
	private float[] lockSliderValues = new float[] { 0.476f,0.368f,0.274f,0.178f,0.08f, 0};

	/// <summary>
	/// Out-of-range levels are clamped: 6 or more gives 1, a negative level gives 0.
	/// </summary>
	public float GetMaxSliderValue(int level) {
		if (level >= maxSliderValues.Length)
			return 1f;
		if (level < 0)
			return 0f;
		return maxSliderValues[level];
	}

	private Vector3[] upgradeButtonPosition = new Vector3[] { 
		new Vector3(442,22,0), new Vector3(492,22,0), new Vector3(544,22,0), 
		new Vector3(596,22,0),new Vector3(648,22,0), new Vector3(700,22,0) };

	public Vector3 GetUpgradeButtonPosition(int level)
	{
		// A level outside 0..5 moves the button far off-screen instead of throwing.
		if (level >= upgradeButtonPosition.Length)
			return new Vector3(0f,9999f,0);
		if (level < 0)
			return new Vector3(0f,9999f,0);
		return upgradeButtonPosition[level];
	}

	void Awake() {
		m_upgradeButton = upgradeButtonObject.GetComponent<UIButton>();
	}

	public void InitUI(BaseCampObject basecampObject) {
		m_playerBaseCampObject = basecampObject;

		ResourceGauge.SetValue(0f);
		
		UpdateBaseCampInfo();
	}

	public void UpdateBaseCampInfo()
	{
		// Levels still below the top show the next level number and a lock overlay; the else
		// branch shows the max state.
		if(m_playerBaseCampObject.baseCampObjectData.currentLevel != m_playerBaseCampObject.baseCampObjectData.level)
		{
			if(levelTitleSprite != null && levelNumSprite != null)
			{
				levelTitleSprite.spriteName = "energy_lv";
				levelNumSprite.gameObject.SetActive(true);
				levelNumSprite.spriteName = string.Format("number_medium_{0}", m_playerBaseCampObject.baseCampObjectData.currentLevel+1);
			}
			lockGauge.gameObject.SetActive(true);
			// Indexes the array without clamping, so currentLevel must be 0..5. At level 0, 1 -
			// 0.524 = 0.476 of the gauge is locked.
			lockGauge.fillAmount = 1f - maxSliderValues[m_playerBaseCampObject.baseCampObjectData.currentLevel];
		}
		else
		{
			if(levelTitleSprite != null && levelNumSprite != null)
			{
				levelTitleSprite.spriteName = "energy_max";
				levelNumSprite.gameObject.SetActive(false);
			}
			lockGauge.gameObject.SetActive(false);
			if(upgradeButtonObject.activeSelf)
			{
				upgradeButtonObject.SetActive(false);
				upgradeSpriteImg.Stop();
			}
		}

		// The max number is rewritten only when it has changed.
		if(maxResourceNumTable.Num != m_playerBaseCampObject.baseCampObjectData.GetMaxResource())
		{
			maxResourceNumTable.SetNumber( m_playerBaseCampObject.baseCampObjectData.GetMaxResource() );
		}
	}

	// Update is called once per frame
	public void Update () {
		if (!m_isPause && m_playerBaseCampObject != null && m_playerBaseCampObject.isLive)
		{
			currentResourceNumTable.SetNumber( (int)m_playerBaseCampObject.baseCampObjectData.currentResource );
			// The fill is the resource ratio scaled by the level cap. For example, 50 of 100 at
			// level 1 gives 0.5 × 0.618 = 0.309.
			ResourceGauge.SetValue(m_playerBaseCampObject.baseCampObjectData.currentResource / 
				m_playerBaseCampObject.baseCampObjectData.GetMaxResource() * GetMaxSliderValue(m_playerBaseCampObject.baseCampObjectData.currentLevel));

			if(m_playerBaseCampObject.baseCampObjectData.CheckPossibleToLeverUP())
			{
				// Placing the button, starting its animation and playing the sound happen only
				// when it first appears, not every frame.
				if(!upgradeButtonObject.activeSelf)
				{
					upgradeButtonObject.transform.localPosition = GetUpgradeButtonPosition(m_playerBaseCampObject.baseCampObjectData.currentLevel);
					upgradeButtonObject.SetActive(true);
					upgradeSpriteImg.Play(string.Empty);
					
					SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_item_use.ToString(), false);
				}
			}
			else
			{
				if(upgradeButtonObject.activeSelf)
				{
					upgradeButtonObject.SetActive(false);
					upgradeSpriteImg.Stop();
				}
			}
		}
	}
	public void SetPause(bool pause) {

		// A hidden button is left alone. The flag set below also stops Update from refreshing the
		// panel.
		if (upgradeButtonObject.activeSelf)
		{
			upgradeButtonObject.GetComponent<UIButton>().isEnabled = !pause;

			if(pause)
				upgradeSpriteImg.Stop();
			else
				upgradeSpriteImg.Play(string.Empty);
		}

		m_isPause = pause;
	}

	public void OnClickLevelUpButton()
	{
		UIMessageManager.SendUIMessage(UIMessageID.OnClickLevelUp);
	}
}
