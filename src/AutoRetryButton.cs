/*
 * Toggles the stored auto-retry setting, shows it on the button sprite and tells GameReadyUI to
 * start or stop its automatic start.
 */
using UnityEngine;

public class AutoRetryButton : MonoBehaviour {

	public UIButton	autoButton;

	public GameReadyUI	gameReadyUI;

	/// <summary>
	/// Always clears the auto-retry setting, hides this object and returns false.
	/// </summary>
	public bool CheckAutoStart()
	{
		// 비활성화
		{
			PlayerPrefsManager.IsAutoRetry = false;
			gameObject.SetActive (false);
		}

		return false;
	}

	public void OnClickButton()
	{
		PlayerPrefsManager.IsAutoRetry = !PlayerPrefsManager.IsAutoRetry;

		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

		ButtonRefresh();

		if (PlayerPrefsManager.IsAutoRetry) {
			gameReadyUI.StartAutoStart();
		}else
		{
			gameReadyUI.StopAutoStart();
		}
	}

	public void ButtonRefresh()
	{
		if (PlayerPrefsManager.IsAutoRetry) {
			// Both the current sprite and normalSprite are set, so the button's normal state keeps
			// the new image.
			autoButton.GetComponent<UISprite> ().spriteName = "hero_auto_on";
			autoButton.normalSprite = "hero_auto_on";
		}else {
			autoButton.GetComponent<UISprite> ().spriteName = "hero_auto_off";
			autoButton.normalSprite = "hero_auto_off";
		}				
	}

}
