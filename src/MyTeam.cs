using System.Collections.Generic;

/// <summary>
/// The My Team screen: the player's units, a main and a sub unit picked for a level-up or a fusion,
/// and the units picked for selling.
/// </summary>
public class MyTeam : UI_Singleton<MyTeam>
{
	/// <summary>
	/// Select: picking units; Mix: a main unit picked, choosing what to do with it; LevelUP and
	/// Fusion: picking the sub unit it uses.
	/// </summary>
	public enum MyTeamUIState
	{
		Select,
		Mix,
		LevelUP,
		Fusion,
	}

	public UnitSellWindow unitSellWindow;
	public InventoryGrid unitGrid;

	public MyTeamUIState currentState { get; private set; }
	public Unit mainSelectUnit { get; private set; }
	public Unit subSelectUnit { get; private set; }

	public void ChangeMyTeamState(MyTeamUIState state)
	{
		currentState = state;
	}

	public void SelectMainUnit(Unit unit)
	{
		mainSelectUnit = unit;
	}

	public void SelectSubUnit(Unit unit)
	{
		subSelectUnit = unit;
	}

	/// <summary>
	/// Lists the units the player has now.
	/// </summary>
	public void RefreshScrollItems()
	{
		unitGrid.UpdateList(new List<ListDataBase>(User.myInfo.hasUnits.Values), -1, false);
	}
}
