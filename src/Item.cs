/// <summary>
/// Items of one kind the player holds: itemId names its row in the items table.
/// </summary>
public class Item : Entity
{
	public int itemId;
	public int hasCount;

	public ItemData itemData
	{
		get
		{
			ItemData data;
			return ItemTable.itemDataList.TryGetValue(itemId, out data) ? data : null;
		}
	}

	public Item(JSONObject data) : base()
	{
		Init(data);
	}

	public Item(int id, int itemId, int hasCount) : base()
	{
		this.id = id;
		this.itemId = itemId;
		this.hasCount = hasCount;
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id");
		itemId = data.GetInt("itemId");
		hasCount = data.GetInt("count");
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null) id = data.GetInt("id");
		if (data.Get("itemId") != null) itemId = data.GetInt("itemId");
		if (data.Get("count") != null) hasCount = data.GetInt("count");
	}
}
