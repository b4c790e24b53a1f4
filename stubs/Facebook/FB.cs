// Stand-in for the Facebook SDK (Facebook.Unity): FB, AccessToken, HttpMethod and the result
// interfaces. Sign-in logs in the local account named by FB.localAccount, or answers cancelled when
// none is set; graph and app requests answer at once.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public enum HttpMethod { GET, POST, DELETE }

	public interface ILoginResult
	{
		/// <summary>Null unless the login failed.</summary>
		string Error { get; }
		/// <summary>True when the player cancelled.</summary>
		bool Cancelled { get; }
	}

	public interface IGraphResult
	{
		string Error { get; }
		/// <summary>The reply's data; a me/friends query lists the friends under "data", each with its "id".</summary>
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IAppRequestResult
	{
		string Error { get; }
	}

	public class AccessToken
	{
		/// <summary>The token of the logged-in account; null when logged out.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
		public string TokenString { get; private set; }

		internal AccessToken(string userId, string tokenString)
		{
			UserId = userId;
			TokenString = tokenString;
		}
	}

	public static class FB
	{
		class Result : ILoginResult, IGraphResult, IAppRequestResult
		{
			public string Error { get; set; }
			public bool Cancelled { get; set; }
			public IDictionary<string, object> ResultDictionary { get; set; }
		}

		/// <summary>The local account a login signs in as; null or empty makes a login answer cancelled.</summary>
		public static string localAccount;
		/// <summary>The local account's friends who play the game, by their Facebook ids.</summary>
		public static List<string> localFriends = new List<string>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>Initialises at once: onInitComplete runs before this returns. The game is never hidden.</summary>
		public static void Init(Action onInitComplete, Action<bool> onHideUnity)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
		{
			var result = new Result();
			if (!IsInitialized)
				result.Error = "FB.Init has not been called";
			else if (string.IsNullOrEmpty(localAccount))
				result.Cancelled = true;
			else
				AccessToken.CurrentAccessToken = new AccessToken(localAccount, "local-" + localAccount);
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Answers an error unless logged in; a me/friends query lists localFriends.</summary>
		public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
		{
			var result = new Result();
			if (!IsLoggedIn)
				result.Error = "Not logged in";
			else if (query.Contains("me/friends"))
				result.ResultDictionary = new Dictionary<string, object> { { "data", localFriends.ConvertAll(id => (object)new Dictionary<string, object> { { "id", id } }) } };
			if (callback != null)
				callback(result);
		}

		/// <summary>Answers an error unless logged in.</summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, Action<IAppRequestResult> callback)
		{
			var result = new Result();
			if (!IsLoggedIn)
				result.Error = "Not logged in";
			if (callback != null)
				callback(result);
		}
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>Manager4Game.cs imports this namespace but calls nothing in it.</summary>
	public static class Json
	{
	}
}
