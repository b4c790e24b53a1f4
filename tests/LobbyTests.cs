/*
 * Tests lobby popups and buttons against the test server. The birthday popup refuses a bad date
 * locally, refuses an impossible one through the server, and then accepts a valid date. The web
 * view popup's page view appears only after the popup slides in and hides on cancel. An
 * interstitial ad is shown after loading, and the speed button cycles through the speeds the
 * cleared stage allows.
 */
using UnityEngine;
using Xunit;

// F3 birthday and web page popups, D3 speed and auto-retry buttons.
public class LobbyTests : ServerTest
{
	[Fact]
	public void BirthdayPopupKeepsOnlyADate()
	{
		SignIn();
		OpenLobby();
		bool? kept = null;
		BirthdayPopup.ShowPopup(ok => kept = ok);
		BirthdayPopup popup = BirthdayPopup.Instance;
		popup.inputText.label.text = "19901301"; // no 13th month: refused by the popup
		popup.OnClickOK();
		Assert.Equal(LangPack.Get("InvalidBirthday"), ShownMessage());
		// Closing the error and stepping a frame clears the shown message, so the wait below sees
		// only the server's reply.
		Object.FindObjectOfType<InfoPopup>().OnClickOK();
		Engine.Step(Engine.frameTime);
		popup.inputText.label.text = "19900229"; // within the popup's ranges, but 1990 has no leap day: refused by the server
		popup.OnClickOK();
		Assert.True(Engine.RunUntil(() => ShownMessage() != null));
		Assert.Contains("not a date", ShownMessage());

		popup.inputText.label.text = "19901231";
		popup.OnClickOK();
		Assert.True(Engine.RunUntil(() => kept != null));
		Assert.True(kept.Value);
		Assert.Null(BirthdayPopup.Instance);
	}

	[Fact]
	public void WebViewPopupLoadsThePageOnceItHasSlidIn()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		EarthKeeperPopupUI.ShowWebViewPopup(lobby.uiCamera.transform, "title_notice", "https://example.com/notice");
		WebViewPopup popup = (WebViewPopup)EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.WebViewPopup);
		Assert.True(Engine.RunUntil(() => popup.webViewTop.GetComponent<WebViewObject>() != null));
		WebViewObject view = popup.webViewTop.GetComponent<WebViewObject>();
		Assert.Equal("https://example.com/notice", view.url);
		Assert.True(view.visibility);
		popup.OnClickCancel();
		Assert.False(view.visibility);
		// Cancel hides the view at once, while the popup object is destroyed frames later; !popup
		// detects that through Unity's destroyed-object check.
		Assert.True(Engine.RunUntil(() => !popup));
	}

	[Fact]
	public void WebViewPopupClosedWhileSlidingInCloses()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		EarthKeeperPopupUI.ShowWebViewPopup(lobby.uiCamera.transform, "title_notice", "https://example.com/notice");
		WebViewPopup popup = (WebViewPopup)EarthKeeperPopupUI.GetPopupUI(EarthKeeperPopupUI.PopupType.WebViewPopup);
		popup.OnClickCancel(); // before the page's view is built
		Assert.True(Engine.RunUntil(() => !popup));
		// The closed popup must also have left the popup stack.
		Assert.DoesNotContain(popup, EarthKeeperPopupUI.popupStack);
	}

	[Fact]
	public void LoadedInterstitialIsShownAndCallsBack()
	{
		bool closed = false;
		Manager4Game.Instance.LoadInterstitial();
		Manager4Game.Instance.ShowInterstitial(() => closed = true);
		Assert.True(closed);
	}

	[Fact]
	public void SpeedButtonCyclesThroughTheSpeedsTheClearedStageOpens()
	{
		SignIn(); // stage 12 cleared: up to speed 5
		// Speed is reset to 1 so that the cycle starts from play_x10, whatever an earlier test
		// left.
		PlayerPrefsManager.GameSpeed = 1;
		GameObject go = new GameObject("speed");
		go.SetActive(false);
		SpeedSettingButton button = go.AddComponent<SpeedSettingButton>();
		button.valueSprite = Make<UISprite>();
		go.SetActive(true);
		string shown = button.valueSprite.spriteName;
		for (int i = 0; i < 4; i++)
		{
			button.OnClickButton();
			shown += " " + button.valueSprite.spriteName;
		}
		// Four clicks pass through every speed open after stage 12 and then wrap to the first one.
		Assert.Equal("play_x10 play_x20 play_x30 play_x50 play_x10", shown);
	}
}
