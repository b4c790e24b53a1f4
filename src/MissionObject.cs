/*
 * Draws one mission row from a Mission bound as the base class's data and claims its reward.
 * setLoad builds the description from language keys named after the mission and reward types. It
 * reads the player's current count from User.myInfo for the mission type and shows a progress bar,
 * an accept button or a completed mark. OnClickAcceptButton sends the claim, then shows a reward
 * popup and refreshes the lobby.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MissionObject : ListObjectBase
{
    public UISprite missionIcon;
    public UIButton acceptButton;
    public GameObject completeIcon;
    public UISlider progress;
    public UILabel progressText;
    public UILabel messageLabel;

    private Mission mission
    {
        get { return (Mission)data; }
    }

    public override void setLoad()
    {
        StringBuilder builder = new StringBuilder();

        // The mission text comes from the key Mission_<type> with the target in {0}; for playCount
        // with target 5 that is the Mission_playCount text formatted with 5.
        builder.Append(string.Format(LangPack.Get(string.Format("Mission_{0}", mission.type.ToString())), mission.target));

        // The reward part uses Take_<takeType>; rune and unit rewards are shown by name from their
        // tables, and every other type by its raw takeValue.
        if (mission.takeType == TakeType.rune)
        {
            builder.Append(string.Format(LangPack.Get(string.Format("Take_{0}", mission.takeType.ToString())), EKRuneTable.GetData(mission.takeValue).name));
        }
        else if(mission.takeType == TakeType.unit)
        {
            builder.Append(string.Format(LangPack.Get(string.Format("Take_{0}", mission.takeType.ToString())), UnitTable.GetUnitData(mission.takeValue).name));
        }
        else
        {
            builder.Append(string.Format(LangPack.Get(string.Format("Take_{0}", mission.takeType.ToString())), mission.takeValue));
        }
        messageLabel.text = builder.ToString();

        int count = mission.target;
        int currentCount = 0;
        string spriteName = string.Empty;

        // A term of 0 reads the total record and any other term reads the daily one. buyItemCount
        // and obtainGold leave the icon empty, and a type not listed here leaves both the count at
        // 0 and the icon empty. efcRoundClear ignores term and uses the best cleared round.
        switch (mission.type)
        {
            case Mission.MissionType.playCount:
                currentCount = User.myInfo.userRecord.playCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_stage";
                break;
            case Mission.MissionType.winCount:
                currentCount = User.myInfo.userRecord.winCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_stage";
                break;
            case Mission.MissionType.loseCount:
                currentCount = User.myInfo.userRecord.loseCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_stage";
                break;

            case Mission.MissionType.efcPlayCount:
                currentCount = User.myInfo.userRecord.efcPlayCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_efc";
                break;
            case Mission.MissionType.efcWinCount:
                currentCount = User.myInfo.userRecord.efcWinCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_efc";
                break;
            case Mission.MissionType.efcLoseCount:
                currentCount = User.myInfo.userRecord.efcLoseCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_efc";
                break;

            case Mission.MissionType.captureCount:
                currentCount = User.myInfo.userRecord.captureCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_tower";
                break;

            case Mission.MissionType.buyItemCount:
                currentCount = User.myInfo.userRecord.buyItemCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                break;
            case Mission.MissionType.reinfoceCount:
                currentCount = User.myInfo.userRecord.reinforceCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_fusion";
                break;
            case Mission.MissionType.obtainGold:
                currentCount = User.myInfo.userRecord.obtainGold(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                break;
            case Mission.MissionType.drawCount:
                currentCount = User.myInfo.userRecord.drawCount(mission.term == 0 ? Record.RecordType.total : Record.RecordType.daily);
                spriteName = "mission_icon_recruit";
                break;

            case Mission.MissionType.efcRoundClear:
                currentCount = User.myInfo.maximumClearRound;
                spriteName = "mission_icon_efc";
                break;
        }

        missionIcon.spriteName = spriteName;
        // A count above zero is wrapped in an NGUI colour tag; the visible text reads, for
        // example, 3/5.
        progressText.text = string.Format(currentCount <= 0 ? "{0}/{1}" : "[03f302ff]{0}[-]/{1}", currentCount, count);
        completeIcon.SetActive(mission.acceptReward);

        // The order of checks matters. A claimed reward shows only the complete mark, and a
        // cleared but unclaimed mission shows the accept button. Only an open mission shows the
        // bar.
        if (mission.acceptReward)
        {
            progress.gameObject.SetActive(false);
            acceptButton.gameObject.SetActive(false);
        }
        else if (mission.clear)
        {
            progress.gameObject.SetActive(false);
            acceptButton.gameObject.SetActive(true);
        }
        else
        {
            // The fraction of the target reached; for example, 3 of 5 gives 0.6.
            progress.value = currentCount / (float)count;
            progress.gameObject.SetActive(true);
            acceptButton.gameObject.SetActive(false);
        }
    }

    public void OnClickAcceptButton()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        // The lobby is refreshed on every response; the popups and the sound follow only a
        // successful claim.
        Mission.AsseptReward(mission, (status, result) =>
        {
            bool success = result.GetBoolean("success");
            int serverSts = result.GetInt("status");
            if (success)
            {
                string desc = string.Empty;
                // Builds the reward popup text for each reward type. Item rewards reuse the unit
                // text key with the item's name, and any type not listed leaves the text empty.
                switch (mission.takeType)
                {
                    case TakeType.friendPoint:
                        desc = string.Format(LangPack.Get("PopupDesc_MissionFriendShip"), mission.takeValue);
                        break;
                    case TakeType.gold:
                        desc = string.Format(LangPack.Get("PopupDesc_MissionGold"), mission.takeValue);
                        break;
                    case TakeType.item:
                        desc = string.Format(LangPack.Get("PopupDesc_MissionUnit"), ItemTable.itemDataList[mission.takeValue].name);
                        break;
                    case TakeType.star:
                        desc = string.Format(LangPack.Get("PopupDesc_MissionStar"), mission.takeValue);
                        break;
                    case TakeType.stone:
                        desc = string.Format(LangPack.Get("PopupDesc_MissionGodStone"), mission.takeValue);
                        break;
                    case TakeType.unit:
                        desc = string.Format(LangPack.Get("PopupDesc_MissionUnit"), UnitTable.GetUnitData(mission.takeValue).name);
                        break;
                }

                InfoPopup.ShowMessagePopup(LangPack.Get("PopupTitle_MissionReward"), desc);

                // Achievements are rechecked after the claim, and one popup is shown however many
                // were cleared.
                List<Achievement> achievementList = User.myInfo.GetClearAchievements();
                if (achievementList.Count > 0)
                {
                    EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                }

                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect,
                    SoundManager.effectSoundName.slotmachine_lever.ToString());
            }
            LobbyUIManager.Instance.Refresh();
        });
    }
}
