/*
 * Holds one mission, with its type, term, target, reward and accepted flag kept in CSecureVar
 * wrappers behind properties, plus a local clear flag. Init sets every field from JSON, and Update
 * overwrites only the keys present and resets clear when the id or lastUpdated changes.
 * AsseptReward posts the reward claim, logs it and refreshes the user's cleared missions on
 * success.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class Mission : Entity
{
	public Mission(JSONObject data = null) : base(null)
	{
		if (data != null)
		{
			Init(data);
		}
	}

	/// <summary>
	/// The enum is stored as its int value in the wrapper, and the getter casts it back to
	/// MissionType.
	/// </summary>
	protected SGuard.CSecureVar<int> se_type = new SGuard.CSecureVar<int>();
	public MissionType type
	{ 
		get   { return (MissionType)se_type.Get();}
		protected set  { se_type.Set((int)value); }
	}

	protected SGuard.CSecureVar<int> se_term = new SGuard.CSecureVar<int>();
	public int term
	{ 
		get   { return se_term.Get();}
		protected set  { se_term.Set(value); }
	}

	protected SGuard.CSecureVar<int> se_target = new SGuard.CSecureVar<int>();
	public int target
	{ 
		get   { return se_target.Get();}
		protected set  { se_target.Set(value); }
	}

	public TakeType takeType;
	public int takeValue = 0;

	protected SGuard.CSecureVar<int> se_acceptReward = new SGuard.CSecureVar<int>();
	/// <summary>
	/// Booleans are stored as 1 or 0, and any other stored value reads as false.
	/// </summary>
	public bool acceptReward
	{
		get { return se_acceptReward.Get() == 1; }
		protected set { se_acceptReward.Set(value ? 1 : 0); }
	}

	public DateTime lastUpdated;

	/// <summary>
	/// This flag is kept on the client only: Init always sets it false, and Update resets it only
	/// when id or lastUpdated changes, so a refresh of the same mission keeps it.
	/// </summary>
	public bool clear
	{
		get { return se_clear.Get() == 1; }
		set { se_clear.Set(value ? 1 : 0); }
	}

	protected SGuard.CSecureVar<int> se_clear = new SGuard.CSecureVar<int>();

	public enum MissionType
	{
		playCount = 0,
		winCount,
		loseCount,
		efcPlayCount,
		efcWinCount,
		efcLoseCount,
		captureCount,
		reinfoceCount,
		obtainGold,
		buyItemCount,
		drawCount,
		efcRoundClear
	};

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id", -1);
		// Missing keys default to type playCount, term and target 0, reward gold with value 0, not
		// accepted, and lastUpdated at Timef.time cut to the second.
		type = Util.Parse<MissionType>(data.GetString("type", MissionType.playCount.ToString()));
		term = data.GetInt("term", 0);
		target = data.GetInt("target", 0);
		takeType = Util.Parse<TakeType>(data.GetString("takeType", TakeType.gold.ToString()));
		takeValue = data.GetInt("takeValue", 0);
		acceptReward = data.GetBoolean("acceptReward", false);
		lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		clear = false;
	}
	
	public override void Update(JSONObject data)
	{
		// The old id and lastUpdated are saved first so the check at the end can tell whether
		// either one changed.
		DateTime beforeDateTime = lastUpdated;
		int beforeId = id;

		if (data.Get("id") != null)
		{
			id = data.GetInt("id");
		}

		if (data.Get("type") != null)
		{
			type = Util.Parse<MissionType>(data.GetString("type", MissionType.playCount.ToString()));
		}

		if (data.Get("term") != null)
		{
			term = data.GetInt("term");
		}

		if (data.Get("target") != null)
		{
			target = data.GetInt("target");
		}

		if (data.Get("takeType") != null)
		{
			takeType = Util.Parse<TakeType>(data.GetString("takeType"));
		}

		if (data.Get("takeValue") != null)
		{
			takeValue = data.GetInt("takeValue");
		}

		if (data.Get("acceptReward") != null)
		{
			acceptReward = data.GetBoolean("acceptReward");
		}

		if (data.Get("lastUpdated") != null)
		{
			lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		}

		// E.g. a payload that changes only target keeps clear, while a new lastUpdated or id
		// resets it to false.
		if (beforeDateTime != lastUpdated || beforeId != id)
		{
			clear = false;
		}
	}

	/// <summary>
	/// Claims a mission's reward. On success it logs the reward, refreshes cleared missions through
	/// User.myInfo when set, then calls the callback. Failures show the server message and still
	/// call the callback, while a non-Ok status only shows the connection popup.
	/// </summary>
	public static void AsseptReward(Mission mission, JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "hasMissions", "hasUnits", "messages" }, null));

		string url = Config.URL_MISSION_ACCEPT;

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("missionId", mission.id);
		packet.Add("entities", entities);

		JSON.post(url, packet, (httpStatus, data) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				bool success = data.GetBoolean("success");
				int status = data.GetInt("status");

				if (success)
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();

					// The log values come from the passed Mission object, not from the response.
					dic.Add("missionType", mission.type.ToString());
					dic.Add("takeType", mission.takeType.ToString());
					dic.Add("takeValue", mission.takeValue.ToString());

					SendLog.Send(SendLog.LogType.MissionReward, dic);

					if (User.myInfo != null)
					{
						User.myInfo.GetClearMissions();
					}
						

					if (callBack != null)
						callBack(httpStatus, data);
				}
				else
				{
					// As in the message requests, the error may be an object or a list; only the
					// first list entry's message is shown, and an empty string is shown when
					// neither is present.
					string message = string.Empty;
					if (data.GetJSONObject("error") != null)
					{
						message = data.GetJSONObject("error").GetString("message");
					}
					else if (data.GetJSONList("error") != null)
					{
						List<JSONObject> errorList = data.GetJSONList("error");
						if (errorList.Count > 0)
						{
							message = errorList[0].GetString("message");
						}
					}
					InfoPopup.ShowWarningPopup(message);
					
					if (callBack != null)
						callBack(httpStatus, data);
				}
			}
			else
			{
				ConnectErrorPopup.Show();
			}
		}, handleServerErrorLocally : true);
	}
}
