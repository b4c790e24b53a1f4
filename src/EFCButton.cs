/*
 * Shows the EFC button as locked or unlocked, depending on whether the user's cleared stage id has
 * reached 25, and on click either opens EFC or shows a lock popup. The static userClearStage holds
 * the last stage seen by any instance, so the unlock popup appears only on the first refresh after
 * the stage crosses 25.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 히어로 루트 화면에 표시되는 EFC 버튼
/// </summary>
public class EFCButton : MonoBehaviour
{
    public GameObject lockIcon;
    public GameObject nomalIcon;

    /// <summary>
    /// It starts at 25, so no unlock popup shows until a lower stage has been recorded. For
    /// example, if 24 is stored and the stage is now 25, the popup shows and 25 is stored, and
    /// later calls show nothing.
    /// </summary>
    public static int userClearStage = 25;

    public void ShowUI()
    {
        if (User.myInfo != null && User.myInfo.stage.clearStageId >= 25)
        {
            lockIcon.SetActive(false);
            nomalIcon.SetActive(true);
            
            if(userClearStage < 25)
                InfoPopup.ShowMessagePopup(LangPack.Get("EFC_OPEN_TITLE"), LangPack.Get("EFC_OPEN"));
        }
        else
        {
            lockIcon.SetActive(true);
            nomalIcon.SetActive(false);
        }

        // With no user info, the stored stage stays unchanged.
        if (User.myInfo != null)
            userClearStage = User.myInfo.stage.clearStageId;
    }

    public void RefreshUI()
    {
        if (User.myInfo != null && User.myInfo.stage.clearStageId >= 25)
        {
            lockIcon.SetActive(false);
            nomalIcon.SetActive(true);
            
            if(userClearStage < 25)
                InfoPopup.ShowMessagePopup(LangPack.Get("EFC_OPEN_TITLE"), LangPack.Get("EFC_OPEN"));
        }
        else
        {
            lockIcon.SetActive(true);
            nomalIcon.SetActive(false);
        }

        if (User.myInfo != null)
            userClearStage = User.myInfo.stage.clearStageId;
    }

    /// <summary>
    /// Only the locked branch plays the button sound; the unlocked branch just sends ShowEFC.
    /// </summary>
    public void OnClickBtn()
    {
        if (User.myInfo != null && User.myInfo.stage.clearStageId >= 25)
        {
            UIMessageManager.SendUIMessage(UIMessageID.ShowEFC);
        }
        else
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
            InfoPopup.ShowMessagePopup(LangPack.Get("EFC_LOCK_TITLE"), LangPack.Get("EFC_LOCK"));
        }
    }
}
