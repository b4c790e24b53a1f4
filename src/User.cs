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
	/// Asks the server to start the selected stage (it takes the stage's cost) with the friend helper
	/// and summon unit taken (-1 for none); the server keeps when each was last called.
	/// </summary>
	public static void GameStart(JSON.CallbackJSON callBack)
	{
		FriendInfo friend = myInfo.equipSlot.helperSlot as FriendInfo;
		Unit summon = myInfo.equipSlot.summonSlot;
		List<Dictionary<string, object>> entities = PlayEntities();
		if (friend != null)
			entities.Add(Util.CreateEntityReq("friend", friend.id, new object[] { "id", "lastHelperCall" }));
		JSON.post(Config.URL_GAME_START, new Dictionary<string, object>() { { "stageId", Stage.selectStageData.stageID },
			{ "helperId", friend != null ? friend.id : -1 }, { "summonId", summon != null ? summon.id : -1 }, { "entities", entities } }, callBack);
	}

	/// <summary>
	/// Sends the stage's result: the server gives its rewards and keeps the records.
	/// </summary>
	public static void GameEnd(bool isWin, int captureCount, int[] useItemIds, bool isNpcLive, long playTime, JSON.CallbackJSON callBack)
	{
		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("stageId", Stage.selectStageData.stageID);
		packet.Add("isWin", isWin);
		packet.Add("captureCount", captureCount);
		packet.Add("useItems", useItemIds);
		packet.Add("isNpcLive", isNpcLive);
		packet.Add("playTime", playTime);
		packet.Add("entities", PlayEntities());
		JSON.post(Config.URL_GAME_END, packet, callBack);
	}

	/// <summary>What a play changes of the player: wealth, units, items, stage, records and PVP data.</summary>
	static List<Dictionary<string, object>> PlayEntities()
	{
		return new List<Dictionary<string, object>>() { Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "hasUnits", "hasHeros", "hasRunes", "hasItems", "stage", "userRecord", "pvp", "pvpScore" }) };
	}

	public static void PVPStart(int enemyId, JSON.CallbackJSON callBack)
	{
		JSON.post(Config.URL_PVP_START, new Dictionary<string, object>() { { "enemyId", enemyId }, { "entities", PlayEntities() } }, callBack);
	}

	public static void PVPEnd(StageManager.StageResult result, int enemyId, int captureCount, JSON.CallbackJSON callBack)
	{
		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("result", result.ToString());
		packet.Add("enemyId", enemyId);
		packet.Add("captureCount", captureCount);
		packet.Add("entities", PlayEntities());
		JSON.post(Config.URL_PVP_END, packet, callBack);
	}

	/// <summary>
	/// The player's unit slots as the base camp's respawn slots; an empty slot stays null.
	/// </summary>
	public static RespawnInfo[] GetRespawnInfos()
	{
		Unit[] units = myInfo.equipSlot.unitSlots;
		RespawnInfo[] respawnInfos = new RespawnInfo[units.Length];
		for (int i = 0; i < units.Length; i++)
		{
			if (units[i] != null)
				respawnInfos[i] = new RespawnInfo(units[i]);
		}
		return respawnInfos;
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
