using System;
using System.Collections.Generic;

/// <summary>
/// The signed-in player (myInfo) and the requests that load and refresh it. Every reply's entities
/// are merged into myInfo here, in UpdateEntities.
/// </summary>
public partial class User
{
	public enum UserType
	{
		guest = 0,
		facebook,
		google,
		gamecenter,
	}

	public static UserInfo myInfo;

	/// <summary>
	/// Signs the account in on the server (a guest by this device's id) and loads the whole player.
	/// </summary>
	public static void Login(Manager4Game.UserInfo account, Action<bool> callBack)
	{
		UserType userType = account != null ? account.userType : UserType.guest;
		myInfo = null;

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("userType", userType.ToString());
		packet.Add("userId", account != null ? account.id : PlayerPrefsManager.GetUniqueID());
		packet.Add("token", account != null ? account.token : string.Empty);

		JSON.post(Config.URL_LOGIN, packet, (httpStatus, data) =>
		{
			bool success = httpStatus == HttpManager.HttpStatus.Ok && data.GetBoolean("success") && myInfo != null;
			if (success)
			{
				PlayerPrefsManager.LoginSuccess(userType);
			}
			callBack(success);
		}, handleServerErrorLocally : true);
	}

	/// <summary>
	/// Keeps the player's birthday (yyyymmdd) on the server.
	/// </summary>
	public static void SetBirthday(int birthday, JSON.CallbackJSON callBack)
	{
		JSON.post(Config.URL_USER_BIRTHDAY, new Dictionary<string, object>() { { "birthday", birthday } }, callBack, handleServerErrorLocally : true);
	}

	/// <summary>
	/// Asks the server for one entity's fields; the reply is merged into myInfo before callBack.
	/// </summary>
	public static void RequestEntity(string name, int id, object[] fields, object where, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(name, id, fields, where));
		JSON.post(Config.URL_ENTITY, new Dictionary<string, object>() { { "entities", entities } }, callBack);
	}

	/// <summary>
	/// Merges a reply into the game: the server clock, the player's own fields (under "user" or at
	/// top level), other users under "friend", and the PVP data (the season is a field of the user).
	/// </summary>
	public static void UpdateEntities(JSONObject reply)
	{
		if (reply.Get("serverTime") != null)
		{
			Timef.timestamp = long.Parse(reply.GetString("serverTime"));
		}

		JSONObject entities = reply.GetJSONObject("entities");
		if (entities == null)
			return;

		JSONObject user = entities.GetJSONObject("user");
		if (user != null)
		{
			if (myInfo == null)
				myInfo = new UserInfo(user);
			else
				myInfo.Update(user);
		}
		if (myInfo != null)
			myInfo.Update(entities);

		JSONObject friend = entities.GetJSONObject("friend");
		if (friend != null)
			OtherUserManager.UpdateUserData(friend);

		PVP.UpdateData(entities);
		if (user != null)
			PVP.UpdateData(user);
	}
}
