/*
 * Shows and cycles the game speed stored in PlayerPrefsManager.GameSpeed, limited by how far the
 * player has cleared stages. OnEnable and every click both go through _ApplyValueSprite. That
 * method first lowers a stored speed that is no longer unlocked and saves it, then picks the label
 * sprite.
 */
using UnityEngine;

public class SpeedSettingButton : MonoBehaviour {
    public UISprite valueSprite;

    void OnEnable() {
        _ApplyValueSprite();
    }

    /// <summary>
    /// Only the first matching branch runs. With clearStageId below the speed-3 threshold, any
    /// speed of 3 or more becomes 2. A stored 20 with only speed 3 unlocked becomes 3. Without user
    /// info the stored value is shown unchanged.
    /// </summary>
    void _ApplyValueSprite() {
        int gameSpeed = PlayerPrefsManager.GameSpeed;
        if (User.myInfo != null) {
            if (User.myInfo.stage.clearStageId < GameStatusTable.OpenStageLv_GameSpeedUp_3 && gameSpeed >= 3) {
                gameSpeed = 2;
            } else if (User.myInfo.stage.clearStageId < GameStatusTable.OpenStageLv_GameSpeedUp_5 && gameSpeed >= 5) {
                gameSpeed = 3;
            } else if (User.myInfo.stage.clearStageId < GameStatusTable.OpenStageLv_GameSpeedUp_10 && gameSpeed >= 10) {
                gameSpeed = 5;
            } else if (User.myInfo.stage.clearStageId < GameStatusTable.OpenStageLv_GameSpeedUp_12 && gameSpeed >= 12) {
                gameSpeed = 10;
            } else if (User.myInfo.stage.clearStageId < GameStatusTable.OpenStageLv_GameSpeedUp_15 && gameSpeed >= 15) {
                gameSpeed = 12;
            } else if (User.myInfo.stage.clearStageId < GameStatusTable.OpenStageLv_GameSpeedUp_20 && gameSpeed >= 20) {
                gameSpeed = 15;
            }

            if (PlayerPrefsManager.GameSpeed != gameSpeed) {
                PlayerPrefsManager.GameSpeed = gameSpeed;
            }
        }
        // The sprite name carries the speed times ten, so speed 2 gives "play_x20" and speed 12
        // gives "play_x120".
        valueSprite.spriteName = string.Format("play_x{0}", gameSpeed * 10);
    }

    /// <summary>
    /// Steps through 1, 2, 3, 5, 10, 12, 15, 20 and back to 1, and each step past 2 needs its
    /// unlock threshold. A locked next step, or any value off this sequence, falls back to 1: speed
    /// 3 with 5 still locked goes to 1.
    /// </summary>
    public void OnClickButton() {
        if (PlayerPrefsManager.GameSpeed == 1) {
            PlayerPrefsManager.GameSpeed = 2;
        } else if (User.myInfo.stage.clearStageId >= GameStatusTable.OpenStageLv_GameSpeedUp_3 && PlayerPrefsManager.GameSpeed == 2) {
            PlayerPrefsManager.GameSpeed = 3;
        } else if (User.myInfo.stage.clearStageId >= GameStatusTable.OpenStageLv_GameSpeedUp_5 && PlayerPrefsManager.GameSpeed == 3) {
            PlayerPrefsManager.GameSpeed = 5;
        } else if (User.myInfo.stage.clearStageId >= GameStatusTable.OpenStageLv_GameSpeedUp_10 && PlayerPrefsManager.GameSpeed == 5) {
            PlayerPrefsManager.GameSpeed = 10;
        } else if (User.myInfo.stage.clearStageId >= GameStatusTable.OpenStageLv_GameSpeedUp_12 && PlayerPrefsManager.GameSpeed == 10) {
            PlayerPrefsManager.GameSpeed = 12;
        } else if (User.myInfo.stage.clearStageId >= GameStatusTable.OpenStageLv_GameSpeedUp_15 && PlayerPrefsManager.GameSpeed == 12) {
            PlayerPrefsManager.GameSpeed = 15;
        } else if (User.myInfo.stage.clearStageId >= GameStatusTable.OpenStageLv_GameSpeedUp_20 && PlayerPrefsManager.GameSpeed == 15) {
            PlayerPrefsManager.GameSpeed = 20;
        } else {
            PlayerPrefsManager.GameSpeed = 1;
        }

        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

        _ApplyValueSprite();
    }
}
