/*
 * Routes UI button and screen messages to game actions through the single static SendUIMessage
 * entry point, which splits by message ID: IDs below IngmaUIMessage are handled only while a
 * LobbyUIManager instance exists, and the rest only while a StageManager instance exists. Lobby
 * cases mostly play a click sound and then change the lobby state, open popups, edit equip slots
 * locally, or send a server request. Those request callbacks check the HTTP status and the success
 * flag, then refresh the lobby or show the first error message. In-game cases drive the player
 * base camp, hero skills and items through ObjectManager and StageManager, and report stage or PVP
 * results to the server with a retry that re-sends the same message. Shared state lives in
 * User.myInfo, the static Stage selection and the singleton UI managers, so these must be set
 * before a message that reads them is sent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMessageManager {
    //-------------------Common UI콜백
    static Action<bool> onLogin = null;
    
    static Action onActionUpdateInfo = null;
    
    static JSON.CallbackJSON onActionOpenBox = null;
    
    static Action onActionShowResult = null;
    static JSON.CallbackJSON onActionSendResult = null;
    static JSON.CallbackJSON onActionSendPVPResult = null; 

    static JSON.CallbackJSON onActionAbandon = null;
    
    static Action onTutorialDecorateStepAfterOneFrame = null;
    static Action onTutorialGoToNextStepAfterOneFrame = null;
    static Action onTutorialShowDecorateStepAfterOneFrame = null;

    static JSON.CallbackJSON onCallbackGetTo = null;

    static LoadingScreen.LoadingProcess toInGameAfterAIControllerFinished = null;
    static LoadingScreen.LoadingProcess toLobbyToMapAfterAIControllerFinished = null;
    
    static Action onActionNPCRunAwayAfterParticleProcess = null;
    
    static Action onActionReportMissionAfterPopup = null;
    
    static Action onActionJoinRoomAfterPopup = null;
    static Action onActionClosePopup = null;
    
    /// <summary>
    /// Dispatches one UI message and returns at once; any server work finishes later in callbacks.
    /// The meaning of param depends on messageID, and most cases read param[0] directly, so the
    /// caller must pass the element types each case casts to. No value is returned; results show up
    /// as lobby refreshes, popups, scene loads or sounds.
    /// </summary>
    public static void SendUIMessage(UIMessageID messageID, params object[] param)
    {
        // UIMessageID values below IngmaUIMessage form the lobby range and the rest form the
        // in-game range, so the enum order decides which branch a message can reach. A lobby
        // message sent while no LobbyUIManager exists is dropped here without any effect, and it
        // can never fall through to the in-game branch.
        if (messageID < UIMessageID.IngmaUIMessage)
        {
            if (LobbyUIManager.Instance) // Lobby 전용 메세지
            { 
                switch (messageID)
                {
                    // Marks a unit for selling in the MyTeam sell window. If param is non-null but
                    // param[0] is not a Unit, null is passed on, and the sell window gets to
                    // handle that.
                    case UIMessageID.MyTeamAddSellUnit:
                        {
                            Unit unit = null;
                            if(param != null && param[0] is Unit)
                                unit = (Unit)param[0];
                            UI_Singleton<MyTeam>.Instance.unitSellWindow.AddSellUnit(unit);
                        }
                        break;
                    // Mirrors MyTeamAddSellUnit: takes the unit out of the sell window's list. A
                    // non-Unit param[0] is passed on as null.
                    case UIMessageID.MyTeamRemoveSellUnit:
                        {
                            Unit unit = null;
                            if(param != null && param[0] is Unit)
                                unit = (Unit)param[0];
                            UI_Singleton<MyTeam>.Instance.unitSellWindow.RemoveSellUnit(unit);
                        }
                        break;
                    // Sells a single unit through the server and then updates the MyTeam selection
                    // and the lobby.
                    case UIMessageID.SellUnitItem:
                        {
                            Unit unit = null;
                            if(param != null && param[0] is Unit)
                                unit = (Unit)param[0];
                            // The selection flags are captured before the asynchronous SellUnit
                            // call, so the callback clears the slots the unit held when the
                            // request was sent. Main is checked first, so a unit that is both main
                            // and sub is treated as main.
                            bool isMainSelectUnit = false;
                            bool isSubSelectUnit = false;
                            if(UI_Singleton<MyTeam>.Instance.mainSelectUnit == unit)
                                isMainSelectUnit = true;
                            else if(UI_Singleton<MyTeam>.Instance.subSelectUnit == unit)
                                isSubSelectUnit = true;
                            // The callback separates a transport failure (any status other than Ok
                            // shows the connection error popup) from a server-side refusal
                            // (success false shows the server's message).
                            Unit.SellUnit(unit, (httpStatus, result) => {
                                if(httpStatus == HttpManager.HttpStatus.Ok)
                                {
                                    bool success = result.GetBoolean("success");
                                    int status = result.GetInt("status");
                                    if(success) {
                                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
                                        // Selling the main unit clears both slots, sub first and
                                        // then main. Selling the sub unit clears only the sub
                                        // slot.
                                        if(isMainSelectUnit)
                                        {
                                            UI_Singleton<MyTeam>.Instance.SelectSubUnit(null);
                                            UI_Singleton<MyTeam>.Instance.SelectMainUnit(null);
                                        }
                                        else if(isSubSelectUnit)
                                        {
                                            UI_Singleton<MyTeam>.Instance.SelectSubUnit(null);
                                        }
                                        // The lobby and the scroll list are refreshed so the sold
                                        // unit disappears before the achievement and mission
                                        // checks run.
                                        LobbyUIManager.Instance.Refresh();
                                        UI_Singleton<MyTeam>.Instance.RefreshScrollItems();

                                        // After a sale the user's achievement and mission lists
                                        // are checked, and any non-empty list shows one effect
                                        // popup per kind. Two popups appear when both lists are
                                        // non-empty.
                                        List<Achievement> clearAchievements = User.myInfo.GetClearAchievements();
                                        List<Mission> clearMissions = User.myInfo.GetClearMissions();

                                        if (clearAchievements.Count>0){
                                            EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                                        }
                                        if (clearMissions.Count>0){
                                            EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
                                        }
                                    } else {
                                        // Error text is read in two shapes. If "error" is a JSON
                                        // object, its "message" is used. Otherwise, if it is a
                                        // list, the first entry's "message" is used. An empty list
                                        // or a missing key leaves the warning popup with an empty
                                        // string.
                                        string errorString = string.Empty;
                                        if(result.GetJSONObject("error") != null)
                                            errorString = result.GetJSONObject("error").GetString("message");
                                        else if(result.GetJSONList("error") != null)
                                        {
                                            List<JSONObject> errorList = result.GetJSONList("error");
                                            if(errorList.Count > 0)
                                                errorString = errorList[0].GetString("message");
                                        }
                                        InfoPopup.ShowWarningPopup(errorString);
                                    }
                                }
                                else
                                {
                                    ConnectErrorPopup.Show(string.Empty);
                                }
                            });
                        }
                        break;
                    // Only plays the button sound. param is not read.
                    case UIMessageID.SendInviteMessage:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        break;
                    // param[0] must be a User.FriendInfo. For another user, the detail info is
                    // fetched first and the popup opens only if that fetch reports success. For
                    // the user's own id, the popup opens at once with the data already held.
                    case UIMessageID.ShowFriendInfoPopup:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        if (User.myInfo.id != ((User.FriendInfo)param[0]).id)
                        {
                            ((User.FriendInfo)param[0]).UpdateDetailInfo( (result) => {
                                if(result)
                                    EarthKeeperPopupUI.ShowFriendInfoPopup(LobbyUIManager.Instance.uiCamera.transform, (User.FriendInfo)param[0]);
                                else
                                    InfoPopup.ShowWarningPopup(LangPack.Get("FailFriendInfo"));
                            });
                        }
                        else
                        {
                            EarthKeeperPopupUI.ShowFriendInfoPopup(LobbyUIManager.Instance.uiCamera.transform, (User.FriendInfo)param[0]);
                        }
                        break;
                    // Same flow as ShowFriendInfoPopup, but it opens the PVP variant of the friend
                    // popup.
                    case UIMessageID.ShowFriendPVPInfoPopup:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        if (User.myInfo.id != ((User.FriendInfo)param[0]).id)
                        {
                            ((User.FriendInfo)param[0]).UpdateDetailInfo( (result) => {
                                if(result)
                                    EarthKeeperPopupUI.ShowFriendPVPInfoPopup(LobbyUIManager.Instance.uiCamera.transform, (User.FriendInfo)param[0]);
                                else
                                    InfoPopup.ShowWarningPopup(LangPack.Get("FailFriendInfo"));
                            });
                        }
                        else
                        {
                            EarthKeeperPopupUI.ShowFriendPVPInfoPopup(LobbyUIManager.Instance.uiCamera.transform, (User.FriendInfo)param[0]);
                        }
                        break;
                    // param[0] must be a User.FriendInfo, whose fullname is formatted into the
                    // confirmation text.
                    case UIMessageID.SendFriendShip:
                        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        // SendFP calls back only once the point was sent; a failure shows its own
                        // warning or connection error.
                        Message.SendFP((User.FriendInfo)param[0],
                                       (HttpManager.HttpStatus httpStatus, JSONObject result) => {
                                           // The lever sound and the message popup fire first,
                                           // then the lobby refresh updates the friend-point state
                                           // on screen.
                                           SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
                                           InfoPopup.ShowMessagePopup(LangPack.Get("PopupTitle_FriendHelp"), string.Format(LangPack.Get("PopupDesc_FriendHelp"), ((User.FriendInfo)param[0]).fullname));
                                           LobbyUIManager.Instance.Refresh();
                                       });
                        break;
                    // Slot purchase is handed entirely to EquipSlot.BuySlot; param is ignored.
                    case UIMessageID.BuySlot:
                        EquipSlot.BuySlot();
                        break;
                    case UIMessageID.ShowMissionPopup:
                        LobbyUIManager.Instance.ShowMissionPopup();
                        break;
                    case UIMessageID.ShowStarRewardPopup:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        EarthKeeperPopupUI.ShowStarRewardPopup(LobbyUIManager.Instance.uiCamera.transform);
                        break;
                    case UIMessageID.ShowFriendPointHelpPopup:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        EarthKeeperPopupUI.ShowFriendShipPopup(LobbyUIManager.Instance.uiCamera.transform);
                        break;
                    case UIMessageID.ShowEFCHelpPopup:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        EarthKeeperPopupUI.ShowEFCInfoPopup(LobbyUIManager.Instance.uiCamera.transform);
                        break;
                    case UIMessageID.ShowEFCRewardPopup:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        EarthKeeperPopupUI.ShowEFCInfoRewardPopup(LobbyUIManager.Instance.uiCamera.transform);
                        break;
                    // param[0] must be a boxed int stage id, otherwise the cast throws. The world
                    // map is refreshed with currentStageId as read after the selection, and only
                    // if a world map instance exists. The lobby refresh runs in both cases.
                    case UIMessageID.StageSelect:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        int id = (int)param[0];
                        User.myInfo.stage.SelectWorldMapStage(id);
                        if(WorldMapScript.Instance != null)
                            WorldMapScript.Instance.Refresh(User.myInfo.stage.currentStageId);
                        LobbyUIManager.Instance.Refresh();
                        break;
                    // The lobby state changes below all go through LobbyUIManager.SetLobbyState,
                    // which switches the visible lobby screen after the click sound.
                    case UIMessageID.ShowMainUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Main);
                        break;
                    case UIMessageID.ShowTaticUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Tatic);
                        break;
                    // An optional Unit in param[0] opens MyTeam in Mix state with that unit as
                    // main. With no unit, it opens in Select state with the main slot cleared. The
                    // sub slot is always reset, and the MyTeam state is set before the lobby state
                    // switches to MyTeam.
                    case UIMessageID.ShowMyTeamUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        Unit mainUnitItemData = null;
                        if(param != null && param.Length > 0 && param[0] is Unit)
                            mainUnitItemData = (Unit)param[0];
                        UI_Singleton<MyTeam>.Instance.ChangeMyTeamState(mainUnitItemData == null? MyTeam.MyTeamUIState.Select : MyTeam.MyTeamUIState.Mix);
                        UI_Singleton<MyTeam>.Instance.SelectMainUnit(mainUnitItemData);
                        UI_Singleton<MyTeam>.Instance.SelectSubUnit(null);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.MyTeam);
                        break;
                    // The requested hero UI type is stored on MyHeroUI before the lobby switches
                    // to MyHero. It falls back to None when param is missing or param[0] is not a
                    // MyHeroUI.UIType, so a stale type from an earlier call is overwritten each
                    // time.
                    case UIMessageID.ShowHeroUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        MyHeroUI.UIType myHeroUIType = MyHeroUI.UIType.None;
                        if(param != null && param.Length > 0 && param[0] is MyHeroUI.UIType)
                            myHeroUIType = (MyHeroUI.UIType)param[0];
                        MyHeroUI.showUIType = myHeroUIType;
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.MyHero);
                        break;
                    case UIMessageID.ShowFriendUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Friends);
                        break;
                    case UIMessageID.ShowCollectUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Collect);
                        break;
                    case UIMessageID.ShowCollectGroupUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.CollectGroup);
                        break;
                    // Plays only the click sound; no lobby state change follows.
                    case UIMessageID.ShowOptionUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        break;
                    case UIMessageID.ShowAchievementUI:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Achievement);
                        break;
                    // Switches to the map state without a click sound, unlike the neighbouring
                    // cases.
                    case UIMessageID.ShowStageMapUI:
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Map);
                        break;
                    // EFC needs at least one equipped unit among the first six unit slots; the
                    // loop stops at the first non-null slot. For example, slots [null, null, U,
                    // null, null, null] pass at index 2. Six empty slots show the EquippedOneUnit
                    // warning and leave the state unchanged. unitSlots must hold at least six
                    // entries.
                    case UIMessageID.ShowEFC:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        bool existEquip = false;
                        for (int i = 0; i < 6; i++)
                        {
                            if (User.myInfo.equipSlot.unitSlots[i] != null)
                            {
                                existEquip = true;
                                break;
                            }
                        }
                        if (existEquip)
                        {
                            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.EFC);
                        }
                        else
                        {
                            InfoPopup.ShowWarningPopup(LangPack.Get("EquippedOneUnit"));
                        }
                        
                        break;
                    // Applies the same six-slot equipped-unit check as ShowEFC before entering the
                    // PVP lobby state.
                    case UIMessageID.ShowPVP:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        bool existEquip_pvp = false;
                        for (int i = 0; i < 6; i++)
                        {
                            if (User.myInfo.equipSlot.unitSlots[i] != null)
                            {
                                existEquip_pvp = true;
                                break;
                            }
                        }
                        if (existEquip_pvp)
                        {
                            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.PVP);
                        }
                        else
                        {
                            InfoPopup.ShowWarningPopup(LangPack.Get("EquippedOneUnit"));
                        }
                        break;
                    // The current world-map stage is made the selected stage before the Ready
                    // screen opens, so the Ready UI and a later StartGame read
                    // Stage.selectStageData from it.
                    case UIMessageID.ShowGameReadyUI:
                        Stage.SelectStage(User.myInfo.stage.currentWorldMapStageData);
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Ready);
                        break;
                    // Three exclusive outcomes are checked in order. If EFC.isCalc is set, a
                    // closed message is shown. If the stage data reports isMaxRound, a max-round
                    // message is shown. Only otherwise is the EFC stage selected and the Ready
                    // state entered. The click sound plays after whichever branch ran.
                    case UIMessageID.ShowGameReadyUI_EFC:
                        if (EFC.isCalc)
                        {
                            InfoPopup.ShowMessagePopup(LangPack.Get("Efc_clost_title"), LangPack.Get("Efc_close"));
                        }
                        else if (User.myInfo.stage.isMaxRound) {
                            InfoPopup.ShowMessagePopup(LangPack.Get("Efc_max_round_title"), LangPack.Get("Efc_max_round"));
                        }
                        else
                        {
                            Stage.SelectStage(User.myInfo.stage.currentEFCStageData);
                            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Ready);
                        }
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        break;
                    // param[0] must be a boxed int popup index, and param[1], when present, is
                    // passed through unchanged. Index 3 first refreshes the user's detail info and
                    // opens the popup in the callback whatever that result was. Every other index
                    // opens immediately. For example, (3, x) calls UpdateDetailInfo and then
                    // ShowPopup(3, x), while (1) calls ShowPopup(1, null).
                    case UIMessageID.ShowLobbyPopup:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        object popupParam = null;
                        if(param.Length > 1)
                            popupParam = param[1];
                        if((int)param[0] == 3) {
                            User.myInfo.UpdateDetailInfo(LobbyUIManager.LobbyState.Main, (result) => {
                                LobbyUIManager.Instance.ShowPopup((int)param[0], popupParam);
                            });
                        }
                        else
                            LobbyUIManager.Instance.ShowPopup((int)param[0], popupParam);
                        break;
                    case UIMessageID.HideLobbyPopup:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.Instance.HidePopup();
                        break;
                    // Launching the ship needs the same at-least-one-equipped-unit check over the
                    // first six slots as ShowEFC and ShowPVP.
                    case UIMessageID.StartSpaceShip:
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        bool existEquip2 = false;
                        for (int i = 0; i < 6; i++)
                        {
                            if (User.myInfo.equipSlot.unitSlots[i] != null)
                            {
                                existEquip2 = true;
                                break;
                            }
                        }
                        if (existEquip2)
                        {
                            LobbyUIManager.Instance.StartSpaceShip();
                        }
                        else
                        {
                            InfoPopup.ShowWarningPopup(LangPack.Get("EquippedOneUnit"));
                        }
                        break;
                    case UIMessageID.ShowModeSelectPopup:
                        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        EarthKeeperPopupUI.ShowModeSelectPopup(LobbyUIManager.Instance.uiCamera.transform);
                        break;
                    // param[0] must be a ProductData.ProductType telling the product popup which
                    // category to list.
                    case UIMessageID.ShowProductPopup:
                        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, (ProductData.ProductType)param[0]);
                        break;
                    // The user's detail info is refreshed before the package shop opens. The click
                    // sound is therefore delayed until the update returns, and it plays whatever
                    // the update result was.
                    case UIMessageID.ShowPackageShop:
                        User.myInfo.UpdateDetailInfo(LobbyUIManager.LobbyState.Main, (result) => {
                            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                            EarthKeeperPopupUI.ShowPackageShop(LobbyUIManager.Instance.uiCamera.transform);
                        });
                        break;
                    case UIMessageID.ShowRecruitUI:
                        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Recruit);
                        break;
                    // Handled as a no-op so the message is accepted without effect in the lobby.
                    case UIMessageID.ShowLevelUPUI:
                        break;
                    case UIMessageID.GoBackPrevUI:
                        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        LobbyUIManager.Instance.GoBackState();
                        break;
                    // Changes the MyTeam main slot, but only while the lobby is in the MyTeam
                    // state; in any other state the message does nothing.
                    case UIMessageID.MyRoomChangeMainSlot:
                        if(LobbyUIManager.Instance.currentState == LobbyUIManager.LobbyState.MyTeam)
                        {
                            Unit mainSelectUnit = null;
                            if(param != null && param[0] is Unit)
                                mainSelectUnit = (Unit)param[0];
                            // A unit already chosen as sub cannot also become main, and that case
                            // plays the fail sound. Null always passes and clears the main slot.
                            if(mainSelectUnit == null || UI_Singleton<MyTeam>.Instance.subSelectUnit != mainSelectUnit) {
                                // During LevelUP or Fusion, a unit that is at max level and has
                                // grade 6 is refused with a warning instead of being selected. Any
                                // other unit, including max-level units of lower grade, is
                                // selected.
                                if((UI_Singleton<MyTeam>.Instance.currentState == MyTeam.MyTeamUIState.LevelUP || UI_Singleton<MyTeam>.Instance.currentState == MyTeam.MyTeamUIState.Fusion) && mainSelectUnit != null && mainSelectUnit.isMaxLevel && mainSelectUnit.GetGrade() == 6) {
                                    InfoPopup.ShowWarningPopup(LangPack.Get("EquipUnitMaxGrade"));
                                } else {
                                    UI_Singleton<MyTeam>.Instance.SelectMainUnit(mainSelectUnit);
                                }
                            }
                            else
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                        }
                        break;
                    // The sub slot accepts null, which clears it, or a unit that is in no equip
                    // slot, meaning GetUnitEquipSlotIndex returns -1. An equipped unit plays the
                    // fail sound and leaves the selection unchanged.
                    case UIMessageID.MyRoomChangeSubSlot:
                        if(LobbyUIManager.Instance.currentState == LobbyUIManager.LobbyState.MyTeam)
                        {
                            Unit subSelectUnit = null;
                            if(param != null && param[0] is Unit)
                                subSelectUnit = (Unit)param[0];
                            if(subSelectUnit == null || User.myInfo.equipSlot.GetUnitEquipSlotIndex(subSelectUnit) == -1)
                                UI_Singleton<MyTeam>.Instance.SelectSubUnit(subSelectUnit);
                            else
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                        }
                        break;
                    // Expects exactly two params: a TacticsObject and a boxed int gold cost. Any
                    // other count does nothing.
                    case UIMessageID.UpgradeTactics:
                        if(param != null && param.Length == 2)
                        {
                            TacticsObject tacticsObject = (TacticsObject)param[0];
                            TacticsObjectData.TacticsType tacticsType = tacticsObject.tacticsData.tacticsType;
                            int gold = (int)param[1];
                            // The affordability test is strict. A cost of 500 with 500 gold goes
                            // ahead, while a cost of 501 opens the yes/no popup offering the gold
                            // product shop and sends no request.
                            if (gold > User.myInfo.wealth.gold)
                            {
                                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                                EarthKeeperPopupUI.ShowYesNoPopup(
                                    LangPack.Get("Shortagegold_GotoShop"),
                                    () => {
                                        EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform , ProductData.ProductType.GameMoney);
                                    },
                                    null,
                                    LobbyUIManager.Instance.uiCamera.transform.transform
                                );
                            }
                            else
                                Tactic.TacticLevelUp(tacticsType, (httpStatus, result) => {
                                    if(httpStatus == HttpManager.HttpStatus.Ok)
                                    {
                                        bool success = result.GetBoolean("success");
                                        int status = result.GetInt("status");
                                        if(success) {
                                            tacticsObject.ShowLevelUpEffect();
                                            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.level_up.ToString(), false);
                                            LobbyUIManager.Instance.Refresh();
                                        } else {
                                            string errorString = string.Empty;
                                            if(result.GetJSONObject("error") != null)
                                                errorString = result.GetJSONObject("error").GetString("message");
                                            else if(result.GetJSONList("error") != null)
                                            {
                                                List<JSONObject> errorList = result.GetJSONList("error");
                                                if(errorList.Count > 0)
                                                    errorString = errorList[0].GetString("message");
                                            }
                                            InfoPopup.ShowWarningPopup(errorString);
                                        }
                                    }
                                    else
                                    {
                                        ConnectErrorPopup.Show(string.Empty);
                                    }
                                });
                        }
                        break;
                    // Expects four params in index/unit pairs: [index0, unit0, index1, unit1]. An
                    // index of -1 marks a pair as unused. A unit is collected only when its pair's
                    // index was kept, which keeps the two lists the same length.
                    case UIMessageID.ChangeEquipSlot:
                        if(param != null && param.Length == 4)
                        {
                            List<int> equipIndexes = new List<int>();
                            List<Unit> equipItems = new List<Unit>();
                            // Trace for [2, A, -1, null]: i=0 adds index 2, i=1 adds A because
                            // indexes now outnumber units, i=2 skips -1, and i=3 adds nothing
                            // because the counts are equal. The result is indexes [2] and units
                            // [A].
                            for(int i = 0; i < 4; i++)
                            {
                                if(i % 2 == 0)
                                {
                                    int equipIndex = (int)param[i];
                                    if(equipIndex != -1)
                                        equipIndexes.Add(equipIndex);
                                }
                                else
                                {
                                    if(equipIndexes.Count > equipItems.Count)
                                    {
                                        Unit equipItem = (Unit)param[i];
                                        equipItems.Add(equipItem);
                                    }
                                }
                            }
                            // A single move of a unit that is already equipped becomes a swap. The
                            // unit's current slot is added as the second index, and whatever sits
                            // in the target slot is added as the second unit. For example, moving
                            // A from slot 4 to slot 2 gives indexes [2, 4] and units [A, B], where
                            // B was in slot 2 and may be null.
                            if(equipIndexes.Count == 1 && equipItems[0] != null && User.myInfo.equipSlot.GetUnitEquipSlotIndex(equipItems[0].id) != -1) //교체
                            {
                                equipIndexes.Add(User.myInfo.equipSlot.GetUnitEquipSlotIndex(equipItems[0].id));
                                equipItems.Add(User.myInfo.equipSlot.GetEquipUnit(equipIndexes[0]));
                            }
                            // Slot indexes at or above slotNumber are not yet available. With
                            // slotNumber 3, index 3 is blocked and index 2 is allowed.
                            if(User.myInfo.equipSlot.slotNumber <= equipIndexes[0])
                                InfoPopup.ShowWarningPopup(LangPack.Get("SlotBlock"));
                            else if(equipItems.Count == 1 && User.myInfo.equipSlot.CheckSameUnitEquip(equipItems[0]) && (User.myInfo.equipSlot.GetEquipUnitId(equipIndexes[0]) != equipItems[0].unitID))
                                InfoPopup.ShowWarningPopup(LangPack.Get("SameUnitEquip"));
                            else
                                EquipSlot.EquipUnit(equipIndexes, equipItems, (httpStatus, result) => {
                                    if(httpStatus == HttpManager.HttpStatus.Ok)
                                    {
                                        bool success = result.GetBoolean("success");
                                        int status = result.GetInt("status");
                                        if(success) {
                                            LobbyUIManager.Instance.Refresh();
                                        } else {
                                            string errorString = string.Empty;
                                            if(result.GetJSONObject("error") != null)
                                                errorString = result.GetJSONObject("error").GetString("message");
                                            else if(result.GetJSONList("error") != null)
                                            {
                                                List<JSONObject> errorList = result.GetJSONList("error");
                                                if(errorList.Count > 0)
                                                    errorString = errorList[0].GetString("message");
                                            }
                                            InfoPopup.ShowWarningPopup(errorString);
                                        }
                                    }
                                    else
                                    {
                                        ConnectErrorPopup.Show(string.Empty);
                                    }
                                });
                        }
                        break;
                    // Expects exactly two params: the main unit and the sub unit to feed into it.
                    case UIMessageID.StartLevelUP:
                        if(param != null && param.Length == 2)
                        {
                            Unit mainUnitItem = (Unit)param[0];
                            Unit subUnitItem = (Unit)param[1];
                            // The copy is taken before the request, and it is the copy that the
                            // result popup receives. The max-level check after success reads the
                            // original mainUnitItem object.
                            Unit mainUnitCopyItem = new Unit(mainUnitItem);

                            Unit.EarnExp(mainUnitItem, subUnitItem, (httpStatus, result) => {
                                if(httpStatus == HttpManager.HttpStatus.Ok)
                                {
                                    bool success = result.GetBoolean("success");
                                    int status = result.GetInt("status");
                                    if(success) {
                                        LobbyUIManager.Instance.Refresh();
                                        LobbyUIManager.Instance.ShowPopup(1, mainUnitCopyItem);
                                        // After leveling, MyTeam returns to Select if the main
                                        // unit reached max level, since it cannot level further,
                                        // and otherwise stays in LevelUP for another round.
                                        if(mainUnitItem.isMaxLevel) {
                                            UI_Singleton<MyTeam>.Instance.ChangeMyTeamState(MyTeam.MyTeamUIState.Select);
                                        } else {
                                            UI_Singleton<MyTeam>.Instance.ChangeMyTeamState(MyTeam.MyTeamUIState.LevelUP);
                                        }
                                    } else {
                                        string errorString = string.Empty;
                                        if(result.GetJSONObject("error") != null)
                                            errorString = result.GetJSONObject("error").GetString("message");
                                        else if(result.GetJSONList("error") != null)
                                        {
                                            List<JSONObject> errorList = result.GetJSONList("error");
                                            if(errorList.Count > 0)
                                                errorString = errorList[0].GetString("message");
                                        }
                                        InfoPopup.ShowWarningPopup(errorString);
                                    }
                                }
                                else
                                {
                                    ConnectErrorPopup.Show(string.Empty);
                                }
                            });
                        }
                        break;
                    // Expects exactly two params: the main unit and the sub unit to combine.
                    case UIMessageID.StartFusion:
                        if(param != null && param.Length == 2)
                        {
                            Unit mainUnitItem = (Unit)param[0];
                            Unit subUnitItem = (Unit)param[1];

                            // Both inputs are copied before the request, and the popup shows those
                            // copies next to the new unit.
                            Unit mainUnitCopyItem = new Unit(mainUnitItem);
                            Unit subUnitCopyItem = new Unit(subUnitItem);

                            Unit.CombineUnit(mainUnitItem, subUnitItem, (httpStatus, result) => {
                                if(httpStatus == HttpManager.HttpStatus.Ok)
                                {
                                    bool success = result.GetBoolean("success");
                                    int status = result.GetInt("status");
                                    if(success) {
                                        // The server's takeUnit object is added to the user's
                                        // units through TakeUnit, and the Unit it returns is shown
                                        // in the fusion popup. Both selections are cleared and
                                        // MyTeam goes back to Select.
                                        JSONObject takeUnit = result.GetJSONObject("takeUnit");
                                        Unit newUnit = User.myInfo.TakeUnit(takeUnit);

                                        UI_Singleton<MyTeam>.Instance.SelectSubUnit(null);
                                        UI_Singleton<MyTeam>.Instance.SelectMainUnit(null);
                                        LobbyUIManager.Instance.Refresh();
                                        LobbyUIManager.Instance.ShowPopup(1, mainUnitCopyItem, subUnitCopyItem, newUnit);
                                        UI_Singleton<MyTeam>.Instance.ChangeMyTeamState(MyTeam.MyTeamUIState.Select);
                                    } else {
                                        string errorString = string.Empty;
                                        if(result.GetJSONObject("error") != null)
                                            errorString = result.GetJSONObject("error").GetString("message");
                                        else if(result.GetJSONList("error") != null)
                                        {
                                            List<JSONObject> errorList = result.GetJSONList("error");
                                            if(errorList.Count > 0)
                                                errorString = errorList[0].GetString("message");
                                        }
                                        InfoPopup.ShowWarningPopup(errorString);
                                    }
                                }
                                else
                                {
                                    ConnectErrorPopup.Show(string.Empty);
                                }
                            });
                        }
                        break;
                    // Toggles equipment without a server request: an Item goes to or from an item
                    // slot, and a Unit goes to or from the summon slot. isEquip ends up true
                    // whenever something changed, including removals.
                    case UIMessageID.EquipItem:
                        if(param != null)
                        {
                            bool isEquip = true;
                            if(param[0] is Item)
                            {
                                Item item = (Item)param[0];
                                // The empty slot index is read before the equip check. -1 means
                                // every item slot is taken, and the click then changes nothing.
                                int emptySlotIndex = User.myInfo.equipSlot.GetEmptyItemSlotIndex();
                                int price = item.itemData.price;
                                if(User.myInfo.equipSlot.CheckItemEquip(item)) //해제
                                {
                                    User.myInfo.equipSlot.EquipItem(User.myInfo.equipSlot.GetItemEquipSlotIndex(item), null);
                                }
                                else if(emptySlotIndex != -1) //장착
                                {
                                    // An item can be equipped if the calculated gold covers its
                                    // price or the user already owns at least one. For example,
                                    // with price 100, calc gold 40 and hasCount 2 it equips, but
                                    // with hasCount 0 it shows Shortagegold.
                                    if(User.myInfo.GetCalcGold() >= price || item.hasCount > 0)
                                        User.myInfo.equipSlot.EquipItem(emptySlotIndex, item);
                                    else {
                                        isEquip = false;
                                        InfoPopup.ShowWarningPopup(LangPack.Get("Shortagegold"));
                                    }
                                }
                                else
                                    isEquip = false;
                            }
                            else if(param[0] is Unit)
                            {
                                Unit item = (Unit)param[0];
                                if(User.myInfo.equipSlot.summonSlot == item) //해제
                                {
                                    User.myInfo.equipSlot.EquipSummon(null);
                                }
                                else if(item.id != -1 && item.RemainTime() <= 0) //장착
                                {
                                    User.myInfo.equipSlot.EquipSummon(item);
                                }
                                else
                                    isEquip = false;
                            }
                            else
                                isEquip = false;

                            // No change plays the plain click sound. Any change plays the equip
                            // sound and refreshes the lobby, so equipped slots and costs update.
                            if(!isEquip)
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                            else
                            {
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_equip.ToString(), false);
                                LobbyUIManager.Instance.Refresh();
                            }
                        }
                        break;
                    // Selects the helper shown on the game-ready screen. param null clears the
                    // helper selection, a ProductData hires a paid helper, and a FriendInfo whose
                    // call time has run out picks that friend. A FriendInfo still on cooldown does
                    // nothing.
                    case UIMessageID.SelectFriendItem:
                        ListDataBase inventoryItem = null;
                        if(param != null)
                        {
                            if(param[0] is ProductData)
                            {
                                // Only the price difference from the helper already chosen must be
                                // covered. For example, a current helper at 300, a new one at 500
                                // and calc gold 250 give 500-300=200 <= 250, so the swap is
                                // allowed. With no ProductData helper the full price is compared.
                                float currentPrice = 0f;
                                if(User.myInfo.equipSlot.helperSlot != null && User.myInfo.equipSlot.helperSlot is ProductData)
                                    currentPrice = ((ProductData)User.myInfo.equipSlot.helperSlot).price;
                                
                                if(((ProductData)param[0]).price-currentPrice <= User.myInfo.GetCalcGold())
                                {
                                    inventoryItem = (ListDataBase)param[0];
                                    SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString(), false);
                                    LobbyUIManager.Instance.gameReadyUI.SelectItem(GameReadyUI.ShowState.FriendSelect, inventoryItem);
                                    LobbyUIManager.Instance.Refresh();
                                }
                                else
                                    InfoPopup.ShowWarningPopup(LangPack.Get("Shortagegold"));
                            }    
                            else if(param[0] is User.FriendInfo && ((User.FriendInfo)param[0]).RemainCallTime() <= 0)
                            {
                                inventoryItem = (ListDataBase)param[0];
                                ((User.FriendInfo)param[0]).UpdateDetailInfo( (result) => {
                                    if(result)
                                    {
                                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString(), false);
                                        LobbyUIManager.Instance.gameReadyUI.SelectItem(GameReadyUI.ShowState.FriendSelect, inventoryItem);
                                        LobbyUIManager.Instance.Refresh();
                                    }
                                    else
                                    {
                                        InfoPopup.ShowWarningPopup(LangPack.Get("FailFriendInfo"));
                                    }
                                });
                            }
                        }
                        else                
                        {
                            LobbyUIManager.Instance.gameReadyUI.SelectItem(GameReadyUI.ShowState.FriendSelect, inventoryItem);
                            LobbyUIManager.Instance.Refresh();
                            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_equip.ToString(), false);
                        }
                        break;
                    // Any ListDataBase in param[0] is selected with the scout sound. Any other
                    // value clears the item selection with the plain click sound. With param null,
                    // nothing happens.
                    case UIMessageID.SelectItem:
                        if(param != null)
                        {
                            ListDataBase item = null;
                            if(param[0] is ListDataBase)
                            {
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString(), false);
                                item = (ListDataBase)param[0];
                            }    
                            else
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                            LobbyUIManager.Instance.gameReadyUI.SelectItem(GameReadyUI.ShowState.ItemSelect, item);
                        }
                        break;
                    // Only unequips: an equipped Item is removed from its slot, and a Unit is
                    // removed only if it is the summon unit. Nothing is ever equipped here, and
                    // the sound and refresh rules follow EquipItem.
                    case UIMessageID.ClearItem:
                        if(param != null)
                        {
                            bool isEquip = true;
                            if(param[0] is Item)
                            {
                                Item item = (Item)param[0];
                                if(User.myInfo.equipSlot.CheckItemEquip(item)) //해제
                                {
                                    int itemEquipIndex = User.myInfo.equipSlot.GetItemEquipSlotIndex(item);
                                    User.myInfo.equipSlot.EquipItem(itemEquipIndex, null);
                                }
                                else
                                    isEquip = false;
                            }
                            else if(param[0] is Unit)
                            {
                                Unit item = (Unit)param[0];
                                if(User.myInfo.equipSlot.summonSlot == item) //해제
                                {
                                    User.myInfo.equipSlot.EquipSummon(null);
                                }   
                                else
                                    isEquip = false;
                            }
                            else
                                isEquip = false;

                            if(!isEquip)
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                            else
                            { 
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_equip.ToString(), false);
                                LobbyUIManager.Instance.Refresh();
                            }
                        }
                        break;
                    case UIMessageID.StartGame:
                        //스테이지 입장 조건을 만족하지 못할 경우
                        if(User.myInfo.wealth.star < 1)
                        {
                            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                            EarthKeeperPopupUI.ShowYesNoPopup(LangPack.Get("Shortagestar"),
                                () => {
                                    EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, ProductData.ProductType.Star);
                                },
                                null,
                                LobbyUIManager.Instance.uiCamera.transform.transform
                            );
                        }
                        else if(Stage.selectStageData.stageType == StageData.StageType.World && !Stage.ValidStage(Stage.selectStageData.stageID, User.myInfo))
                        {
                            InfoPopup.ShowWarningPopup(LangPack.Get("LockStage"));
                        }
                        else if(User.myInfo.hasUnits.Count >= GameStatusTable.maxInventory)
                        {
                            InfoPopup.ShowWarningPopup(string.Format(LangPack.Get("UnitLimitExceeded"), User.myInfo.hasUnits.Count, GameStatusTable.maxInventory));
                        }
                        else if(User.myInfo.inventoryRuneCount() >= GameStatusTable.maxInventory)
                        {
                            InfoPopup.ShowWarningPopup(string.Format(LangPack.Get("RuneLimitExceeded"), User.myInfo.inventoryRuneCount(), GameStatusTable.maxInventory));
                        }
                        //가능하다면 gameStatus 호출함과 동시에 씬 로딩
                        else
                        {
                            // The in-game scene loads only after the server accepts the start. On
                            // a refusal, the user's detail info is refreshed for the GameStart
                            // state first and the error text is shown afterwards.
                            User.GameStart( (httpStatus, result) => {
                                try
                                {
                                    if(httpStatus == HttpManager.HttpStatus.Ok)
                                    {
                                        bool success = result.GetBoolean("success");
                                        int status = result.GetInt("status");
                                        if(success) {
                                            SceneManager.LoadIngameScene();
                                        } else {
                                            //status에 따른 최신화 및 에러!
                                            User.myInfo.UpdateDetailInfo(LobbyUIManager.LobbyState.GameStart, (updateSuccess) => {
                                                string errorString = string.Empty;
                                                if(result.GetJSONObject("error") != null)
                                                    errorString = result.GetJSONObject("error").GetString("message");
                                                else if(result.GetJSONList("error") != null)
                                                {
                                                    List<JSONObject> errorList = result.GetJSONList("error");
                                                    if(errorList.Count > 0)
                                                        errorString = errorList[0].GetString("message");
                                                }
                                                InfoPopup.ShowWarningPopup(errorString);
                                            });
                                        }
                                    }
                                    else
                                    {
                                        ConnectErrorPopup.Show(string.Empty);
                                    }
                                }
                                catch (System.Exception e)
                                {

                                    Debug.LogError("gameStart Error : " + e);

                                    Log.e(e);
                                }
                            });
                        }
                        break;
                    case UIMessageID.StartPVP:
                        // param[0] must be the opponent's User.FriendInfo, and at least one PVP
                        // ticket is required before anything is sent.
                        if(param != null)
                        {
                            if(User.myInfo.wealth.pvpTicket < 1)
                            {
                                InfoPopup.ShowWarningPopup(LangPack.Get("ShortagePVPTicket"));
                            }
                            else
                            {
                                User.FriendInfo enemyUser = (User.FriendInfo)param[0];
                                int enemyId = enemyUser.id;
                                // Stage entry 4001 and the chosen enemy are stored in the static
                                // Stage and PVP selections before the request. The PVP scene reads
                                // them after loading, and SendPVPResult later reads
                                // PVP.selectEnemy.id.
                                Stage.SelectStage(StageTable.stageDataList[4001]);
                                PVP.SelectEnemy(enemyUser);
                                User.PVPStart(enemyId, (httpStatus, result) => {
                                    try
                                    {
                                        if(httpStatus == HttpManager.HttpStatus.Ok)
                                        {
                                            bool success = result.GetBoolean("success");
                                            int status = result.GetInt("status");
                                            if(success) {
                                                SceneManager.LoadPVPScene();
                                            } else {
                                                //status에 따른 최신화 및 에러!
                                                User.myInfo.UpdateDetailInfo(LobbyUIManager.LobbyState.PVP, (updateSuccess) => {
                                                    string errorString = string.Empty;
                                                    if(result.GetJSONObject("error") != null)
                                                        errorString = result.GetJSONObject("error").GetString("message");
                                                    else if(result.GetJSONList("error") != null)
                                                    {
                                                        List<JSONObject> errorList = result.GetJSONList("error");
                                                        if(errorList.Count > 0)
                                                            errorString = errorList[0].GetString("message");
                                                    }
                                                    InfoPopup.ShowWarningPopup(errorString);
                                                });
                                            }
                                        }
                                        else
                                        {
                                            ConnectErrorPopup.Show(string.Empty);
                                        }
                                    }
                                    catch (System.Exception e)
                                    {

                                        Debug.LogError("gameStart Error : " + e);

                                        Log.e(e);
                                    }
                                });
                            }
                        }
                        break;
                    // param[0] must be a boxed int chip id that keys
                    // SlotMachineTable.itemDataList. Pricing is resolved first: the table's price
                    // type and value, then the user's balance of that currency, then a sale price
                    // override.
                    case UIMessageID.BuyChip:
                        if(param != null)
                        {
                            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

                            // Stone is the default currency. If the slot data names gold,
                            // friendPoint or pvpShopPoint the matching balance is used, and any
                            // other price type keeps the stone balance.
                            Wealth.WealthType goodsType = Wealth.WealthType.stone;
                            int goodsPrice = 0;
                            int haveGoods = User.myInfo.wealth.stone;
                            int chip = (int)param[0];
                            LornerenData.SlotData slotData = SlotMachineTable.itemDataList.ContainsKey(chip) ? SlotMachineTable.itemDataList[chip] : null;
                            if(slotData != null)
                            {
                                goodsType = slotData.priceType;
                                goodsPrice = slotData.priceValue;
                                switch(goodsType)
                                {
                                    case Wealth.WealthType.gold:
                                        haveGoods = User.myInfo.wealth.gold;
                                        break;
                                    case Wealth.WealthType.friendPoint:
                                        haveGoods = User.myInfo.wealth.friendPoint;
                                        break;
                                    case Wealth.WealthType.pvpShopPoint:
                                        haveGoods = User.myInfo.wealth.pvpShopPoint;
                                        break;
                                }
                            }
                            else
                            {
                                InfoPopup.ShowWarningPopup("Not Found Slot Data");
                                // A chip id missing from the table shows a fixed warning and
                                // leaves SendUIMessage entirely, since nothing runs after the
                                // switch.
                                return;
                            }

                            // When a sale is active for this chip, the sale price replaces the
                            // table price used in the checks, the popup and the log.
                            if(User.myInfo.slotMachineSales.CheckSale(chip))
                            {
                                goodsPrice = User.myInfo.slotMachineSales.Datas[chip].price;
                            }

                            // isEvent becomes true when either the first SlotMachineRateUP event
                            // or the first specialSlotMachine event whose value equals the chip id
                            // is running. If no special event matches, checkingEvent still holds
                            // the rate-up event, and re-testing it gives the same result as
                            // before.
                            var eventData = User.myInfo != null ? User.myInfo.GetEventData(EventData.EventType.SlotMachineRateUP) : null;
                            EventData checkingEvent = null;
                            if( eventData != null && eventData.Count > 0)
                            {
                                for(int i = 0; i < eventData.Count; i++)
                                {
                                    if (eventData[i].value == chip)
                                    {
                                        checkingEvent = eventData[i];
                                        break;
                                    }
                                }
                            }
                            bool isEvent = checkingEvent != null && checkingEvent.isOnEvent();

                            eventData = User.myInfo != null ? User.myInfo.GetEventData(EventData.EventType.specialSlotMachine) : null;
                            if(eventData != null && eventData.Count > 0)
                            {
                                for(int i = 0; i < eventData.Count; i++)
                                {
                                    if (eventData[i].value == chip)
                                    {
                                        checkingEvent = eventData[i];
                                        break;
                                    }
                                }
                            }
                            if (!isEvent)
                            {
                                isEvent = checkingEvent != null && checkingEvent.isOnEvent();
                            }

                            // The unit inventory limit is checked before the currency, so a full
                            // inventory gets the limit warning even when the user cannot afford
                            // the draw.
                            if(User.myInfo.hasUnits.Count >= GameStatusTable.maxInventory)
                            {
                                InfoPopup.ShowWarningPopup(string.Format(LangPack.Get("UnitLimitExceeded"), User.myInfo.hasUnits.Count, GameStatusTable.maxInventory));
                            }
                            else if(haveGoods < goodsPrice)
                            {
                                // Currency types whose numeric value is below 3 get a yes/no popup
                                // leading to the product shop, using the same numeric value cast
                                // to ProductData.ProductType. Other types get only a warning. Both
                                // texts are looked up by building the key from the type name.
                                if((int)goodsType < 3)
                                {
                                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                                    EarthKeeperPopupUI.ShowYesNoPopup(
                                        LangPack.Get(string.Format("Shortage{0}_GotoShop", goodsType.ToString())),
                                        () => {
                                            EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, (ProductData.ProductType)goodsType);
                                        },
                                        null,
                                        LobbyUIManager.Instance.uiCamera.transform.transform
                                    );
                                }
                                else
                                {
                                    InfoPopup.ShowWarningPopup(LangPack.Get(string.Format("Shortage{0}", goodsType.ToString())));
                                }
                            }
                            else
                            {
                                // The draw is sent only after the price popup is confirmed, and
                                // the cancel action is null. The currency, price and chip id shown
                                // in the popup are the values captured above.
                                EarthKeeperPopupUI.ShowPricePopup(LangPack.Get("RecruitBuy"), goodsType, goodsPrice,
                                                                  () => {
                                                                    Unit.DrawUnit(chip, isEvent, (httpStatus, result) => {
                                                                      if(httpStatus == HttpManager.HttpStatus.Ok)
                                                                      {
                                                                          bool success = result.GetBoolean("success");
                                                                          int status = result.GetInt("status");
                                                                          if(success) {
                                                                              // A missing "invalidEvent" key counts as false. When
                                                                              // the server sets it true, no units are taken, an
                                                                              // InvalidDrawEvent warning is shown and the lobby
                                                                              // refreshes.
                                                                              bool invalidEvent = false;
                                                                              if(result.Get("invalidEvent") != null)
                                                                                  invalidEvent = result.GetBoolean("invalidEvent");
                                                                              if (!invalidEvent)
                                                                              {
                                                                                  // Every unit in takeUnits is added to the user, and
                                                                                  // its unitId is collected in server order for the
                                                                                  // recruit popup. An empty list opens the popup with
                                                                                  // no ids.
                                                                                  List<JSONObject> newUnits = result.GetJSONList("takeUnits");
                                                                                  List<int> newUnitIDs = new List<int>();
                                                                                  foreach(JSONObject item in newUnits)
                                                                                  {
                                                                                      User.myInfo.TakeUnit(item);
                                                                                      newUnitIDs.Add(item.GetInt("unitId"));
                                                                                  }

                                                                                    // The analytics event records the currency, the
                                                                                    // price actually charged after any sale, the chip id
                                                                                    // and whether the event flag was sent.
                                                                                    Dictionary<string, string> logData = new Dictionary<string, string>();
                                                                                    logData.Add("goodsType", goodsType.ToString());
                                                                                    logData.Add("goodsPrice", goodsPrice.ToString());
                                                                                    logData.Add("Chip", chip.ToString());
                                                                                    logData.Add("isEvent", isEvent.ToString());
                                                                                    SendLog.Event(SendLog.TrackEvent.Charagacya, logData);

                                                                                  LobbyUIManager.Instance.Refresh();
                                                                                  LobbyUIManager.Instance.ShowRecruitPopup(slotData, newUnitIDs.ToArray());
                                                                              }
                                                                              else
                                                                              {
                                                                                  InfoPopup.ShowWarningPopup(LangPack.Get("InvalidDrawEvent"));
                                                                                  LobbyUIManager.Instance.Refresh();
                                                                              }
                                                                          } else {
                                                                              string errorString = string.Empty;
                                                                              if(result.GetJSONObject("error") != null)
                                                                                  errorString = result.GetJSONObject("error").GetString("message");
                                                                              else if(result.GetJSONList("error") != null)
                                                                              {
                                                                                  List<JSONObject> errorList = result.GetJSONList("error");
                                                                                  if(errorList.Count > 0)
                                                                                      errorString = errorList[0].GetString("message");
                                                                              }
                                                                              InfoPopup.ShowWarningPopup(errorString);
                                                                          }
                                                                      }
                                                                      else
                                                                      {
                                                                          ConnectErrorPopup.Show(string.Empty);
                                                                      }
                                                                  });
                                                                  },
                                                                  null,
                                                                  LobbyUIManager.Instance.transform
                                );
                            }
                        }
                        break;
                    // Same flow as BuyChip, but the chip is looked up in RuneSlotMachineTable and
                    // the check is against the rune inventory limit instead of the unit limit.
                    // Rune.DrawRune is called, and runes come back under takeRunes with runeId.
                    case UIMessageID.BuyRuneChip:
                        if(param != null)
                        {
                            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

                            Wealth.WealthType goodsType = Wealth.WealthType.stone;
                            int goodsPrice = 0;
                            int haveGoods = User.myInfo.wealth.stone;
                            int chip = (int)param[0];

                            // The rune chip id is looked up in the rune table. A missing id shows
                            // the fixed warning and returns from SendUIMessage.
                            LornerenData.SlotData slotData = RuneSlotMachineTable.itemDataList.ContainsKey(chip) ? RuneSlotMachineTable.itemDataList[chip] : null;
                            if(slotData != null)
                            {
                                goodsType = slotData.priceType;
                                goodsPrice = slotData.priceValue;
                                switch(goodsType)
                                {
                                    case Wealth.WealthType.gold:
                                        haveGoods = User.myInfo.wealth.gold;
                                        break;
                                    case Wealth.WealthType.friendPoint:
                                        haveGoods = User.myInfo.wealth.friendPoint;
                                        break;
                                    case Wealth.WealthType.pvpShopPoint:
                                        haveGoods = User.myInfo.wealth.pvpShopPoint;
                                        break;
                                }
                            }
                            else
                            {
                                InfoPopup.ShowWarningPopup("Not Found Slot Data");
                                return;
                            }

                            // This reads the same slotMachineSales store as unit chips, keyed by
                            // chip id.
                            if(User.myInfo.slotMachineSales.CheckSale(chip))
                            {
                                goodsPrice = User.myInfo.slotMachineSales.Datas[chip].price;
                            }
                            
                            // The event resolution is the same as for unit chips: a running
                            // rate-up or special slot event with a matching value sets isEvent.
                            var eventData = User.myInfo != null ? User.myInfo.GetEventData(EventData.EventType.SlotMachineRateUP) : null;
                            EventData checkingEvent = null;
                            if( eventData != null && eventData.Count > 0)
                            {
                                for(int i = 0; i < eventData.Count; i++)
                                {
                                    if (eventData[i].value == chip)
                                    {
                                        checkingEvent = eventData[i];
                                        break;
                                    }
                                }
                            }
                            bool isEvent = checkingEvent != null && checkingEvent.isOnEvent();

                            eventData = User.myInfo != null ? User.myInfo.GetEventData(EventData.EventType.specialSlotMachine) : null;
                            if(eventData != null && eventData.Count > 0)
                            {
                                for(int i = 0; i < eventData.Count; i++)
                                {
                                    if (eventData[i].value == chip)
                                    {
                                        checkingEvent = eventData[i];
                                        break;
                                    }
                                }
                            }
                            if (!isEvent)
                            {
                                isEvent = checkingEvent != null && checkingEvent.isOnEvent();
                            }
                            

                            // The rune inventory limit is checked first, again at or above
                            // maxInventory.
                            if(User.myInfo.inventoryRuneCount() >= GameStatusTable.maxInventory)
                            {
                                InfoPopup.ShowWarningPopup(string.Format(LangPack.Get("RuneLimitExceeded"), User.myInfo.inventoryRuneCount(), GameStatusTable.maxInventory));
                            }
                            else if(haveGoods < goodsPrice)
                            {
                                if((int)goodsType < 3)
                                {
                                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                                    EarthKeeperPopupUI.ShowYesNoPopup(
                                        LangPack.Get(string.Format("Shortage{0}_GotoShop", goodsType.ToString())),
                                        () => {
                                            EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, (ProductData.ProductType)goodsType);
                                        },
                                        null,
                                        LobbyUIManager.Instance.uiCamera.transform.transform
                                    );
                                }
                                else
                                {
                                    InfoPopup.ShowWarningPopup(LangPack.Get(string.Format("Shortage{0}", goodsType.ToString())));
                                }
                            }
                            else
                            {
                                // The rune draw is sent only after the price popup is confirmed.
                                EarthKeeperPopupUI.ShowPricePopup(LangPack.Get("RecruitRuneBuy"), goodsType, goodsPrice,
                                                                    () => {
                                                                    Rune.DrawRune(chip, isEvent, (httpStatus, result) => {
                                                                      if(httpStatus == HttpManager.HttpStatus.Ok)
                                                                      {
                                                                          bool success = result.GetBoolean("success");
                                                                          int status = result.GetInt("status");
                                                                          if(success) {
                                                                              // When invalidEvent is true, the draw is treated as
                                                                              // rejected, with no runes taken and a warning shown.
                                                                              bool invalidEvent = false;
                                                                              if(result.Get("invalidEvent") != null)
                                                                                  invalidEvent = result.GetBoolean("invalidEvent");
                                                                              if (!invalidEvent)
                                                                              {
                                                                                  // Each rune in takeRunes is added to the user, and
                                                                                  // its runeId is collected for the recruit popup.
                                                                                  List<JSONObject> newRunes = result.GetJSONList("takeRunes");
                                                                                  List<int> newRuneIDs = new List<int>();
                                                                                  foreach(JSONObject item in newRunes)
                                                                                  {
                                                                                      User.myInfo.TakeRune(item);
                                                                                      newRuneIDs.Add(item.GetInt("runeId"));
                                                                                  }

                                                                                    Dictionary<string, string> logData = new Dictionary<string, string>();
                                                                                    logData.Add("goodsType", goodsType.ToString());
                                                                                    logData.Add("goodsPrice", goodsPrice.ToString());
                                                                                    logData.Add("Chip", chip.ToString());
                                                                                    logData.Add("isEvent", isEvent.ToString());
                                                                                    SendLog.Event(SendLog.TrackEvent.runegacya, logData);

                                                                                  LobbyUIManager.Instance.Refresh();
                                                                                  LobbyUIManager.Instance.ShowRecruitPopup(slotData, newRuneIDs.ToArray());
                                                                              }
                                                                              else
                                                                              {
                                                                                  InfoPopup.ShowWarningPopup(LangPack.Get("InvalidDrawEvent"));
                                                                                  LobbyUIManager.Instance.Refresh();
                                                                              }
                                                                          } else {
                                                                              string errorString = string.Empty;
                                                                              if(result.GetJSONObject("error") != null)
                                                                                  errorString = result.GetJSONObject("error").GetString("message");
                                                                              else if(result.GetJSONList("error") != null)
                                                                              {
                                                                                  List<JSONObject> errorList = result.GetJSONList("error");
                                                                                  if(errorList.Count > 0)
                                                                                      errorString = errorList[0].GetString("message");
                                                                              }
                                                                              InfoPopup.ShowWarningPopup(errorString);
                                                                          }
                                                                      }
                                                                      else
                                                                      {
                                                                          ConnectErrorPopup.Show(string.Empty);
                                                                      }
                                                                  });
                                                                  },
                                                                  null,
                                                                  LobbyUIManager.Instance.transform
                                );
                            }
                        }
                        break;
                    // After the language pack reloads, the lobby refreshes its texts, the lobby
                    // atlas textures are loaded again, and unused assets plus managed garbage are
                    // released.
                    case UIMessageID.ChangeLang:
                        LangPack.ReloadLang();
                        LobbyUIManager.Instance.Refresh();
                        SceneManager.LoadAtlasTexture(SceneManager.SceneType.Lobby);
                        Resources.UnloadUnusedAssets();
                        GC.Collect();
                        break;
                    // Flips the stored music preference, then has SoundManager reapply volumes so
                    // the change is heard right away.
                    case UIMessageID.ChangeMusicStatus:
                        PlayerPrefsManager.SetMusicOn(!PlayerPrefsManager.IsOnMusic());
                        SoundManager.instance.ChangeVolum();
                        LobbyUIManager.Instance.Refresh();
                        break;
                    // Flips the stored SFX preference and reapplies volumes, in the same way as
                    // for music.
                    case UIMessageID.ChangeSFXStatus:
                        PlayerPrefsManager.SetSFXOn(!PlayerPrefsManager.IsOnSFX());
                        SoundManager.instance.ChangeVolum();
                        LobbyUIManager.Instance.Refresh();
                        break;
                    // Accepted as a no-op in the lobby.
                    case UIMessageID.ChangePushStatus:
                        break;
                }
            }
        }
        else if (StageManager.Instance) // 인게임 전용 메세지
        {
            // While the stage is paused, only OnClickPause, to resume, and OnClickExit get
            // through. Every other in-game message is ignored.
            if (StageManager.Instance.currentState == StageManager.StageState.Pause && messageID != UIMessageID.OnClickPause && messageID != UIMessageID.OnClickExit)
                return;
            switch (messageID)
            {
                // An attack needs the Play state plus both base-camp checks. A full gauge turns
                // the click into a special attack and otherwise into a normal one. A failed check
                // plays the fail feedback, and any other stage state is logged.
                case UIMessageID.OnClickAttack:
                    if (StageManager.Instance.currentState == StageManager.StageState.Play)
                    {
                        if(ObjectManager.Instance.playerBaseCamp.AvailableBasicAction() && ObjectManager.Instance.playerBaseCamp.baseCampObjectData.CheckPossibleToAttack())
                        {
                            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                            if(ObjectManager.Instance.playerBaseCamp.baseCampObjectData.CheckMaxGauge())
                                ObjectManager.Instance.playerBaseCamp.SpecialAttack();
                            else
                                ObjectManager.Instance.playerBaseCamp.Attack();
                        }
                        else
                        {
                            IngameUIManager.Instance.AttackFail();
                            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                        }
                    }
                    else
                    {
                        
                        Log.e(Log.Category.Default, "UIMessageID.OnClickAttack Fail : "+StageManager.Instance.currentState);
                    }
                    break;
                // param[0] must be a boxed int passed to RespawnUnit. The click sound plays even
                // when the stage is not in Play and no respawn happens.
                case UIMessageID.OnClickCreateButton:
                    SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                    if(StageManager.Instance.currentState == StageManager.StageState.Play)
                    {
                        ObjectManager.Instance.playerBaseCamp.RespawnUnit((int)param[0]);
                    }
                    break;
                // The status UI refreshes only when ResourceChargeLevelUP returns true, meaning
                // the level-up went through.
                case UIMessageID.OnClickLevelUp:
                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                    if(StageManager.Instance.currentState == StageManager.StageState.Play)
                    {
                        if(ObjectManager.Instance.playerBaseCamp.ResourceChargeLevelUP())
                        {
                            IngameUIManager.Instance.UpdateStatusUI();
                        }
                    }
                    break;
                // Same as OnClickLevelUp but silent.
                case UIMessageID.OnClickLevelUpNoSound:
                    if(StageManager.Instance.currentState == StageManager.StageState.Play)
                    {
                        if(ObjectManager.Instance.playerBaseCamp.ResourceChargeLevelUP())
                            IngameUIManager.Instance.UpdateStatusUI();
                    }
                    break;
                // Toggles between Play and Pause unless the stage has ended. The UI pause flag
                // follows the resulting state, so any state other than Pause hides the pause UI.
                case UIMessageID.OnClickPause:
                    if (!StageManager.Instance.isEnd)
                    {
                        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        if (StageManager.Instance.currentState == StageManager.StageState.Play)
                            StageManager.Instance.ChangeStageState(StageManager.StageState.Pause);
                        else if (StageManager.Instance.currentState == StageManager.StageState.Pause)
                            StageManager.Instance.ChangeStageState(StageManager.StageState.Play);
                        IngameUIManager.Instance.SetPause(StageManager.Instance.currentState == StageManager.StageState.Pause);
                    }
                    break;
                // param[0] must be a Rune that is a key in the player hero's skills.
                // AttatchSkill's result chooses between the click and fail sounds, and an unknown
                // rune or a missing hero plays the fail sound.
                case UIMessageID.OnClickSkillButton:
                    if(param[0] != null && param[0] is Rune)
                    {
                        Rune rune = (Rune)param[0];
                        if(ObjectManager.Instance != null && ObjectManager.Instance.playerHero!=null && ObjectManager.Instance.playerHero.skills.ContainsKey(rune))
                        {
                            if(ObjectManager.Instance.playerHero.AttatchSkill(rune))
                            {
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                            }
                            else
                            {
                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                            }
                        }
                        else
                            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                    }
                    break;
                // param[0] must be an Item. Its itemId is cast to ItemObject.ItemType to pick the
                // effect, and timed effects take their value from ItemTable.
                case UIMessageID.OnClickItemUse:
                    if(param[0] != null && param[0] is Item)
                    {
                        Item item = (Item)param[0];
                        switch((ItemObject.ItemType)item.itemId)
                        {
                            case ItemObject.ItemType.FireBall:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_fireball_1.ToString(), false);
                                ObjectManager.Instance.ShowFireBall(TObject.CampType.Player);
                                break;
                            // Stop time starts the PlayerBlizzard sub-state, passing the ItemTable
                            // value for this item.
                            case ItemObject.ItemType.StopTime:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_stoptime.ToString(), false);
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerBlizzard, ItemTable.itemDataList[item.itemId].value);
                                break;
                            case ItemObject.ItemType.Nuclear:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_nuclear_1.ToString(), false);
                                
                                ObjectManager.Instance.ShowNuclear();
                                break;
                            // The aura items only change the sub-state and play no sound here.
                            case ItemObject.ItemType.AttackAura:
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerAttackAura, ItemTable.itemDataList[item.itemId].value);
                                break;
                            case ItemObject.ItemType.DefenseAura:
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerDefenceAura, ItemTable.itemDataList[item.itemId].value);
                                break;
                            case ItemObject.ItemType.WindStorm:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_windstorm.ToString(), false);
                                ObjectManager.Instance.ShowWindStorm(TObject.CampType.Enemy);
                                break;
                        }
                        // 스테이지 결과값에 등록
                        if(!StageManager.Instance.useItemId.Contains(item.itemId))
                            StageManager.Instance.useItemId.Add(item.itemId);
                    }
                    break;
                case UIMessageID.OnClickSummon:
                    ObjectManager.Instance.SummonUnit(ObjectManager.Instance.playerBaseCamp);
                    break;
                case UIMessageID.OnClickFriendSummon:
                    SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.friend_summon.ToString(), false);
                    ObjectManager.Instance.AppearFriend(ObjectManager.Instance.playerBaseCamp);
                    break;
                // Reward slots are built from the stage's reward list before the result is sent,
                // keyed by slotId. Ids below 5001 become unit slots. Ids from 5001 to 8000 become
                // hero slots, but only if the user lacks that hero. Ids from 8001 up become rune
                // slots. For example, rewards [1203, 6002, 8010] give three slots, minus the hero
                // slot if hero 6002 is already owned.
                case UIMessageID.SendResult:
                    Dictionary<int, SlotInfo> slots = new Dictionary<int, SlotInfo>();
                    foreach(SGuard.CSecureVar<int> reward in Stage.selectStageData.se_rewardUnit)
                    {
                        int rewardID = reward.Get();
                        if(rewardID < 5001) {
                            SlotInfo newSlot = new SlotInfo(SlotInfo.SlotType.unit, rewardID);
                            // Dictionary.Add throws ArgumentException if two SlotInfo objects
                            // share a slotId.
                            slots.Add(newSlot.slotId, newSlot);
                        }
                        else if(rewardID < 8001 && User.myInfo.GetHero(HeroTable.GetData(rewardID)) == null) {
                            SlotInfo newSlot = new SlotInfo(SlotInfo.SlotType.hero, rewardID);
                            slots.Add(newSlot.slotId, newSlot);
                        }
                        else if(rewardID >= 8001) {
                            SlotInfo newSlot = new SlotInfo(SlotInfo.SlotType.rune, rewardID);
                            slots.Add(newSlot.slotId, newSlot);
                        }
                    }
                    // The result sends win or loss, the capture count, the used item ids, whether
                    // a live NPC unit exists, and the base camp's active time.
                    User.GameEnd(
                        StageManager.Instance.isWin,
                        StageManager.Instance.captureCount,
                        StageManager.Instance.useItemId.ToArray(),
                        ObjectManager.Instance.isNpcLive && ObjectManager.Instance.npcUnit != null,
                        (long)(ObjectManager.Instance.playerBaseCamp.activeTimer * 1000), //!주의 초단위 환산이 아닌, 밀리초 단위임!
                        (httpStatus, result) => {
                            if(httpStatus == HttpManager.HttpStatus.Ok)
                            {
                                bool success = result.GetBoolean("success");
                                int status = result.GetInt("status");
                                if(success) {
                                    // Both ids stay -1 on a loss or when there is nothing to
                                    // report, and ResultScreen receives that as the no-value case.
                                    int gainUnitId = -1;
                                    int drewResultId = -1;
                                    if(StageManager.Instance.isWin)
                                    {
                                        if(ObjectManager.Instance.isNpcLive && ObjectManager.Instance.npcUnit != null)
                                            gainUnitId = ObjectManager.Instance.npcUnit.unitItem.unitID;
                                        // Each reward list is applied only if its key is present:
                                        // units, heroes, then runes are added to User.myInfo
                                        // before the result screen opens.
                                        if(result.Get("takeUnit") != null)
                                        {  
                                            List<JSONObject> rewardUnitJSON = result.GetJSONList("takeUnit");
                                            foreach(JSONObject item in rewardUnitJSON)
                                            {
                                                User.myInfo.TakeUnit(item);
                                            }
                                        }
                                        if(result.Get("takeHero") != null)
                                        {  
                                            List<JSONObject> rewardHeroJSON = result.GetJSONList("takeHero");
                                            foreach(JSONObject item in rewardHeroJSON)
                                            {
                                                User.myInfo.TakeHero(item);
                                            }
                                        }
                                        if(result.Get("takeRune") != null)
                                        {
                                            List<JSONObject> rewardRuneJSON = result.GetJSONList("takeRune");
                                            foreach(JSONObject item in rewardRuneJSON)
                                            {
                                                User.myInfo.TakeRune(item);
                                            }
                                        }
                                        // When the response has a "drew" object, a successful draw
                                        // sets drewResultId to the numeric value of the parsed
                                        // SlotInfo.SlotType plus the draw id. The gold, triple
                                        // gold and stone slots below are added whenever "drew" is
                                        // present, whether or not its success flag is set.
                                        if(result.Get("drew") != null)
                                        {
                                            JSONObject drewJson = result.GetJSONObject("drew");
                                            //복권 보상처리
                                            if(drewJson.GetBoolean("success"))
                                            {
                                                int drewId = drewJson.GetInt("id");
                                                SlotInfo.SlotType drewType = Util.Parse<SlotInfo.SlotType>(drewJson.GetString("type"));
                                                drewResultId = (int)drewType + drewId;
                                            }
                                                // With rewardMoney 100, the added slots are gold
                                                // 100, gold 300 and stone 3.
                                                SlotInfo newSlot = new SlotInfo(SlotInfo.SlotType.gold, Stage.selectStageData.rewardMoney);
                                                slots.Add(newSlot.slotId, newSlot);
                                                newSlot = new SlotInfo(SlotInfo.SlotType.gold, Stage.selectStageData.rewardMoney*3);
                                                slots.Add(newSlot.slotId, newSlot);
                                                newSlot = new SlotInfo(SlotInfo.SlotType.stone, 3);
                                                slots.Add(newSlot.slotId, newSlot);
                                        }
                                    }
                                    SceneManager.ScreenChange(
                                        () => {
                                            // 백그라운드 로직
                                            SoundManager.instance.StopBgm();
                                            if((ResultScreen.instance != null))
                                            {
                                                ResultScreen.instance.ShowUI();
                                            }
                                        },
                                        () => {
                                            // UI 갱신 로직
                                            if((ResultScreen.instance != null))
                                            {
                                                // The dictionary's values are copied into a list for
                                                // CalcResult, together with the draw result id and
                                                // the captured NPC unit id.
                                                ResultScreen.instance.CalcResult(slots != null ? new List<SlotInfo>(slots.Values) : null, drewResultId, gainUnitId);
                                            }
                                        }
                                    );
                                } else {
                                    // Unlike the lobby handlers, the error here is read as a list
                                    // of plain strings, and the first string is used.
                                    string errorString = string.Empty;
                                    if(result.GetJSONObject("error") != null)
                                        errorString = result.GetJSONObject("error").GetString("message");
                                    else if(result.GetStringList("error") != null)
                                    {
                                        List<string> errorList = result.GetStringList("error");
                                        if(errorList.Count > 0)
                                            errorString = errorList[0];
                                    }
                                    // A failed report offers a retry that sends SendResult again,
                                    // which rebuilds the reward slots and calls GameEnd anew, or a
                                    // return to the lobby main screen.
                                    ConnectErrorPopup.ShowRetryPopup(string.Format("{0}\n{1}", errorString, LangPack.Get("ResultRetryPopup")),
                                                                     () => {
                                                                         SendUIMessage(UIMessageID.SendResult);
                                                                     },
                                                                     () => {
                                                                         SceneManager.LoadLobbySceneToMainScreen();
                                                                     }
                                    );
                                }
                            }
                            else
                            {
                                // A transport failure offers the same retry or lobby choice,
                                // without a server message.
                                ConnectErrorPopup.ShowRetryPopup(LangPack.Get("ResultRetryPopup"),
                                                                 () => {
                                                                     SendUIMessage(UIMessageID.SendResult);
                                                                 },
                                                                 () => {
                                                                     SceneManager.LoadLobbySceneToMainScreen();
                                                                 }
                                );
                            }
                        }
                    );
                    break;
                // Reports the PVP outcome against the enemy stored by StartPVP. On success the PVP
                // result screen is shown and animated, if it exists.
                case UIMessageID.SendPVPResult:
                    User.PVPEnd(
                        StageManager.Instance.result,
                        PVP.selectEnemy.id,
                        StageManager.Instance.captureCount,
                        (httpStatus, result) => {
                            if(httpStatus == HttpManager.HttpStatus.Ok)
                            {
                                bool success = result.GetBoolean("success");
                                int status = result.GetInt("status");
                                if(success) {
                                    SceneManager.ScreenChange(
                                        () => {
                                            // 백그라운드 로직
                                            SoundManager.instance.StopBgm();
                                            
                                            if (UI_Singleton<PVPResultScreen>.HasInstance) {
                                                UI_Singleton<PVPResultScreen>.Instance.ShowUI();
                                            }
                                        },
                                        () => {
                                            // UI 갱신 로직
                                            if(UI_Singleton<PVPResultScreen>.HasInstance) {
                                                UI_Singleton<PVPResultScreen>.Instance.RefreshAnimate();
                                            }
                                        }
                                    );
                                } else {
                                    // Error text is taken from an "error" object's message or the
                                    // first string of an "error" string list.
                                    string errorString = string.Empty;
                                    if(result.GetJSONObject("error") != null)
                                        errorString = result.GetJSONObject("error").GetString("message");
                                    else if(result.GetStringList("error") != null)
                                    {
                                        List<string> errorList = result.GetStringList("error");
                                        if(errorList.Count > 0)
                                            errorString = errorList[0];
                                    }
                                    // Retrying sends SendPVPResult again with the same
                                    // StageManager result and the same selected enemy.
                                    ConnectErrorPopup.ShowRetryPopup(string.Format("{0}\n{1}", errorString, LangPack.Get("ResultRetryPopup")),
                                                                     () => {
                                                                         SendUIMessage(UIMessageID.SendPVPResult);
                                                                     },
                                                                     () => {
                                                                         SceneManager.LoadLobbySceneToMainScreen();
                                                                     }
                                    );
                                }
                            }
                            else
                            {
                                ConnectErrorPopup.ShowRetryPopup(LangPack.Get("ResultRetryPopup"),
                                                                    () => {
                                                                        SendUIMessage(UIMessageID.SendPVPResult);
                                                                    },
                                                                    () => {
                                                                        SceneManager.LoadLobbySceneToMainScreen();
                                                                    }
                                );
                            }
                        }
                    );
                    break;
                // Returns to the lobby main screen. Once it is loaded, the top menu is refreshed
                // if the lobby UI exists.
                case UIMessageID.OnClickGoMain:
                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                    SceneManager.LoadLobbySceneToMainScreen(
                        null,
                        () => {
                            if( LobbyUIManager.Instance != null )
                                LobbyUIManager.Instance.topMenuUI.Refresh();
                        }
                    );
                    break;
                // The next world-map stage is selected in the first callback during the lobby
                // load, so the game-ready screen opens on it.
                case UIMessageID.OnClickGoNextStage:
                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        SceneManager.LoadLobbySceneToGameReady(
                            () => Stage.SelectStage(User.myInfo.stage.currentWorldMapStageData),
                            () => {
                                if( LobbyUIManager.Instance != null )
                                    LobbyUIManager.Instance.topMenuUI.Refresh();
                            }
                        );
                    break;
                // Passes no stage setup, so the game-ready screen keeps the stage that was already
                // selected, which is the one just played.
                case UIMessageID.OnClickRetryStage:
                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                        SceneManager.LoadLobbySceneToGameReady(
                            null,
                            () => {
                                if( LobbyUIManager.Instance != null )
                                    LobbyUIManager.Instance.Refresh();
                            }
                        );
                    break;
                case UIMessageID.OnClickGoWorldMap:
                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                    SceneManager.LoadLobbySceneToWorldMap();
                    break;
                // Allowed while paused. The user's id, wealth, unit slots, PVP info, items and
                // friends with their stage data are requested, and the lobby loads whatever the
                // request's outcome.
                case UIMessageID.OnClickExit:
                    User.RequestEntity(
                        "user",
                        -1,
                        new object[]
                        {
                            "id",
                            "wealth",
                            "unitSlot",
                            "pvpInfo",
                            "hasItems",
                            Util.CreateEntityReq("friends", -1, new object[]{ "*", "userStage" })
                        },
                        null,
                        (result_httpStatus, result_json)=> {
                            SceneManager.LoadLobbySceneToMainScreen();
                        }
                    );
                    break;
            }
        }
    }
    
    private static void CheckAchievement()
    {
    }

    private static void OnPlayerConnected()
    {
    }
}
