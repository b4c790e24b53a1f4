// Stand-in for the OneSignal push SDK (StartInit/EndInit, in-focus display, the subscription state)
// and UM_PushRegistrationResult. It records what the game asks; the device user id is a GUID made
// when initialisation ends (empty before).
using System;

public static class OneSignal
{
	public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

	/// <summary>What StartInit returns; EndInit finishes initialisation.</summary>
	public class Builder
	{
		public void EndInit()
		{
			initialized = true;
			if (string.IsNullOrEmpty(s_userId))
				s_userId = Guid.NewGuid().ToString();
		}
	}

	static string s_userId = "";

	/// <summary>Whether EndInit has run.</summary>
	public static bool initialized;
	public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

	public static Builder StartInit(string appId)
	{
		return new Builder();
	}

	/// <summary>The state now: the user id is set once initialisation has ended.</summary>
	public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
	{
		return new OSPermissionSubscriptionState(new OSSubscriptionState(s_userId));
	}
}

public class OSPermissionSubscriptionState
{
	public OSSubscriptionState subscriptionStatus;

	public OSPermissionSubscriptionState(OSSubscriptionState subscriptionStatus) { this.subscriptionStatus = subscriptionStatus; }
}

public class OSSubscriptionState
{
	/// <summary>This device's push user id; empty before registration.</summary>
	public string userId;

	public OSSubscriptionState(string userId) { this.userId = userId; }
}

/// <summary>A push registration's answer: it succeeded when it carries a device id.</summary>
public class UM_PushRegistrationResult
{
	public string deviceId;

	public UM_PushRegistrationResult(string deviceId) { this.deviceId = deviceId; }

	public bool IsSucceeded { get { return !string.IsNullOrEmpty(deviceId); } }
}
