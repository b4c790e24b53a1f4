using System.Collections.Generic;

/// <summary>
/// Shared data rows of the game.
/// </summary>
public class LornerenData
{
	/// <summary>
	/// One draw machine (a recruit "chip"): its price and the units or runes it draws from.
	/// </summary>
	public class SlotData
	{
		public int id;
		public Wealth.WealthType priceType;
		public int priceValue;

		public SlotData(JSONObject data)
		{
			id = data.GetInt("id");
			priceType = Util.Parse<Wealth.WealthType>(data.GetString("priceType", string.Empty));
			priceValue = data.GetInt("priceValue");
		}
	}
}
