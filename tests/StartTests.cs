using UnityEngine;
using Xunit;

// A1, B2, B10: the start, the player from the server, local settings.
public class StartTests : ServerTest
{
	[Fact]
	public void StartSignsInAsGuestLoadsThePlayerAndShowsTheLobby()
	{
		User.myInfo = null;
		Scenes.Register(server.Url);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Program.FirstScene);
		Assert.True(Engine.RunUntil(() => Engine.activeScene == SceneManager.SceneType.Lobby.ToString()));
		Assert.Equal("Commander", User.myInfo.fullname);
		Assert.True(PlayerPrefsManager.IsAlreadyLogin());
		Assert.Equal(User.UserType.guest, PlayerPrefsManager.GetUserType());
		Assert.NotNull(Object.FindObjectOfType<Manager4Game>()); // kept across the scene change
		Assert.True(ItemTable.itemDataList.Count > 0); // GameConfig loaded at start
	}

	[Fact]
	public void PlayerLoadsFromTheServerIntoMyInfo()
	{
		SignIn();
		User.UserInfo me = User.myInfo;
		Assert.Equal(3500, me.wealth.gold); // free and paid
		Assert.Equal(50, me.wealth.stone);
		Assert.Equal(5, me.hasUnits.Count);
		Assert.True(me.hasItems.ContainsKey(6)); // keyed by item id
		Assert.Equal(2, me.hasRunes.Count);
		Assert.Single(me.hasHeros);
		Assert.Equal(5, me.missions.Count);
		Assert.Equal(6, me.messages.Count);
		Assert.Equal(4, me.events.Count);
		Assert.Equal(2, me.achievements.Count);
		Assert.Equal(3, me.friends.Count);
		Assert.Equal(12, me.userRecord.Count("playCount", Record.RecordType.total));
		Assert.Same(me.friends[0], OtherUserManager.UpdateUserData(JSONObject.Parse("{\"id\": " + me.friends[0].id + "}")));
	}

	[Fact]
	public void RefusedRequestCarriesItsErrorAndShowsIt()
	{
		SignIn();
		bool called = false;
		OtherUserManager.GetSearchUser("", () => called = true);
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<InfoPopup>() != null || called));
		InfoPopup popup = Object.FindObjectOfType<InfoPopup>();
		Assert.NotNull(popup);
		Assert.False(string.IsNullOrEmpty(popup.descLabel.text));
	}

	[Fact]
	public void PrefsRoundTripAndResetKeepsOnlyTheUnzipFlag()
	{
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

		PlayerPrefsManager.RemovePlayerPrefs();
		Assert.True(PlayerPrefsManager.IsLangDefault());
		Assert.True(PlayerPrefsManager.IsOnMusic());
		Assert.Equal(-1, PlayerPrefsManager.GetEquipItemId(2));
		Assert.False(PlayerPrefsManager.IsAlreadyLogin());
		Assert.True(PlayerPrefsManager.IsUnzipUnitAsset);
	}
}
