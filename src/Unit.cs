/// <summary>
/// A unit the player owns: id is its own, unitID names its row in the units table.
/// </summary>
public class Unit : Entity
{
	public int unitID;
	public int level;
	public int exp;
	public int grade;

	public Unit(JSONObject data) : base()
	{
		Init(data);
	}

	public Unit(int id, int unitID, int level, int exp, int grade) : base()
	{
		this.id = id;
		this.unitID = unitID;
		this.level = level;
		this.exp = exp;
		this.grade = grade;
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id");
		unitID = data.GetInt("unitId");
		level = data.GetInt("level", 1);
		exp = data.GetInt("exp");
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null) id = data.GetInt("id");
		if (data.Get("unitId") != null) unitID = data.GetInt("unitId");
		if (data.Get("level") != null) level = data.GetInt("level");
		if (data.Get("exp") != null) exp = data.GetInt("exp");
	}
}
