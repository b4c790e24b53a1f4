/*
 * Wraps the Facebook Unity SDK for initialization, login, Graph API queries and app requests, and
 * reports each result through an Action<bool, string> with a success flag and the SDK error text.
 * The static process flag lets one operation run at a time. Initialize, Login, GetFaceBookInfo,
 * GetFriends, InviteFriend and GetFaceBookAPI return at once while it is set, without calling
 * their callback. Otherwise they set it before the SDK call and clear it in the SDK callback.
 * Setting the flag also switches input on the UICamera instances.
 */
using Facebook.Unity;
using System.Collections.Generic;
using System;
using UnityEngine;

public class FBManager
{
	public static List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
	
	private static bool m_process = false;

	public static AccessToken accessToken
	{
		get { return Facebook.Unity.AccessToken.CurrentAccessToken; }
	}

	//запрет нажатия на всё
	public static bool process
	{
		set {
			// While a scene change or loading screen is active, setting the flag leaves input as
			// it is. In every other case, each non-null UICamera gets keyboard, mouse, controller
			// and touch set to the opposite of the flag.
			if (value && (SceneManager.isProcess || Loading.isEnable))
			{
			}
			else
			{
				foreach (var ui in UICamera.list)
				{
					if (ui != null)
					{
						ui.useKeyboard = !value;
						ui.useMouse = !value;
						ui.useController = !value;
						ui.useTouch = !value;
					}
				}
			}

			m_process = value;
		}
		get
		{
			return m_process;
		}
	}

	//------------------------------------------------------------------------
	/// <summary>
	/// Инициализация Facebook
	/// </summary>
	public static void Initialize(Action<bool, string> Callback, bool force = false)
	{
		if (process)
		{
			return;
		}
		process = true;

		FB.Init(() =>
		{
			// The lock is released before Login runs, because Login would otherwise return at once
			// on the flag that is still set.
			process = false;

			// force is true when Login called this method for an SDK that was not initialized, so
			// the login dialog follows.
			if ((FB.IsLoggedIn || force) == true)
			{
				Login(Callback);
			}
			else
			{
				if (Callback != null)
					Callback(true, string.Empty);
			}

		}, OnHideUnity);
	}

	private static void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// Pauses game time while the SDK hides the game and resumes it when the game is shown
			// again.
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	//------------------------------------------------------------------------
	/// <summary>
	/// Логин
	/// </summary>
	public static void Login(Action<bool, string> callBack)
	{
		if (process)
		{
			return;
		}
		if(FB.IsInitialized == true)
		{
			process = true;
			if (FB.IsLoggedIn == false)
			{
				var perms = new List<string>() {"public_profile", "user_friends" };
				FB.LogInWithReadPermissions(perms, delegate(ILoginResult result)
				{
					process = false;
					if(result == null)
					{
						if (callBack != null)
							callBack(false, string.Empty);
					}
					else if (!string.IsNullOrEmpty(result.Error))
					{
						if (callBack != null)
							callBack(false, result.Error);
					}
					else
					{
						if(callBack != null)
							callBack(true, string.Empty);
					}
						

				});
			}
			else
			{
				// No request was sent, so the lock taken above is released at once.
				process = false;
				callBack(true, string.Empty);
			}
				
		}
		else
		{
			Initialize(callBack, true);
		}
	}

	public static void LoadUserData(Action<bool, string> callBack)
	{
		// When not logged in, no request is sent and no callback is called. This method does not
		// check or set the lock, and it does not store the response fields.
		if (FB.IsLoggedIn == true)
		{
			FB.API("/me?fields=id,birthday,name,first_name,last_name,link,email,locale,location,gender,age_range,picture", HttpMethod.GET, delegate(IGraphResult result)
			{
				if (result == null)
				{
					callBack(false, string.Empty);
				}
				else
				{
					callBack(string.IsNullOrEmpty(result.Error), result.Error);
				}
			});
		}
	}
	
	public static void GetFaceBookInfo(Action<bool, string> Callback)
	{
		if (process)
		{
			return;
		}
		process = true;
		FB.API("/v2.0/me", HttpMethod.GET, delegate(IGraphResult result)
		{
			process = false;
			if (result != null)
			{
				Callback(string.IsNullOrEmpty(result.Error), result.Error);
			}
		});
	}


	public static void GetFriends(Action<bool, string> Callback)
	{
		if (process)
		{
			return;
		}
		process = true;
		FB.API("/v2.3/me/friends?limit=100", HttpMethod.GET, delegate(IGraphResult result)
		{
			process = false;
			if (string.IsNullOrEmpty(result.Error))
				friends = ((List<object>)result.ResultDictionary["data"]).ConvertAll(f => (Dictionary<string, object>)f);
			if (Callback != null)
			{
				Callback(string.IsNullOrEmpty(result.Error), result.Error);
			}
		});
	}

	public static void Logout()
	{
		Debug.Log("Logout : " + FB.IsLoggedIn);
		if (FB.IsLoggedIn)
			FB.LogOut();
	}

	/// <summary>
	/// Приглашаем друзей
	/// </summary>
	/// <param name="inviteMessage">Сообщени для получателя</param>
	/// <param name="inviteIds">Их id</param>
	public static void InviteFriend(string inviteMessage, string[] inviteIds, Action<bool, string> Callback)
	{
		if (FB.IsLoggedIn == false)
			return;
		if (process)
		{
			return;
		}
		process = true;
		FB.AppRequest(
			message: inviteMessage,
			to: inviteIds,
			filters: null,
			excludeIds: null,
			maxRecipients: null,
			data: string.Empty,
			title: string.Empty,
			 callback: delegate(IAppRequestResult result)
			{
				process = false;
				Callback(string.IsNullOrEmpty(result.Error), result.Error);
			}
		);
	}

	//https://developers.facebook.com/docs/graph-api/reference/v2.0/user
	public static void GetFaceBookAPI(string api, Action<bool, string> Callback)
	{
		if (process)
		{
			return;
		}
		process = true;
		// api is appended to the v2.0 path, so "me/friends" becomes "/v2.0/me/friends".
		FB.API(string.Format("/v2.0/{0}", api), HttpMethod.GET, delegate(IGraphResult result)
		{
			process = false;
			if (Callback != null)
			{
				Callback(string.IsNullOrEmpty(result.Error), result.Error);
			}
		});
	}

	public static void GettaggableFriends(Action<bool, string> Callback)
	{
	}

}
