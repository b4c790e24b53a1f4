/*
 * Runs sign-in through the start scene: a Facebook account remembered from last time signs in,
 * logs out into a new guest and then signs in again as the same player, while a remembered
 * Facebook login with no account shows the cancel message. Other tests sign in as a guest and
 * check friends on the world map and the friend screen, a friend's profile loading its PVP deck,
 * and friendship points given once a day. The tests that change FB or PlayerPrefsManager restore
 * them in finally, so the next test starts signed out.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// F2: Facebook sign-in (the stand-in's local account), logout back to the start and the same account
// signing in again; friends on their screen and the world map, a friend's profile, friendship points.
public class SignInTests : ServerTest
{
	/// <summary>
	/// Clears myInfo before loading the first scene, so the waits below only see the player this
	/// start signs in.
	/// </summary>
	static void Start()
	{
		User.myInfo = null;
		Scenes.Register(server.Url);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Program.FirstScene);
	}

	[Fact]
	public void FacebookAccountSignsInAndLogoutStartsAgainAsGuest()
	{
		FB.localAccount = "fb-2001";
		PlayerPrefsManager.LoginSuccess(User.UserType.facebook); // signed in with Facebook last time
		try
		{
			Start();
			Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance != null));
			Assert.Equal("fb-2001", Manager4Game.Instance.id);
			User.UserInfo fbPlayer = User.myInfo;

			LobbyUIManager lobby = LobbyUIManager.Instance;
			// Set just before logout so the check after it shows that logout resets EFC.isCalc.
			EFC.isCalc = true; // the server settling the EFC season for this player
			Manager4Game.Instance.Logout();
			Assert.False(FB.IsLoggedIn);
			// Logout brings up a new lobby, so the wait is for an instance that is not null and
			// differs from the old one.
			Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance != lobby && LobbyUIManager.Instance != null));
			Assert.NotEqual(fbPlayer.id, User.myInfo.id);
			Assert.False(Manager4Game.Instance.isMember);
			Assert.Equal(User.UserType.guest, PlayerPrefsManager.GetUserType());
			Assert.False(EFC.isCalc); // not carried over to the next player

			PlayerPrefsManager.LoginSuccess(User.UserType.facebook); // the next start with the same account
			SceneManager.LoadLobbySceneToTitle();
			// SceneManager.isProcess must be false as well, so the scene change has finished and
			// not only the user data has loaded.
			Assert.True(Engine.RunUntil(() => User.myInfo != null && User.myInfo.id == fbPlayer.id && !SceneManager.isProcess));
		}
		finally
		{
			FB.LogOut();
			FB.localAccount = null;
			PlayerPrefsManager.ResetAlreadyLogin();
		}
	}

	[Fact]
	public void CancelledFacebookLoginStaysAtTheStart()
	{
		PlayerPrefsManager.LoginSuccess(User.UserType.facebook); // no local account: the login is cancelled
		try
		{
			Start();
			Assert.True(Engine.RunUntil(() => ShownMessage() != null));
			Assert.Equal("Login cancelled by Player", ShownMessage());
			Assert.Null(User.myInfo);
		}
		finally
		{
			PlayerPrefsManager.ResetAlreadyLogin();
		}
	}

	[Fact]
	public void FriendsStandOnTheMapAtTheirStageAndShowTheirProfile()
	{
		SignIn();
		OpenLobby();
		UIMessageManager.SendUIMessage(UIMessageID.ShowStageMapUI, new object[0]);
		WorldMapFriendsTable[] tables = Object.FindObjectsOfType<WorldMapFriendsTable>();
		// Sorting the stage ids makes the check independent of the order FindObjectsOfType
		// returns.
		Assert.Equal(new[] { 10, 18, 30 }, tables.Select(t => t.currentStageId).OrderBy(id => id));
		Assert.Equal("Aria", tables.First(t => t.currentStageId == 18).fbPhotos[0].nameLabel.text);
		// Touching the table at stage 18 opens the friend list popup for the friends standing
		// there.
		tables.First(t => t.currentStageId == 18).TouchEnd();
		Assert.Equal("Aria Lv.9", Object.FindObjectOfType<FriendListPopup>().descCenterLabel.text);

		User.FriendInfo chen = User.myInfo.friends.First(f => f.id == 9003);
		// Chen's deck is not loaded yet; opening his profile is what fills pvpSlot.
		Assert.Null(chen.pvpSlot);
		UIMessageManager.SendUIMessage(UIMessageID.ShowFriendInfoPopup, new object[] { chen });
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<FriendInfoPopup>() != null));
		Assert.Equal("Chen", Object.FindObjectOfType<FriendInfoPopup>().titleLabel.text);
		Assert.Equal(new[] { 5, 1, 4001 }, chen.pvpSlot.GetSlotList(PVPSlot.SortType.AppearTime).Select(s => ((Unit)s.slot).unitID)); // the profile loaded the PVP deck
	}

	[Fact]
	public void FriendshipPointsGoOncePerDayAndTheScreenShowsTheWait()
	{
		SignIn();
		LobbyUIManager lobby = OpenLobby();
		UIMessageManager.SendUIMessage(UIMessageID.ShowFriendUI, new object[0]);
		string wait = LangPack.Get("NextTime");
		string[] lines = lobby.friendsUI.friendsLabel.text.Split('\n');
		// Aria's line has nothing after her level, so she can still be sent points; the second
		// line carries the wait text.
		Assert.Equal("Aria Lv.9", lines[0]);
		Assert.Contains(wait, lines[1]); // Boris got them 2 hours ago

		int points = User.myInfo.wealth.friendPoint;
		User.FriendInfo aria = User.myInfo.friends[0];
		UIMessageManager.SendUIMessage(UIMessageID.SendFriendShip, new object[] { aria });
		Assert.True(Engine.RunUntil(() => ShownMessage() != null));
		Assert.Equal(string.Format(LangPack.Get("PopupDesc_FriendHelp"), "Aria"), ShownMessage());
		Assert.True(User.myInfo.wealth.friendPoint > points);
		// Once Aria has been sent points, her line gains the wait text too.
		Assert.StartsWith("Aria Lv.9 " + wait, lobby.friendsUI.friendsLabel.text);

		// The popup is closed and a frame run so that the next ShownMessage reads the refusal, not
		// the earlier success.
		Object.FindObjectOfType<InfoPopup>().OnClickOK();
		Engine.Step(Engine.frameTime);
		UIMessageManager.SendUIMessage(UIMessageID.SendFriendShip, new object[] { aria });
		Assert.True(Engine.RunUntil(() => ShownMessage() != null));
		Assert.Contains("hours ago", ShownMessage()); // refused: the server's reason
	}

	[Fact]
	public void UiTakesTheMouseAgainAfterAFacebookRequest()
	{
		// Only a UICamera is made here; the test checks that a Facebook friends request leaves its
		// mouse and touch input on.
		UICamera ui = Make<UICamera>();
		bool? answered = null;
		FBManager.GetFriends((ok, error) => answered = ok);
		// The callback has already run when GetFriends returns, so answered is set without running
		// any frames.
		Assert.NotNull(answered);
		Assert.True(ui.useMouse && ui.useTouch);
	}
}
