/// <summary>
/// Loads the game's data tables and texts at start-up.
/// </summary>
public class GameConfig
{
	static GameConfig s_instance;

	public static GameConfig Instance
	{
		get
		{
			// The one instance is made on first access and kept from then on.
			if (s_instance == null)
				s_instance = new GameConfig();
			return s_instance;
		}
	}

	/// <summary>
	/// Loads the texts, then each table listed; HeroTable.LoadTable clears its rows first, so
	/// calling this again does not keep old heroes.
	/// </summary>
	public void Init()
	{
		LangPack.ReloadLang();

		GameStatusTable.LoadTable();
		StageTable.LoadTable();
		ItemTable.LoadTable();
		ProductTable.LoadTable();
		HeroTable.LoadTable();
		EKRuneTable.LoadTable();
		SlotMachineTable.LoadTable();
		RuneSlotMachineTable.LoadTable();
		UnitTable.LoadTable();
		UnitGrowthTable.LoadTable();
	}
}
