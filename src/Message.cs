/*
 * Holds one message from the server, with its text in two languages, sender, creation and end
 * times and reward, and sends the static requests that accept messages or send friend points. Init
 * fills every field from JSON and uses defaults for missing keys, while Update overwrites only the
 * keys present in the payload. Each static request posts a packet with a list of entity requests
 * to a Config URL. On an Ok status it checks success, shows a warning popup for failures or
 * friend-point overflow, and forwards the result to the optional callback. A non-Ok status shows a
 * connection error popup, or a retry popup for the chip variants.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class Message : Entity
{
	/// <summary>
	/// Passing null leaves every field at its declared initial value, so text stays null until Init
	/// or Update runs; the base constructor always receives null.
	/// </summary>
	public Message(JSONObject data = null) : base(null)
	{
		if (data != null)
		{
			Init(data);
		}
	}

	/// <summary>
	/// Both language versions are stored, and the text property picks one on each read, so a
	/// language switch shows up on the next read without reparsing.
	/// </summary>
	string text_default = null;
	string text_en = null;
	public string text
	{ 
		get
		{
			if (PlayerPrefsManager.IsLangDefault())
				return text_default;
			else
				return text_en;
		}
	}
	public int senderId { get; set; }
    public DateTime dateCreated { get; set; }
    public DateTime dateEnd { get; set; }

	/// <summary>
	/// The reward defaults to none with value 0; Init and Update fill it from the takeType and
	/// takeNumber keys.
	/// </summary>
	public TakeType rewardType = TakeType.none;
	public int rewardValue = 0;

	/// <summary>
	/// Sets every field, using defaults for missing keys: id and senderId -1, both texts empty,
	/// reward none with 0.
	/// </summary>
	public override void Init(JSONObject data)
	{
		id = data.GetInt("id", -1);
		text_default = data.GetString("text", string.Empty);
		text_en = data.GetString("textEng", string.Empty);
		senderId = data.GetInt("senderId", -1);
		// A missing dateCreated falls back to Timef.time round-tripped through the yyyyMMddHHmmss
		// format, which drops anything below a second; a value present in any other format makes
		// ParseExact throw.
		dateCreated = DateTime.ParseExact(data.GetString("dateCreated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		// A missing dateEnd defaults to dateCreated plus 7 days, so dateCreated must be parsed
		// first; e.g. a message created at 10:00:00 with no dateEnd ends at 10:00:00 seven days
		// later.
		dateEnd = DateTime.ParseExact(data.GetString("dateEnd", dateCreated.AddDays(7).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		rewardType = Util.Parse<TakeType>(data.GetString("takeType", TakeType.none.ToString()));
		rewardValue = data.GetInt("takeNumber", 0);
	}
	
	/// <summary>
	/// Partial refresh: each field changes only when its key is present, so a payload carrying only
	/// text keeps the old dates and reward.
	/// </summary>
	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null)
		{
			id = data.GetInt("id");
		}

		if (data.Get("text") != null)
		{
			text_default = data.GetString("text");
		}

		if( data.Get("textEng") != null )
		{
			text_en = data.GetString("textEng");
		}

		if (data.Get("senderId") != null)
		{
			senderId = data.GetInt("senderId", -1);
		}

		// dateCreated is handled before dateEnd so that the dateEnd fallback, if used, is based on
		// the refreshed creation time.
		if (data.Get("dateCreated") != null)
		{
			dateCreated = DateTime.ParseExact(data.GetString("dateCreated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		}

		if (data.Get("dateEnd") != null)
		{
			dateEnd = DateTime.ParseExact(data.GetString("dateEnd", dateCreated.AddDays(7).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		}

		if (data.Get("takeType") != null)
		{
			rewardType = Util.Parse<TakeType>(data.GetString("takeType"));
		}

		if( data.Get("takeNumber") != null)
		{
			rewardValue = data.GetInt("takeNumber", 0);
		}
	}

    /// <summary>
    /// Milliseconds from Timef.time until dateEnd, found by truncating both tick counts to whole
    /// milliseconds and subtracting; it turns negative once dateEnd has passed, e.g. dateEnd 1.5 s
    /// ahead gives 1500 and 2 s behind gives -2000.
    /// </summary>
    public long RemainMessageTime()
    {
        return (dateEnd.Ticks / TimeSpan.TicksPerMillisecond) - (Timef.time.Ticks / TimeSpan.TicksPerMillisecond);
    }
	
	/// <summary>
	/// Accepts one message by id. On success with no friend-point overflow, the reward types unit,
	/// item, gold, rune and hero trigger a second entity request for the matching data, and the
	/// callback receives that request's status and result instead of the accept response.
	/// </summary>
	public static void AsseptMessage(int messageId, JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		// Entity request for "user" with id -1 naming the fields id, messages, wealth and
		// hasMissions, sent along with the accept.
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "messages", "wealth", "hasMissions" }, null));

		string url = Config.URL_MESSAGE_ACCEPT;

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("messageId", messageId);
		packet.Add("entities", entities);

		JSON.post(url, packet, (httpStatus, data) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				bool success = data.GetBoolean("success");
				int status = data.GetInt("status");

				if (success)
				{
					TakeType takeType = Util.Parse<TakeType>(data.GetString("takeType"));
					int takeId = data.GetInt("takeId");
					int takeValue = data.GetInt("takeNumber");

					// When friendPointOver is set, only the warning popup is shown and the
					// callback is never invoked.
					bool friendPointOver = data.GetBoolean("friendPointOver");

					if (!friendPointOver)
					{
						switch (takeType)
						{
							case TakeType.unit:
								User.RequestEntity("user", -1, new object[] { "id", "hasUnits", "unitCollects" }, null, (httpStatus2, entityReqResult) =>
								{
									if (callBack != null)
										callBack(httpStatus2, entityReqResult);
								});
								break;

							case TakeType.item:
							{
								User.RequestEntity("hasItems", -1, null, null, (httpStatus2, entityReqResult) =>
								{
									if (callBack != null)
										callBack(httpStatus2, entityReqResult);
								});

								break;
							}

							case TakeType.gold:
							{
								User.RequestEntity("userRecord", -1, new object[] { "obtainGold" }, null, (httpStatus2, entityReqResult) =>
								{
									if (callBack != null)
										callBack(httpStatus2, entityReqResult);
								});

								break;
							}

							case TakeType.rune:
							{
								User.RequestEntity("user", -1, new object[] { "id", "hasRunes", "runeCollects" }, null, (httpStatus2, entityReqResult) =>
								{
									if (callBack != null)
										callBack(httpStatus2, entityReqResult);
								});

								break;
							}

                            case TakeType.hero:
                            {
                                User.RequestEntity("user", -1, new object[] { "id", "hasHeros" }, null, (httpStatus2, entityReqResult) =>
                                {
									if (callBack != null)
										callBack(httpStatus2, entityReqResult);
								});

								break;
							}

							// Any other reward type, including none, passes the original accept
							// response to the callback.
							default:
							{
								if (callBack != null)
									callBack(httpStatus, data);

								break;
							}
						}
					}
					else
					{
						InfoPopup.ShowWarningPopup(LangPack.Get("friendPointOver"));
					}
				}
				else
				{
					// The server error may be a single object or a list; from a list only the
					// first entry's message is used, and when neither is present the popup shows
					// an empty string.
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

					// Failures still reach the callback, after the warning popup.
					if (callBack != null)
						callBack(httpStatus, data);
				}
			}
			else
			{
				// A non-Ok status shows the connection error popup and never calls the callback.
				ConnectErrorPopup.Show();
			}
		}, handleServerErrorLocally : true);
	}

	/// <summary>
	/// Accepts a chip message. The user field list also carries unit, purchase, slot-machine and
	/// event fields plus a nested userRecord request for drawCount. There is no success check: any
	/// Ok response goes straight to the callback.
	/// </summary>
	public static void AsseptChipMessage(int messageId, JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] {
			"id", "gachaTutorial", "wealth", "messages", "hasUnits", "unitCollects", "purchaseHistory", "slotMachineSales", "slotMachineMileages", "events", 
			Util.CreateEntityReq("userRecord", -1, new object[] { "drawCount" }, null) }, null));

		string url = Config.URL_MESSAGE_ACCEPT_CHIP;

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("messageId", messageId);
		packet.Add("entities", entities);

		JSON.post(url, packet, (httpStatus, data) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				if (callBack != null)
					callBack(httpStatus, data);
			}
			else
			{
				// On a non-Ok status the retry action reissues the same request with the same id
				// and callback; the second action does nothing, so declining means the callback
				// never runs.
				ConnectErrorPopup.ShowRetryPopup(() =>
				{
					AsseptChipMessage(messageId, callBack);
				}, () => {} );
			}
		}, handleServerErrorLocally : true);
	}

	/// <summary>
	/// Follows the same flow and retry as AsseptChipMessage, but names rune fields instead of unit
	/// fields and leaves out gachaTutorial.
	/// </summary>
	public static void AsseptRuneChipMessage(int messageId, JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] {
			"id", "wealth", "messages", "hasRunes", "runeCollects", "purchaseHistory", "slotMachineSales", "slotMachineMileages", "events", 
			Util.CreateEntityReq("userRecord", -1, new object[] { "drawCount" }, null) }, null));

		string url = Config.URL_MESSAGE_ACCEPT_RUNECHIP;

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("messageId", messageId);
		packet.Add("entities", entities);

		JSON.post(url, packet, (httpStatus, data) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				if (callBack != null)
					callBack(httpStatus, data);
			}
			else
			{
				ConnectErrorPopup.ShowRetryPopup(() =>
				{
					AsseptRuneChipMessage(messageId, callBack);
				}, () => {} );
			}
		}, handleServerErrorLocally : true);
	}

	/// <summary>
	/// Accepts every message in one request; the packet carries no message id.
	/// </summary>
	public static void AsseptAllMessage(JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "messages", "wealth", "hasItems", "hasUnits", "unitCollects", "userRecord", "hasMissions" }, null));

		string url = Config.URL_MESSAGE_ACCEPT_ALL;

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("entities", entities);

		JSON.post(url, packet, (httpStatus, data) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				bool success = data.GetBoolean("success");
				int status = data.GetInt("status");

				bool friendPointOver = false;

				// Scans the takes list and stops at the first entry with friendPointOver set; e.g.
				// takes [false, true, false] yields true after checking two entries.
				if (data.Get("takes") != null)
				{
					List<JSONObject> takes = data.GetJSONList("takes");
					for (int i = 0; i < takes.Count; ++i)
					{
						friendPointOver = takes[i].GetBoolean("friendPointOver");
						if (friendPointOver)
							break;
					}
				}

				// Unlike AsseptMessage, the overflow warning does not stop the callback, because
				// the success or failure branch below still runs.
				if (friendPointOver)
				{
					InfoPopup.ShowWarningPopup(LangPack.Get("friendPointOver"));
				}

				if (success)
				{
					if (callBack != null)
						callBack(httpStatus, data);
				}
				else
				{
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

	/// <summary>
	/// Sends friend points to one friend and also requests that friend's id and lastFriendShip. On
	/// success the callback runs only when friendPointOver is false; on failure only the warning
	/// popup shows and the callback is not called.
	/// </summary>
	public static void SendFP(User.FriendInfo friend, JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "messages", "wealth" }, null));
		entities.Add(Util.CreateEntityReq("friend", friend.id, new object[] { "id", "lastFriendShip" }, null));

		int friendId = friend.id;

		string url = Config.URL_MESSAGE_FRIEND;

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("friendId", friendId);
		packet.Add("entities", entities);

		JSON.post(url, packet, (httpStatus, data) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				bool success = data.GetBoolean("success");
				int status = data.GetInt("status");

				if (success)
				{
					bool friendPointOver = data.GetBoolean("friendPointOver");
					if (friendPointOver)
					{
						InfoPopup.ShowWarningPopup(LangPack.Get("friendPointOver"));
					}
					else if (callBack != null)
						callBack(httpStatus, data);
				}
				else
				{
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
				}
			}
			else
			{
				ConnectErrorPopup.Show();
			}
		}, handleServerErrorLocally : true);
	}

	/// <summary>
	/// Batch form of SendFP: posts once to the same URL, with the ids sent as an array under the
	/// same friendId key, and handles the response as the single-friend version does.
	/// </summary>
	public static void SendFP(List<User.FriendInfo> friends, JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] {
			"id", "messages", "wealth",
			Util.CreateEntityReq("friends", -1, new object[] { "*", "userStage" }, null) }, null));

		List<int> friendIdList = new List<int>();
		// Only friends whose RemainFriendPointTime() is zero or less are sent; if none qualify, an
		// empty array is still posted.
		for (int i = 0; i < friends.Count; ++i)
		{
			if (friends[i].RemainFriendPointTime() <= 0)
			{
				friendIdList.Add(friends[i].id);
			}
		}

		string url = Config.URL_MESSAGE_FRIEND;

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("friendId", friendIdList.ToArray());
		packet.Add("entities", entities);

		JSON.post(url, packet, (httpStatus, data) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				bool success = data.GetBoolean("success");
				int status = data.GetInt("status");

				if (success)
				{
					bool friendPointOver = data.GetBoolean("friendPointOver");
					if (friendPointOver)
					{
						InfoPopup.ShowWarningPopup(LangPack.Get("friendPointOver"));
					}
					else if (callBack != null)
						callBack(httpStatus, data);
				}
				else
				{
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
				}
			}
			else
			{
				ConnectErrorPopup.Show();
			}
		}, handleServerErrorLocally : true);
	}
}
