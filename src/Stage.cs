/// <summary>
/// The stage the player is about to play; the scenes read it when they load.
/// </summary>
public static class Stage
{
	static StageData s_selectStageData;
	public static StageData selectStageData { get { return s_selectStageData; } }

	public static void SelectStage(StageData stageData)
	{
		s_selectStageData = stageData;
	}

	/// <summary>
	/// A world stage opens once the one before it is cleared; user null is the player.
	/// </summary>
	public static bool isLock(int stageId, User.UserInfo user)
	{
		return stageId > (user ?? User.myInfo).stage.clearStageId + 1;
	}

	public static bool ValidStage(int stageId, User.UserInfo user)
	{
		return StageTable.stageDataList.ContainsKey(stageId) && !isLock(stageId, user);
	}
}
