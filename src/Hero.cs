/// <summary>
/// A hero the player owns: heroId names its row in the heroes table and is also its unit id, so
/// the hero goes into battle as a unit. equipRune holds the runes it carries.
/// </summary>
public class Hero : Unit
{
	public int heroId;
	public Rune[] equipRune = new Rune[0];

	public Hero(JSONObject data) : base(data)
	{
	}

	public override void Init(JSONObject data)
	{
		level = 1;
		Update(data);
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null) id = data.GetInt("id");
		if (data.Get("heroId") != null) heroId = unitID = data.GetInt("heroId");
		if (data.Get("level") != null) level = data.GetInt("level");
		if (data.Get("equipRune") != null) equipRune = data.GetJSONList("equipRune").ConvertAll(d => new Rune(d)).ToArray();
	}
}
