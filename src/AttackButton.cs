/*
 * Drives the attack button from the player's base camp, which Update polls every frame once InitUI
 * has supplied it. Each frame checks the delay state, then the charge gauge, then the full-charge
 * state. The two bool flags make sprite swaps and enable changes happen only when a state changes,
 * not on every frame. SetPause and the cooldown check share m_buttonEnabled, which holds the
 * enabled state to restore.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackButton : MonoBehaviour {

	UIButton m_button = null;

	public UISprite		delaySlider = null;

	public ChangeSliderAnimate attackPowerGauge = null;

	public AutoScaleAnimator attackFailImg = null;

	public AutoScaleAnimator buttonImg = null;

	BaseCampObject m_playerBaseCamp = null;

	bool m_isPause = false;
	bool m_isCoolTime = false;
	bool m_buttonEnabled = false;
	bool m_isFullCharge = false;

	void Awake()
	{
		m_button = this.GetComponent<UIButton>(); 
	}

	/// <summary>
	/// Resets the flags and visuals. It must run before Update or SetPause does anything, since
	/// both skip while the base camp is null.
	/// </summary>
	public void InitUI(BaseCampObject playerBaseCamp)
	{
		m_playerBaseCamp = playerBaseCamp;

		m_isCoolTime = false;
		m_isFullCharge = false;

		m_button.normalSprite = "btn_attack";
		buttonImg.GetComponent<UISprite>().spriteName = "btn_attack";
		buttonImg.Stop ();

		m_button.isEnabled = true;
		delaySlider.fillAmount = 0;
	}

	public void Update()
	{
		if(m_playerBaseCamp)
		{
			_CheckCoolTime ();

			_CheckChargeGauge ();


			_CheckFullCharge ();
		}
	}

	void _CheckFullCharge()
	{
		if( m_playerBaseCamp.baseCampObjectData.CheckMaxGauge())
		{
			if (m_isFullCharge == false) {
				m_button.normalSprite = "btn_attack_full";
				buttonImg.GetComponent<UISprite> ().spriteName = "btn_attack_full";
				buttonImg.Play ();

				m_isFullCharge = true;
			}

		}else
		{
			if (m_isFullCharge == true) {
				m_button.normalSprite = "btn_attack";
				buttonImg.GetComponent<UISprite> ().spriteName = "btn_attack";
				buttonImg.Stop ();

				m_isFullCharge = false;
			}
		}
	}

	void _CheckChargeGauge()
	{
		// Charge is read on a 0–100 scale, so a charge of 50 gives a gauge value of 0.5.
		attackPowerGauge.SetValue (m_playerBaseCamp.baseCampObjectData.currentAttackCharge/ 100f);
	}

	void _CheckCoolTime()
	{
		if(m_playerBaseCamp.currentState == BaseCampObject.StateType.Delay)
		{
			if (m_isCoolTime == false) {
				m_isCoolTime = true;
				m_buttonEnabled = false;

				m_button.isEnabled = m_buttonEnabled;
			}

			// The fill counts down as the delay animation plays: time 0.5 of endTime 2 gives 1 -
			// 0.25 = 0.75.
			delaySlider.fillAmount = 1-Mathf.Clamp01 (m_playerBaseCamp.modelAnimationManager.currentTrack.time / m_playerBaseCamp.modelAnimationManager.currentTrack.endTime);
		}else
		{	
			if (m_isCoolTime == true) {
				m_isCoolTime = false;
				m_buttonEnabled = true;

				m_button.isEnabled = m_buttonEnabled;

				delaySlider.fillAmount = 0;
			}
		}
	}

	public void SetPause(bool pause)
	{
		if (m_playerBaseCamp != null && m_isPause != pause) {
			
			if (pause) {
				// The current enabled state is remembered so that unpausing restores it rather
				// than forcing the button on.
				m_buttonEnabled = m_button.isEnabled;
				m_button.isEnabled = false;
			} else {
				m_button.isEnabled = m_buttonEnabled;
			}

			m_isPause = pause;
		}
	}

	public void AttackFail()
	{
		// A fail cue that is already playing is not restarted.
		if (attackFailImg.IsPlaying == false) {
			attackFailImg.Play ();
		}
	}
}
