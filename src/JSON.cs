using System.Collections.Generic;

/// <summary>
/// Posts a JSON body and hands the reply on, after merging the entities it carries into the player.
/// </summary>
public static class JSON
{
	public delegate void CallbackJSON(HttpManager.HttpStatus httpStatus, JSONObject data);

	/// <summary>
	/// Unless handleServerErrorLocally, a refused request's error message is logged here; the
	/// callback gets the reply either way.
	/// </summary>
	public static void post(string url, Dictionary<string, object> data, CallbackJSON callBack, Aes.Type encryptType = Aes.Type.Default, bool handleServerErrorLocally = false)
	{
		string body = System.Text.Json.JsonSerializer.Serialize(data);
		HttpManager.Instance.Post(url, body, (httpStatus, text) =>
		{
			JSONObject reply = null;
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				reply = JSONObject.Parse(text);
				User.UpdateEntities(reply);
				if (!handleServerErrorLocally && !reply.GetBoolean("success"))
					UnityEngine.Debug.Log("Server error " + url + " : " + ErrorMessage(reply));
			}
			if (callBack != null)
				callBack(httpStatus, reply);
		});
	}

	/// <summary>
	/// The reply's error message: error is {message} or a list of them.
	/// </summary>
	public static string ErrorMessage(JSONObject reply)
	{
		if (reply.GetJSONObject("error") != null)
			return reply.GetJSONObject("error").GetString("message", string.Empty);
		List<JSONObject> list = reply.GetJSONList("error");
		return list != null && list.Count > 0 ? list[0].GetString("message", string.Empty) : string.Empty;
	}
}
