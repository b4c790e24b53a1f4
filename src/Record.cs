using System.Collections.Generic;

/// <summary>
/// The player's play records, each kept as a total and as today's count.
/// </summary>
public class Record : Entity
{
	public enum RecordType
	{
		total,
		daily,
	}

	Dictionary<string, int[]> m_counts = new Dictionary<string, int[]>();

	public override void Update(JSONObject data)
	{
		foreach (string key in new[] { "playCount", "winCount", "loseCount", "efcPlayCount", "efcWinCount", "efcLoseCount",
			"captureCount", "reinforceCount", "obtainGold", "buyItemCount", "drawCount" })
		{
			JSONObject count = data.GetJSONObject(key);
			if (count != null)
				m_counts[key] = new int[] { count.GetInt("total"), count.GetInt("daily") };
		}
	}

	public int Count(string key, RecordType type)
	{
		int[] count;
		return m_counts.TryGetValue(key, out count) ? count[(int)type] : 0;
	}
}
