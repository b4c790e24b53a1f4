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
}
