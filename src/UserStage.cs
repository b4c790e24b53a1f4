using System.Collections.Generic;

/// <summary>
/// The player's way over the world map: the last stage cleared, the stage picked, the stages whose
/// bonus npc has been won, and the score of each stage played.
/// </summary>
public class UserStage : Entity
{
	public int clearStageId;
	public int currentStageId;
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

	public override void Update(JSONObject data)
	{
		if (data.Get("clearStageId") != null) clearStageId = data.GetInt("clearStageId");
		if (data.Get("currentStageId") != null) currentStageId = data.GetInt("currentStageId");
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
