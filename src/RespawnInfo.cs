/// <summary>
/// A unit slot of the player's base camp: the unit it sends and the seconds left before it can
/// send the next one.
/// </summary>
public class RespawnInfo
{
	public Unit unitItem;
	public float remainTime;

	public RespawnInfo(Unit unitItem)
	{
		this.unitItem = unitItem;
	}
}
