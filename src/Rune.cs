/// <summary>
/// A rune the player owns: runeId names its row in the runes table.
/// </summary>
public class Rune : Entity
{
	public int runeId;
	public int level;

	public Rune(JSONObject data) : base()
	{
		Init(data);
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id");
		runeId = data.GetInt("runeId");
		level = data.GetInt("level", 1);
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null) id = data.GetInt("id");
		if (data.Get("runeId") != null) runeId = data.GetInt("runeId");
		if (data.Get("level") != null) level = data.GetInt("level");
	}
}
