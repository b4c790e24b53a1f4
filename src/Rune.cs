using System.Collections.Generic;

/// <summary>
/// A rune the player owns: runeId names its row in the runes table.
/// </summary>
public class Rune : Entity
{
	public int runeId;
	public int level;
	public int reinforcement;

	public EKRuneData runeData
	{
		get { return EKRuneTable.GetData(runeId); }
	}

	public Rune(JSONObject data) : base()
	{
		Init(data);
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id");
		runeId = data.GetInt("runeId");
		level = data.GetInt("level", 1);
		reinforcement = data.GetInt("reinforcement");
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null) id = data.GetInt("id");
		if (data.Get("runeId") != null) runeId = data.GetInt("runeId");
		if (data.Get("level") != null) level = data.GetInt("level");
		if (data.Get("reinforcement") != null) reinforcement = data.GetInt("reinforcement");
	}

	/// <summary>
	/// Draws from the rune slot machine chip for its price; the reply's takeRunes are the new runes,
	/// or invalidEvent when an event draw is asked while its event is not running.
	/// </summary>
	public static void DrawRune(int chip, bool isEvent, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] {
			"id", "wealth", "hasRunes", "runeCollects", "events", Util.CreateEntityReq("userRecord", -1, new object[] { "drawCount" }, null) }, null));

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("chipId", chip);
		packet.Add("isEvent", isEvent);
		packet.Add("entities", entities);

		JSON.post(Config.URL_RUNE_DRAW, packet, callBack, handleServerErrorLocally : true);
	}
}
