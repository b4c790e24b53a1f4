/// <summary>
/// Server-side object with an id: Init reads all of its JSON, Update only the keys present.
/// </summary>
public class Entity : ListDataBase
{
	public int id { get; set; }

	public Entity()
	{
	}

	public Entity(JSONObject data)
	{
		if (data != null)
			Init(data);
	}

	public virtual void Init(JSONObject data)
	{
	}

	public virtual void Update(JSONObject data)
	{
	}
}
