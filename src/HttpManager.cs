/*
 * Posts a UTF-8 JSON body from a coroutine on a scene-surviving object that is created on first
 * use. The stored cookie, if any, goes out as a Cookie header. Any Set-Cookie in the reply is
 * stored before the callback runs, so the next request already carries it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends requests to Config.BASE_URL through the engine's web request, keeping the session cookie
/// the server sets (PlayerPrefsManager's Cookie).
/// </summary>
public class HttpManager : MonoBehaviour
{
	public enum HttpStatus
	{
		Ok = 200,
		BadRequest = 400,
	}

	static HttpManager s_instance;

	public static HttpManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameObject("HttpManager").AddComponent<HttpManager>();
				// Keeps the object across scene loads, so a running request still reaches its
				// callback.
				DontDestroyOnLoad(s_instance.gameObject);
			}
			return s_instance;
		}
	}

	public void Post(string url, string body, Action<HttpStatus, string> callBack)
	{
		StartCoroutine(PostRoutine(url, body, callBack));
	}

	IEnumerator PostRoutine(string url, string body, Action<HttpStatus, string> callBack)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		if (PlayerPrefsManager.isValidCookieInfo())
			headers.Add("Cookie", PlayerPrefsManager.GetCookieInfo());

		WWW www = new WWW(Config.BASE_URL + url, Encoding.UTF8.GetBytes(body), headers);
		yield return www;

		string cookie;
		if (www.responseHeaders.TryGetValue("Set-Cookie", out cookie))
			PlayerPrefsManager.SetCookieInfo(cookie.Split(';')[0]);

		if (www.error != null)
			Debug.Log("Http error " + url + " : " + www.error);

		// Any error becomes BadRequest, whatever the server's status code was, and the reply text
		// is passed on as well.
		callBack(www.error == null ? HttpStatus.Ok : HttpStatus.BadRequest, www.text);
	}
}
