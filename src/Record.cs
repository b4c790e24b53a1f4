/*
 * Keeps the player's play records, each as a total and today's count, filled from server data by
 * Update and read by Count and its named shortcuts. Update reads eleven fixed keys; a key missing
 * from the data keeps its earlier pair, so partial data changes only the records it carries.
 */
using System.Collections.Generic;

/// <summary>
/// The player's play records, each kept as a total and as today's count.
/// </summary>
public class Record : Entity
{
	/// <summary>
	/// The values index the count arrays, so total must stay 0 and daily 1.
	/// </summary>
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
		// A record never received counts 0; after winCount {total: 12, daily: 3},
		// Count("winCount", daily) reads count[1], giving 3.
		return m_counts.TryGetValue(key, out count) ? count[(int)type] : 0;
	}
	public int playCount(RecordType type) { return Count("playCount", type); }
	public int winCount(RecordType type) { return Count("winCount", type); }
	public int loseCount(RecordType type) { return Count("loseCount", type); }
	public int efcPlayCount(RecordType type) { return Count("efcPlayCount", type); }
	public int efcWinCount(RecordType type) { return Count("efcWinCount", type); }
	public int efcLoseCount(RecordType type) { return Count("efcLoseCount", type); }
	public int captureCount(RecordType type) { return Count("captureCount", type); }
	public int buyItemCount(RecordType type) { return Count("buyItemCount", type); }
	public int reinforceCount(RecordType type) { return Count("reinforceCount", type); }
	public int obtainGold(RecordType type) { return Count("obtainGold", type); }
	public int drawCount(RecordType type) { return Count("drawCount", type); }
}
