using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 인게임에서 EFC 상단에 표시되는 라운드/시간
/// </summary>
public class EFCTime : MonoBehaviour {

    public UILabel roundLabel;
    public TimerUI timerUI;

    /// <summary>
    /// Init EFC time & round
    /// </summary>
    public void Init(int round)
    {
        // The format puts the translated, upper-cased label first and the round number second.
        roundLabel.text = string.Format("{1} : {0}", round, LangPack.Get("Player_ClearRound").ToUpper()); // 17.8.10 라운드 표시 변경
    }

    public void Update()
    {
        // The timer updates only while the player base camp exists and is active, so it freezes
        // otherwise.
        if (ObjectManager.Instance.playerBaseCamp != null && ObjectManager.Instance.playerBaseCamp.isActive)
        {
            timerUI.setTimerUI(ObjectManager.Instance.playerBaseCamp.activeTimer);
        }
    }
}
