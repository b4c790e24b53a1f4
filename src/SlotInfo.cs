/// <summary>
/// One reward on the result screen: a unit, hero or rune by its table id, or an amount of gold or
/// stones. slotId is the type's value plus that id or amount, as the server's draw result is told.
/// </summary>
public class SlotInfo
{
	public enum SlotType
	{
		unit = 0,
		hero = 100000000,
		rune = 200000000,
		gold = 300000000,
		stone = 400000000,
	}

	public SlotType slotType;
	public int value;

	public int slotId
	{
		get { return (int)slotType + value; }
	}

	public SlotInfo(SlotType slotType, int value)
	{
		this.slotType = slotType;
		this.value = value;
	}
}
