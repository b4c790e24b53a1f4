using UnityEngine;
using Xunit;

/// <summary>A stage played as the host plays it: from the lobby's messages to the result on the server.</summary>
public class StageTests : ServerTest
{
	static void OpenStage()
	{
		User.myInfo = null;
		PlayerPrefsManager.GameSpeed = 5;
		Scenes.Register(server.Url);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Program.FirstScene);
		Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance != null));
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI);
		UIMessageManager.SendUIMessage(UIMessageID.StartGame);
		Assert.True(Engine.RunUntil(() => StageManager.Instance != null && StageManager.Instance.currentState == StageManager.StageState.Play));
	}

	[Fact]
	public void UndefendedStageIsLostAndTheResultReachesTheServer()
	{
		OpenStage();
		int lost = User.myInfo.userRecord.loseCount(Record.RecordType.total);
		Assert.Equal(4, User.myInfo.wealth.star);
		Assert.True(Engine.RunUntil(() => StageManager.Instance.isEnd, 30f));
		Assert.Equal(StageManager.StageResult.Lose, StageManager.Instance.result);
		Assert.True(Engine.RunUntil(() => User.myInfo.userRecord.loseCount(Record.RecordType.total) == lost + 1 && ResultScreen.instance.gameObject.activeSelf));
		UIMessageManager.SendUIMessage(UIMessageID.OnClickGoMain);
		Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance != null && StageManager.Instance == null));
	}
}
