using System.Collections.Generic;

/// <summary>
/// The unit draw machines by chip id.
/// </summary>
public class SlotMachineTable : Lorneren.DataTable
{
	const string tableName = "slotMachines";

	static Dictionary<int, LornerenData.SlotData> s_itemDataList = new Dictionary<int, LornerenData.SlotData>();
	static public Dictionary<int, LornerenData.SlotData> itemDataList { get { return s_itemDataList; } }

	public override void InsertData(List<JSONObject> datas)
	{
		foreach (JSONObject data in datas)
		{
			// The first row of an id wins
			LornerenData.SlotData slot = new LornerenData.SlotData(data);
			if (!s_itemDataList.ContainsKey(slot.id))
				s_itemDataList.Add(slot.id, slot);
		}
	}

	public static void LoadTable()
	{
		s_itemDataList.Clear();

		SlotMachineTable table = new SlotMachineTable();

		table.LoadFile(tableName, true);
	}
}
