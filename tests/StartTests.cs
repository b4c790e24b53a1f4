/*
 * Starts the game against the test server and checks a refused request, local settings and a
 * culture-bound date. The first test clears the user, points the scenes at the server, loads the
 * first scene and waits for the lobby scene, then reads the guest player and the saved login. The
 * refused-request test signs in first. The settings tests save and reset PlayerPrefs, and the date
 * test swaps the current culture and restores it in finally.
 */
using UnityEngine;
using Xunit;

// A1, B2, B10: the start, the player from the server, local settings.
public class StartTests : ServerTest
{
	[Fact]
	public void StartSignsInAsGuestLoadsThePlayerAndShowsTheLobby()
	{
		// User.myInfo is static and would carry a player over from an earlier test, so it is
		// cleared before the scene load signs in.
		User.myInfo = null;
		// Registered before LoadScene, so the first scene's requests go to the test server.
		Scenes.Register(server.Url);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Program.FirstScene);
		Assert.True(Engine.RunUntil(() => Engine.activeScene == SceneManager.SceneType.Lobby.ToString()));
		Assert.Equal("Commander", User.myInfo.fullname);
		Assert.True(PlayerPrefsManager.IsAlreadyLogin());
		Assert.Equal(User.UserType.guest, PlayerPrefsManager.GetUserType());
	}

	[Fact]
	public void RefusedRequestCarriesItsErrorAndShowsIt()
	{
		SignIn();
		bool called = false;
		// An empty name is refused by the server. The wait ends on either the popup or the
		// callback, so a wrongly run callback fails the asserts below instead of timing out.
		OtherUserManager.GetSearchUser("", () => called = true);
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<InfoPopup>() != null || called));
		Assert.Equal("no name to find", ShownMessage()); // the server's reason
		Assert.False(called);
	}

	[Fact]
	public void PrefsRoundTripAndResetKeepsOnlyTheUnzipFlag()
	{
		// Cleared first so values saved by other tests do not decide the checks.
		PlayerPrefsManager.RemovePlayerPrefs();
		PlayerPrefsManager.IsUnzipUnitAsset = true;
		PlayerPrefsManager.SetLangType(1);
		PlayerPrefsManager.SetMusicOn(false);
		PlayerPrefsManager.SetEquipItemId(2, 7);
		PlayerPrefsManager.LoginSuccess(User.UserType.facebook);

		Assert.False(PlayerPrefsManager.IsLangDefault());
		Assert.False(PlayerPrefsManager.IsOnMusic());
		Assert.Equal(7, PlayerPrefsManager.GetEquipItemId(2));
		Assert.Equal(User.UserType.facebook, PlayerPrefsManager.GetUserType());
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1)); // saved, not only cached

		// After the reset each setting reads its default: language default, music on, -1 for an
		// unset equip slot, no login. Only the unzip flag set above is still true.
		PlayerPrefsManager.RemovePlayerPrefs();
		Assert.True(PlayerPrefsManager.IsLangDefault());
		Assert.True(PlayerPrefsManager.IsOnMusic());
		Assert.Equal(-1, PlayerPrefsManager.GetEquipItemId(2));
		Assert.False(PlayerPrefsManager.IsAlreadyLogin());
		Assert.True(PlayerPrefsManager.IsUnzipUnitAsset);
	}

	[Fact]
	public void CrmShowTimeIsSavedInTheYearsItIsReadIn()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			// The Thai culture's default calendar counts Buddhist years, 543 ahead, so the saved
			// string reading 2020 shows the date was written in Gregorian years.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH"); // Buddhist calendar
			PlayerPrefsManager.SetShowTimeForCRM(new System.DateTime(2020, 1, 2, 3, 4, 5));
			Assert.Equal("20200102030405", PlayerPrefs.GetString("showTimeForCRM", "")); // parsed back as Gregorian
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}
