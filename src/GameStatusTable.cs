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
	}

	public static void LoadTable()
	{
		GameStatusTable table = new GameStatusTable();

		table.LoadFile(tableName, true);
	}
}
