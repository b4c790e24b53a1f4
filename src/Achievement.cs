/// <summary>
/// An achievement of the player, reached once the player's total record of its type comes to the
/// target.
/// </summary>
public class Achievement : Entity
{
	public Mission.MissionType type;
	public int target;
	/// <summary>
	/// Set on this device once reached; not sent by the server.
	/// </summary>
	public bool clear;

	public Achievement(JSONObject data) : base(data)
	{
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id", -1);
		Update(data);
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("type") != null) type = Util.Parse<Mission.MissionType>(data.GetString("type"));
		if (data.Get("target") != null) target = data.GetInt("target");
	}
}
