using System.Collections.Generic;

/// <summary>
/// The game's settings, from the one row of the "gameStatus" table whose columns are named after
/// these fields. A missing column keeps the value below.
/// </summary>
public class GameStatusTable : Lorneren.DataTable
{
	const string tableName = "gameStatus";

	// Clear stage from which the auto button and each game speed open
	public static int OpenStageLv_Auto = 3;
	public static int OpenStageLv_GameSpeedUp_3 = 5;
	public static int OpenStageLv_GameSpeedUp_5 = 10;
	public static int OpenStageLv_GameSpeedUp_10 = 15;
	public static int OpenStageLv_GameSpeedUp_12 = 20;
	public static int OpenStageLv_GameSpeedUp_15 = 25;
	public static int OpenStageLv_GameSpeedUp_20 = 30;

	/// <summary>
	/// Ends of the PVP deck's time windows in seconds (whole seconds in the table).
	/// </summary>
	public static float[] pvpTime = new float[] { 30f, 60f, 90f };
	/// <summary>
	/// Most cost a PVP deck may spend in each window of pvpTime.
	/// </summary>
	public static int[] pvpCost = new int[] { 10, 15, 20 };

	/// <summary>
	/// Most units, and most runes, a player may hold.
	/// </summary>
	public static int maxInventory = 200;

	// A player's base camp: hit points, attacks, highest resource level, gauge a normal attack
	// adds, resource cap and charge a second, an attack's resource cost and delay in seconds; the
	// PerLevel values are added for each level of the matching tactic
	public static int baseCampHP = 1000;
	public static int baseCampHPPerLevel = 100;
	public static int baseCampAttack = 40;
	public static int baseCampSpecialAttack = 200;
	public static int baseCampLevel = 5;
	public static int baseCampAttackCharge = 20;
	public static int baseCampAttackChargePerLevel = 5;
	public static int baseCampResource = 100;
	public static float baseCampResourceCharge = 5f;
	public static float baseCampResourceChargePerLevel = 1f;
	public static int baseCampAttackCost = 20;
	public static float baseCampAttackDelay = 3f;

	/// <summary>
	/// Gold price of each tactic's next level, by the level it is at; none past the last.
	/// </summary>
	public static int[] tacticsPrice = new int[] { 300, 600, 1200, 2400, 4800 };

	public override void InsertData(List<JSONObject> datas)
	{
		if (datas.Count == 0)
			return;

		JSONObject data = datas[0];

		OpenStageLv_Auto = data.GetInt("OpenStageLv_Auto", OpenStageLv_Auto);
		OpenStageLv_GameSpeedUp_3 = data.GetInt("OpenStageLv_GameSpeedUp_3", OpenStageLv_GameSpeedUp_3);
		OpenStageLv_GameSpeedUp_5 = data.GetInt("OpenStageLv_GameSpeedUp_5", OpenStageLv_GameSpeedUp_5);
		OpenStageLv_GameSpeedUp_10 = data.GetInt("OpenStageLv_GameSpeedUp_10", OpenStageLv_GameSpeedUp_10);
		OpenStageLv_GameSpeedUp_12 = data.GetInt("OpenStageLv_GameSpeedUp_12", OpenStageLv_GameSpeedUp_12);
		OpenStageLv_GameSpeedUp_15 = data.GetInt("OpenStageLv_GameSpeedUp_15", OpenStageLv_GameSpeedUp_15);
		OpenStageLv_GameSpeedUp_20 = data.GetInt("OpenStageLv_GameSpeedUp_20", OpenStageLv_GameSpeedUp_20);

		List<int> times = data.GetIntList("pvpTime");
		if (times != null)
			pvpTime = times.ConvertAll(t => (float)t).ToArray();

		List<int> costs = data.GetIntList("pvpCost");
		if (costs != null)
			pvpCost = costs.ToArray();

		maxInventory = data.GetInt("maxInventory", maxInventory);

		baseCampHP = data.GetInt("baseCampHP", baseCampHP);
		baseCampHPPerLevel = data.GetInt("baseCampHPPerLevel", baseCampHPPerLevel);
		baseCampAttack = data.GetInt("baseCampAttack", baseCampAttack);
		baseCampSpecialAttack = data.GetInt("baseCampSpecialAttack", baseCampSpecialAttack);
		baseCampLevel = data.GetInt("baseCampLevel", baseCampLevel);
		baseCampAttackCharge = data.GetInt("baseCampAttackCharge", baseCampAttackCharge);
		baseCampAttackChargePerLevel = data.GetInt("baseCampAttackChargePerLevel", baseCampAttackChargePerLevel);
		baseCampResource = data.GetInt("baseCampResource", baseCampResource);
		baseCampResourceCharge = data.GetFloat("baseCampResourceCharge", baseCampResourceCharge);
		baseCampResourceChargePerLevel = data.GetFloat("baseCampResourceChargePerLevel", baseCampResourceChargePerLevel);
		baseCampAttackCost = data.GetInt("baseCampAttackCost", baseCampAttackCost);
		baseCampAttackDelay = data.GetFloat("baseCampAttackDelay", baseCampAttackDelay);

		List<int> prices = data.GetIntList("tacticsPrice");
		if (prices != null)
			tacticsPrice = prices.ToArray();
	}

	public static void LoadTable()
	{
		GameStatusTable table = new GameStatusTable();

		table.LoadFile(tableName, true);
	}
}
