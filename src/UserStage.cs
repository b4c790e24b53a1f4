using System.Collections.Generic;

/// <summary>
/// The player's way over the world map: the last stage cleared, the stage picked, the stages whose
/// bonus npc has been won, and the score of each stage played.
/// </summary>
public class UserStage : Entity
{
	public int clearStageId;
	public int currentStageId;
	/// <summary>The round of the endless mode the player is on, from 0.</summary>
	public int efcRound;
	public List<int> gmSuccessStageIds = new List<int>();
	Dictionary<int, int> m_scores = new Dictionary<int, int>();

	public StageData currentWorldMapStageData
	{
		get
		{
			StageData stageData;
			StageTable.stageDataList.TryGetValue(currentStageId, out stageData);
			return stageData;
		}
	}

	/// <summary>The endless mode's stage of the player's round: the round-th EFC stage of the table.</summary>
	public StageData currentEFCStageData
	{
		get
		{
			int round = 0;
			foreach (StageData stageData in StageTable.stageDataList.Values)
			{
				if (stageData.stageType == StageData.StageType.EFC && round++ == efcRound)
					return stageData;
			}
			return null;
		}
	}

	/// <summary>True when the table has no stage for the player's round.</summary>
	public bool isMaxRound
	{
		get { return currentEFCStageData == null; }
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("clearStageId") != null) clearStageId = data.GetInt("clearStageId");
		if (data.Get("currentStageId") != null) currentStageId = data.GetInt("currentStageId");
		if (data.Get("efcRound") != null) efcRound = data.GetInt("efcRound");
		if (data.Get("efcCalc") != null) EFC.isCalc = data.GetBoolean("efcCalc");
		if (data.Get("gmSuccessStageIds") != null) gmSuccessStageIds = data.GetIntList("gmSuccessStageIds");
		List<JSONObject> scores = data.GetJSONList("scores");
		if (scores != null)
		{
			m_scores.Clear();
			foreach (JSONObject score in scores)
				m_scores[score.GetInt("id")] = score.GetInt("score");
		}
	}

	/// <summary>
	/// The stars won on the stage; 0 before it is cleared.
	/// </summary>
	public int GetScore(int stageId)
	{
		int score;
		m_scores.TryGetValue(stageId, out score);
		return score;
	}

	public void SelectWorldMapStage(int stageId)
	{
		currentStageId = stageId;
	}
}
