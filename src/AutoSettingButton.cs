/*
 * Shows and toggles the stored auto setting, keeping it locked off until the player's cleared
 * stage reaches GameStatusTable.OpenStageLv_Auto. The sprite is refreshed on enable and after each
 * click.
 */
using UnityEngine;

public class AutoSettingButton : MonoBehaviour {

	public UIButton	autoButton;

	void OnEnable () {
		_ApplyValueSprite ();
	}

	void _ApplyValueSprite () {
		if(User.myInfo != null)
		{
			if (User.myInfo.stage != null) {
				// 1. 오토 비활성화
				if( User.myInfo.stage.clearStageId < GameStatusTable.OpenStageLv_Auto)
				{
					autoButton.enabled = false;
					autoButton.GetComponent<UISprite> ().spriteName = "auto_lock";
					autoButton.normalSprite = "auto_lock";
					PlayerPrefsManager.IsAuto = false;
					return;
				}
			}
		}

		{
			autoButton.enabled = true;
			if (PlayerPrefsManager.IsAuto) {
				autoButton.GetComponent<UISprite> ().spriteName = "auto_on";
				autoButton.normalSprite = "auto_on";

			} else {
				autoButton.GetComponent<UISprite> ().spriteName = "auto_off";
				autoButton.normalSprite = "auto_off";
			}
		}
	}

	public void OnClickButton()
	{
		// As in the refresh, a player or stage not yet loaded counts as unlocked.
		if (User.myInfo != null && User.myInfo.stage != null && User.myInfo.stage.clearStageId < GameStatusTable.OpenStageLv_Auto)
		{
			return;
		}

		PlayerPrefsManager.IsAuto = !PlayerPrefsManager.IsAuto;

		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

		_ApplyValueSprite ();
	}

}
