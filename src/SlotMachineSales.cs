using System.Collections.Generic;

/// <summary>
/// The draws on sale for the player: each slot machine's sale price until the sale ends.
/// </summary>
public class SlotMachineSales
{
	public class Sale
	{
		public int price;
		public long endTime;
	}

	public Dictionary<int, Sale> Datas = new Dictionary<int, Sale>();

	public void Update(List<JSONObject> list)
	{
		Datas.Clear();
		foreach (JSONObject data in list)
			Datas[data.GetInt("slotMachineId")] = new Sale { price = data.GetInt("price"), endTime = long.Parse(data.GetString("endTime", "0")) };
	}

	/// <summary>True while the slot machine's sale lasts.</summary>
	public bool CheckSale(int slotMachineId)
	{
		Sale sale;
		return Datas.TryGetValue(slotMachineId, out sale) && sale.endTime > Timef.timestamp;
	}
}
