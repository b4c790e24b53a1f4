using UnityEngine;
using Xunit;

// F3: the start registers for push (PushManager.init on the OneSignal stand-in); init sets up once.
public class PushManagerTests : ServerTest
{
	[Fact]
	public void StartRegistersForPushAndInitAlwaysCallsBack()
	{
		Scenes.Register(server.Url);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Program.FirstScene);
		Assert.True(Engine.RunUntil(() => Engine.activeScene == SceneManager.SceneType.Lobby.ToString()));
		Assert.True(OneSignal.initialized);
		Assert.Equal(OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);
		Assert.False(string.IsNullOrEmpty(PushManager.deviceToken));
		Assert.Equal(OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId, PushManager.deviceToken);

		int calls = 0;
		OneSignal.initialized = false;
		PushManager.init(ok => { Assert.True(ok); calls++; });
		Assert.False(OneSignal.initialized); // a second call skips the setup
		Assert.Equal(1, calls);
		PushManager.init(null);
	}
}
