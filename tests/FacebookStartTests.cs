using Facebook.Unity;
using UnityEngine;
using Xunit;

// 14.6: a Facebook account signed in at the start keeps its player: after a logout to a guest, the
// next start with that account loads the same player again.
public class FacebookStartTests : ServerTest
{
	[Fact]
	public void TheSameFacebookAccountLoadsTheSamePlayerAfterALogout()
	{
		FB.localAccount = "fb-2101";
		PlayerPrefsManager.LoginSuccess(User.UserType.facebook);
		try
		{
			User.myInfo = null;
			Scenes.Register(server.Url);
			UnityEngine.SceneManagement.SceneManager.LoadScene(Program.FirstScene);
			Assert.True(Engine.RunUntil(() => User.myInfo != null && LobbyUIManager.Instance != null));
			int fbPlayer = User.myInfo.id;

			Manager4Game.Instance.Logout();
			Assert.True(Engine.RunUntil(() => User.myInfo != null && User.myInfo.id != fbPlayer && !SceneManager.isProcess));

			PlayerPrefsManager.LoginSuccess(User.UserType.facebook);
			SceneManager.LoadLobbySceneToTitle();
			Assert.True(Engine.RunUntil(() => User.myInfo != null && User.myInfo.id == fbPlayer && !SceneManager.isProcess));
			Assert.Equal("fb-2101", Manager4Game.Instance.id);
		}
		finally
		{
			FB.LogOut();
			FB.localAccount = null;
			PlayerPrefsManager.ResetAlreadyLogin();
		}
	}
}
