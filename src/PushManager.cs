/*
 * Starts OneSignal push notifications once and reports results to a caller's bool callback. init
 * reads the subscription user id into the shared static deviceToken and then calls back true.
 * timeOut and OnPushIdLoaded each take the stored m_callBack, clear it and invoke it with false or
 * the registration result.
 */
using UnityEngine;
using System;
using SA.Common.Pattern;


public class PushManager : Singleton<PushManager> {
	
	private static bool isPushInited;
	public static string  deviceToken;
	private static Action<bool> m_callBack;

	/// <summary>
	/// IsInited guards setup, so later calls only invoke the callback, always with true.
	/// </summary>
	public static void init(Action<bool> callBack){

		if(!IsInited){
			OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
				.EndInit();
			OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

			OSPermissionSubscriptionState status = OneSignal.GetPermissionSubscriptionState();
			deviceToken = status.subscriptionStatus.userId;
			
			Debug.Log("deviceToken : " + deviceToken);

			IsInited = true;	
		}

		if(callBack != null){
			callBack(true);	
		}
	}

	public void timeOut(){
		
		Debug.Log("PushManager timeOut : " + m_callBack);

		if(m_callBack != null) {
			// Clearing before invoking means the first of timeOut or OnPushIdLoaded delivers the
			// result; the other then finds null and does nothing.
			Action<bool> action = m_callBack;
			m_callBack = null;
			action(false);
		} 

		
	}


	private static void OnPushIdLoaded (UM_PushRegistrationResult res) {

		// Stops a pending Invoke of timeOut on the singleton, so it cannot fire after a result.
		Singleton<PushManager>.Instance.CancelInvoke("timeOut");

		if(res.IsSucceeded) {
			Debug.Log("Succeeded device id : " + res.deviceId);
			deviceToken = res.deviceId;
			isPushInited = true;
		}
		else {
			Debug.Log ("Failed No device id");
		}

		if(m_callBack != null) {
			Action<bool> action = m_callBack;
			m_callBack = null;
			action(res.IsSucceeded);
		} 
	}

	private static bool IsInited = false;



}
