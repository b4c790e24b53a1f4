/*
 * Checks lobby navigation and settings by sending UI messages to a freshly opened lobby, then
 * reading the active screens, current state, popups and stored preferences. Lobby signs in, clears
 * leftover popups and steps one frame so the lobby has finished opening. The tests cover the
 * screen back stack, the path from the space ship and world map to the ready screen, refusals for
 * missing stars, units or a locked stage, one-shot popup callbacks, and the sound and language
 * toggles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// E1 lobby screens and world map, E2 stage pick and start, E5 popups, E6 settings.
public class LobbyScreenTests : ServerTest
{
	static LobbyUIManager Lobby()
	{
		SignIn();
		EarthKeeperPopupUI.popupStack.Clear(); // windows of earlier tests
		LobbyUIManager lobby = OpenLobby();
		Engine.Step(Engine.frameTime);
		return lobby;
	}

	static void Send(UIMessageID id, params object[] param)
	{
		UIMessageManager.SendUIMessage(id, param);
	}

	[Fact]
	public void EachMessageShowsOnlyItsScreenAndBackGoesToTheOneBefore()
	{
		LobbyUIManager lobby = Lobby();
		Assert.True(lobby.mainUI.gameObject.activeSelf);
		Send(UIMessageID.ShowMyTeamUI);
		Send(UIMessageID.ShowTaticUI);
		Assert.True(lobby.taticUI.gameObject.activeSelf);
		// Showing tactics hides both earlier screens, yet back returns through my team to main, in
		// order.
		Assert.False(lobby.myTeamUI.gameObject.activeSelf || lobby.mainUI.gameObject.activeSelf);
		Send(UIMessageID.GoBackPrevUI);
		Assert.Equal(LobbyUIManager.LobbyState.MyTeam, lobby.currentState);
		Assert.True(lobby.myTeamUI.gameObject.activeSelf && !lobby.taticUI.gameObject.activeSelf);
		Send(UIMessageID.GoBackPrevUI);
		Assert.True(lobby.mainUI.gameObject.activeSelf && !lobby.myTeamUI.gameObject.activeSelf);
	}

	[Fact]
	public void TheSpaceShipWantsAnEquippedUnit()
	{
		LobbyUIManager lobby = Lobby();
		// Clearing the six unit slots leaves no equipped unit, so the space ship is refused and
		// the lobby stays on main.
		System.Array.Clear(User.myInfo.equipSlot.unitSlots, 0, 6);
		Send(UIMessageID.StartSpaceShip);
		Assert.Equal(LangPack.Get("EquippedOneUnit"), ShownMessage());
		Assert.Equal(LobbyUIManager.LobbyState.Main, lobby.currentState);
	}

	[Fact]
	public void StagePickedOnTheMapIsTheReadyScreensStage()
	{
		LobbyUIManager lobby = Lobby();
		Send(UIMessageID.StartSpaceShip);
		Assert.True(lobby.worldMap.gameObject.activeSelf);
		Send(UIMessageID.StageSelect, 5);
		Assert.Equal(5, User.myInfo.stage.currentStageId);
		// The precision of 3 compares to three decimal places, so the map camera must sit at 6 on
		// x.
		Assert.Equal(6f, lobby.worldMap.mapCamera.position.x, 3); // on the fifth marker
		Assert.True(lobby.worldMap.mapIcon.gameObject.activeSelf); // past stage 30
		// Stage 2's marker lights the two stars the player won there.
		StageScore score = Object.FindObjectsOfType<StageObject>().First(o => o.stageId == 2).GetComponentInChildren<StageScore>();
		Assert.Equal(2, score.stars.Count(star => star.gameObject.activeSelf));

		Send(UIMessageID.ShowGameReadyUI);
		Assert.True(lobby.gameReadyUI.gameObject.activeSelf && !lobby.worldMap.gameObject.activeSelf);
		Assert.Equal(5, Stage.selectStageData.stageID);
		Send(UIMessageID.SelectItem, User.myInfo.hasItems[1]);
		Assert.Equal(ItemTable.itemDataList[1].name, lobby.gameReadyUI.itemNameLabel.text);
	}

	[Fact]
	public void StartGameWithoutAStarOffersTheShopAndALockedStageIsRefused()
	{
		LobbyUIManager lobby = Lobby();
		// With zero stars, StartGame asks whether to open the shop, and OK on that question opens
		// the shop popup.
		User.myInfo.wealth.Update(JSONObject.Parse("{\"star\": 0}"));
		Send(UIMessageID.StartGame);
		EarthKeeperPopupUI offer = EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.YesNoPopup);
		Assert.Equal(LangPack.Get("Shortagestar"), offer.descCenterLabel.text);
		offer.OnClickOK();
		Assert.NotNull(EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.ShopPopup));

		User.myInfo.wealth.Update(JSONObject.Parse("{\"star\": 5}"));
		Send(UIMessageID.StageSelect, 14); // 12 cleared
		Send(UIMessageID.ShowGameReadyUI);
		Send(UIMessageID.StartGame);
		Assert.Equal(LangPack.Get("LockStage"), ShownMessage());
		// The refusal keeps the lobby on the ready screen.
		Assert.Equal(LobbyUIManager.LobbyState.Ready, lobby.currentState);
	}

	[Fact]
	public void PopupButtonsRunTheirCallbackOnce()
	{
		LobbyUIManager lobby = Lobby();
		int ok = 0, cancel = 0;
		EarthKeeperPopupUI.ShowAttendancePopup(3, () => ok++, () => cancel++, lobby.uiCamera.transform);
		EarthKeeperPopupUI popup = EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.AttendancePopup);
		popup.OnClickOK();
		// A second OK while the popup leaves must not run the callback again, and after one second
		// the popup is gone from the stack.
		popup.OnClickOK(); // while it slides out
		Engine.Run(1f);
		Assert.Equal(1, ok);
		Assert.Empty(EarthKeeperPopupUI.popupStack);

		EarthKeeperPopupUI.ShowYesNoPopup("?", () => ok++, () => cancel++, lobby.uiCamera.transform);
		// Hiding twice counts as one cancel, and the OK count from the first popup stays at one.
		Send(UIMessageID.HideLobbyPopup);
		Send(UIMessageID.HideLobbyPopup);
		Assert.Equal(1, cancel);
		Assert.Equal(1, ok);
	}

	[Fact]
	public void SettingsToggleAreSavedAndSetTheVolume()
	{
		Lobby();
		bool music = PlayerPrefsManager.IsOnMusic();
		Send(UIMessageID.ChangeMusicStatus);
		// Each toggle flips the stored 0 or 1 flag and sets the matching channel volume: music at
		// index 0, sound effects at index 1.
		Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(music ? 0f : 1f, SoundManager.instance.volume[0]);
		Send(UIMessageID.ChangeMusicStatus);
		Assert.Equal(music ? 1f : 0f, SoundManager.instance.volume[0]);
		bool sfx = PlayerPrefsManager.IsOnSFX();
		Send(UIMessageID.ChangeSFXStatus);
		Assert.Equal(sfx ? 0 : 1, PlayerPrefs.GetInt("SFXOn"));
		Assert.Equal(sfx ? 0f : 1f, SoundManager.instance.volume[1]);

		PlayerPrefsManager.SetLangType((int)LangPack.LangType.ENG);
		Send(UIMessageID.ChangeLang);
		// The English text and the stored value are read before switching back to Korean, so the
		// language is restored before any assertion can fail.
		string text = LangPack.Get("LockStage");
		int kept = PlayerPrefs.GetInt("LangType"); // for the next start
		PlayerPrefsManager.SetLangType((int)LangPack.LangType.KOR);
		Send(UIMessageID.ChangeLang);
		Assert.Equal("This stage is not open yet.", text);
		Assert.Equal((int)LangPack.LangType.ENG, kept);
	}
}
