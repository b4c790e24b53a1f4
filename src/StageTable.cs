using System.Collections.Generic;

/// <summary>
/// Stages by id: world stages, EFC rounds and the PVP map (4001).
/// </summary>
public class StageTable : Lorneren.DataTable
{
	const string tableName = "stages";

	static Dictionary<int, StageData> s_stageDataList = new Dictionary<int, StageData>();
	static public Dictionary<int, StageData> stageDataList { get { return s_stageDataList; } }

	public override void InsertData(List<JSONObject> datas)
	{
		foreach (JSONObject data in datas)
		{
			// The first row of an id wins
			StageData stage = new StageData(data);
			if (!s_stageDataList.ContainsKey(stage.stageID))
				s_stageDataList.Add(stage.stageID, stage);
		}
	}

	public static void LoadTable()
	{
		s_stageDataList.Clear();

		StageTable table = new StageTable();

		table.LoadFile(tableName, true);
	}
}
