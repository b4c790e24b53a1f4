/// <summary>
/// A hero the player owns: heroId names its row in the heroes table.
/// </summary>
public class Hero : Entity
{
	public int heroId;
	public int level;

	public Hero(JSONObject data) : base()
	{
		Init(data);
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id");
		heroId = data.GetInt("heroId");
		level = data.GetInt("level", 1);
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null) id = data.GetInt("id");
		if (data.Get("heroId") != null) heroId = data.GetInt("heroId");
		if (data.Get("level") != null) level = data.GetInt("level");
	}
}
