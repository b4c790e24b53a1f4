/// <summary>
/// One line of an inventory grid: the entries shown side by side (null where the line is short)
/// and the window they belong to.
/// </summary>
public class InventoryData : ListDataBase
{
	public InventoryScrollWindow window;
	public ListDataBase[] items;

	public InventoryData(InventoryScrollWindow window, ListDataBase[] items)
	{
		this.window = window;
		this.items = items;
	}
}
