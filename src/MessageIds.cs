/// <summary>
/// Message identifiers for animation, stage and UI events. EMessageID and EventMessageID have the
/// same three names and values, so a cast between them keeps the meaning.
/// </summary>
public enum EMessageID
{
    AnimationEnd = 0,
    AnimationEvent = 1,
    OnDamage = 2,
}

public enum EventMessageID
{
    AnimationEnd = 0,
    AnimationEvent = 1,
    OnDamage = 2,
}

public enum StageMessageID
{
    /// <summary>
    /// Stage messages cover only unit creation and unit death.
    /// </summary>
    CreateUnit = 0,
    DieUnit = 1,
}

public enum UIMessageID
{
    /// <summary>
    /// Values 0 to 56 form the menu block, mostly showing a screen or popup, changing a setting or
    /// buying and equipping.
    /// </summary>
    ShowTaticUI = 0,
    ShowMyTeamUI = 1,
    ShowFriendUI = 2,
    ShowCollectUI = 3,
    ShowOptionUI = 4,
    ShowAchievementUI = 5,
    ShowStageMapUI = 6,
    ShowLobbyPopup = 7,
    ShowProductPopup = 8,
    ShowRecruitUI = 9,
    HideLobbyPopup = 10,
    StartSpaceShip = 11,
    ShowLevelUPUI = 12,
    GoBackPrevUI = 13,
    MyRoomChangeMainSlot = 14,
    MyRoomChangeSubSlot = 15,
    ChangeEquipSlot = 16,
    StartLevelUP = 17,
    SellUnitItem = 18,
    SelectItem = 19,
    EquipItem = 20,
    ShowMainUI = 21,
    SelectFriendItem = 22,
    ShowGameReadyUI = 23,
    ClearItem = 24,
    StartGame = 25,
    StageSelect = 26,
    BuyChip = 27,
    UpgradeTactics = 28,
    ChangeLang = 29,
    ChangeMusicStatus = 30,
    ChangeSFXStatus = 31,
    ChangePushStatus = 32,
    ShowCollectGroupUI = 33,
    ShowFriendInviteUI = 34,
    StartFusion = 35,
    ShowEFCRanking = 36,
    ShowMissionPopup = 37,
    ShowFriendPointHelpPopup = 38,
    ShowGameReadyUI_EFC = 39,
    BuySlot = 40,
    SendFriendShip = 41,
    SendInviteMessage = 42,
    ShowFriendInfoPopup = 43,
    ShowEFC = 44,
    ShowEFCHelpPopup = 45,
    ShowEFCRewardPopup = 46,
    MyTeamAddSellUnit = 47,
    MyTeamRemoveSellUnit = 48,
    ShowStarRewardPopup = 49,
    StartPVP = 50,
    ShowPVP = 51,
    ShowModeSelectPopup = 52,
    ShowFriendPVPInfoPopup = 53,
    ShowHeroUI = 54,
    BuyRuneChip = 55,
    ShowPackageShop = 56,
    /// <summary>
    /// A second block starts at 2000 and holds in-game button actions and result sends, kept apart
    /// from the menu block by number range.
    /// </summary>
    IngmaUIMessage = 2000,
    OnClickLevelUp = 2001,
    OnClickPause = 2002,
    OnClickAttack = 2003,
    OnClickCreateButton = 2004,
    OnClickItemUse = 2005,
    OnClickSummon = 2006,
    OnClickFriendSummon = 2007,
    SendResult = 2008,
    OnClickGoMain = 2009,
    OnClickGoNextStage = 2010,
    OnClickGoWorldMap = 2011,
    OnClickScout = 2012,
    OnClickExit = 2013,
    OnClickRetryStage = 2014,
    SendPVPResult = 2015,
    OnClickSkillButton = 2016,
    OnClickLevelUpNoSound = 2017,
    /// <summary>
    /// OutOfIndex is the highest value, 2018, one past the last in-game action.
    /// </summary>
    OutOfIndex = 2018,
}
