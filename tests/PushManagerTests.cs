using Xunit;

// F3 (push registration, brought in with the foundation): PushManager.init against the OneSignal stand-in.
public class PushManagerTests : EngineTest
{
	[Fact]
	public void InitRegistersOnceAndAlwaysCallsBack()
	{
		int calls = 0;
		PushManager.init(ok => { Assert.True(ok); calls++; });
		Assert.True(OneSignal.initialized);
		Assert.Equal(OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);
		string token = PushManager.deviceToken;
		Assert.False(string.IsNullOrEmpty(token));
		Assert.Equal(OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId, token);

		OneSignal.initialized = false;
		PushManager.init(ok => calls++);
		Assert.False(OneSignal.initialized); // the second call skips the setup
		Assert.Equal(2, calls);
		PushManager.init(null);
	}
}
