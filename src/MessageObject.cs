/*
 * Draws one inbox message row and claims its reward. setLoad reads the Message held in the base
 * class's data and fills in the text, a remaining-time label and a reward icon.
 * OnClickAcceptButton sends the claim request that matches the reward type. Its callback then
 * updates the local user, shows result popups and refreshes the lobby. The chip and rune-chip
 * paths share one shape: a slot entry looked up by rewardValue, the granted items added to
 * User.myInfo, then a recruit popup with their ids.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MessageObject : ListObjectBase
{
    public UISprite readIcon;
    public UIButton acceptButton;
    public UILabel messageLabel;
    public UILabel remainTimeLabel;

    /// <summary>
    /// Each read casts the base class's data, so the row must be bound to a Message.
    /// </summary>
    private Message messageData
    {
        get { return (Message)data; }
    }

    public override void setLoad()
    {
        messageLabel.text = Util.GetUTF8Encoding(messageData.text);

        // RemainMessageTime is treated as milliseconds and split into whole days, hours, minutes
        // and seconds, each step subtracting the larger units already taken. For 90,061,000 ms, d
        // = 1, which leaves 3,661,000, so h = 1; that leaves 61,000, so m = 1 and s = 1. The long
        // casts keep d * 86,400,000 from overflowing int once d reaches 25.
        int d = (int)((messageData.RemainMessageTime() / 1000) / 60 / 60 / 24);
        int h = (int)((messageData.RemainMessageTime() - ((long)d * 60 * 60 * 24 * 1000)) / 1000 / 60 / 60);
        int m = (int)((messageData.RemainMessageTime() - ((long)d * 60 * 60 * 24 * 1000) - ((long)h * 60 * 60 * 1000)) / 1000 / 60);
        int s = (int)((messageData.RemainMessageTime() - ((long)d * 60 * 60 * 24 * 1000) - ((long)h * 60 * 60 * 1000) - ((long)m * 60 * 1000)) / 1000);



        StringBuilder builder = new StringBuilder();
        builder.Append(string.Format(LangPack.Get("NextTime")));
        // At most two non-zero units are shown, from the largest down. In the example above the
        // day and hour parts are appended and the minute part is skipped because viewCount is
        // already 2. A zero unit is skipped without using a slot, so 0 days, 5 hours and 3 minutes
        // shows hours and minutes.
        int viewCount = 0;
        if (d > 0 && viewCount < 2)
        {
            builder.Append(string.Format(LangPack.Get("DTImeText"), d) + " ");
            viewCount++;
        }

        if (h > 0 && viewCount < 2)
        {
            builder.Append(string.Format(LangPack.Get("HTimeText"), h));
            viewCount++;
        }

        if (m > 0 && viewCount < 2)
        {
            builder.Append(string.Format(LangPack.Get("MTimeText"), m));
            viewCount++;
        }

        remainTimeLabel.text = builder.ToString();

        // Picks the row icon from the reward type; any type not listed, including chip and
        // runeChip, falls back to the admin icon.
        switch (messageData.rewardType)
        {
            case TakeType.gold:
                readIcon.spriteName = "message_icon_gold";
                break;
            case TakeType.stone:
                readIcon.spriteName = "message_icon_godstone";
                break;
            case TakeType.unit:
                readIcon.spriteName = "message_icon_character";
                break;
            case TakeType.friendPoint:
                readIcon.spriteName = "message_icon_friendship";
                break;
            case TakeType.rune:
                readIcon.spriteName = "mission_icon_rune";
                break;
            default:
                readIcon.spriteName = "message_icon_admin";
                break;
        }
    }

    public void OnClickAcceptButton()
    {
        // Chip and rune-chip rewards use their own claim calls because the server returns granted
        // units or runes that are added locally and shown; every other type uses the generic claim
        // in the last branch.
        if (messageData.rewardType == TakeType.chip)
        {
            Message.AsseptChipMessage(messageData.id, (status, result) =>
            {
                // Only an Ok HTTP status is handled; any other status leaves the UI unchanged and
                // shows no popup.
                if (status == HttpManager.HttpStatus.Ok)
                {
                    bool success = result.GetBoolean("success");
                    int serverSts = result.GetInt("status");
                    // The slot entry for the recruit popup is looked up by rewardValue and is null
                    // when the table has no such key; the popup receives it as is.
                    LornerenData.SlotData slotData = SlotMachineTable.itemDataList.ContainsKey(messageData.rewardValue) ? SlotMachineTable.itemDataList[messageData.rewardValue] : null;

                    if (success)
                    {
                        bool isInvalidEvent = false;

                        // A missing invalidEvent key counts as a valid event.
                        if (result.Get("invalidEvent") != null)
                            isInvalidEvent = result.GetBoolean("invalidEvent");

                        if (!isInvalidEvent)
                        {

                            List<JSONObject> takeUnits = result.GetJSONList("takeUnits");

                            List<int> takeUnitIds = new List<int>();
                            foreach (JSONObject takeUnit in takeUnits)
                            {
                                // Each granted unit is added to the local user before the lobby
                                // refresh so the lobby reflects it, and its unitId is collected
                                // for the popup.
                                User.myInfo.TakeUnit(takeUnit);
                                takeUnitIds.Add(takeUnit.GetInt("unitId"));
                            }

                            LobbyUIManager.Instance.Refresh();
                            LobbyUIManager.Instance.ShowRecruitPopup(slotData, takeUnitIds.ToArray());
                        }
                        else
                        {
                            InfoPopup.ShowWarningPopup(LangPack.Get("InvalidDrawEvent"));
                            LobbyUIManager.Instance.Refresh();
                        }
                    }
                    else
                    {
                        // The server error may come as one object or as a list; the first list
                        // entry's message is used, and an empty string is shown when neither form
                        // is present.
                        string errorMessage = string.Empty;
                        if (result.GetJSONObject("error") != null)
                        {
                            errorMessage = result.GetJSONObject("error").GetString("message");
                        }
                        else if (result.GetJSONList("error") != null)
                        {
                            List<JSONObject> errors = result.GetJSONList("error");
                            if (errors.Count > 0)
                                errorMessage = errors[0].GetString("message");
                        }
                        InfoPopup.ShowWarningPopup(errorMessage);
                    }
                }
            });
        }
        else if (messageData.rewardType == TakeType.runeChip)
        {
            Message.AsseptRuneChipMessage(messageData.id, (status, result) =>
            {
                if (status == HttpManager.HttpStatus.Ok)
                {
                    bool success = result.GetBoolean("success");
                    int serverSts = result.GetInt("status");
                    // Same as the chip path, except that the slot entry comes from the rune slot
                    // table.
                    LornerenData.SlotData slotData = RuneSlotMachineTable.itemDataList.ContainsKey(messageData.rewardValue) ? RuneSlotMachineTable.itemDataList[messageData.rewardValue] : null;

                    if (success)
                    {
                        bool isInvalidEvent = false;

                        if (result.Get("invalidEvent") != null)
                            isInvalidEvent = result.GetBoolean("invalidEvent");

                        if (!isInvalidEvent)
                        {

                            // The rune branch reads takeRunes and runeId.
                            List<JSONObject> takeRunes = result.GetJSONList("takeRunes");

                            List<int> takeRuneIds = new List<int>();
                            foreach (JSONObject takeRune in takeRunes)
                            {
                                User.myInfo.TakeRune(takeRune);
                                takeRuneIds.Add(takeRune.GetInt("runeId"));
                            }
                            LobbyUIManager.Instance.Refresh();
                            LobbyUIManager.Instance.ShowRecruitPopup(slotData, takeRuneIds.ToArray());
                        }
                        else
                        {
                            InfoPopup.ShowWarningPopup(LangPack.Get("InvalidDrawEvent"));
                            LobbyUIManager.Instance.Refresh();
                        }
                    }
                    else
                    {
                        string errorMessage = string.Empty;
                        if (result.GetJSONObject("error") != null)
                        {
                            errorMessage = result.GetJSONObject("error").GetString("message");
                        }
                        else if (result.GetJSONList("error") != null)
                        {
                            List<JSONObject> errors = result.GetJSONList("error");
                            if (errors.Count > 0)
                                errorMessage = errors[0].GetString("message");
                        }
                        InfoPopup.ShowWarningPopup(errorMessage);
                    }
                }
            });
        }
        else
        {

            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect,
             SoundManager.effectSoundName.btn_main.ToString());

            // The lobby is refreshed on every response, whether or not the claim succeeded.
            Message.AsseptMessage(messageData.id, (status, result) =>
            {
                bool success = result.GetBoolean("success");
                int serverSts = result.GetInt("status");
                if (success)
                {
                    // Cleared missions and achievements are rechecked after the claim, but only
                    // achievements raise a popup here, and one popup covers any number of them.
                    User.myInfo.GetClearMissions();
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
}
