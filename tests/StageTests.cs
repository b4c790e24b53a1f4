using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A stage played as the host plays it: from the lobby's messages to the result on the server.</summary>
public class StageTests : ServerTest
{
	/// <summary>The game started as the host starts it, up to the lobby, then a new guest signed in (the seed player).</summary>
	internal static void OpenGame()
	{
		User.myInfo = null;
		PlayerPrefsManager.GameSpeed = 5;
		Scenes.Register(server.Url);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Program.FirstScene);
		Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance != null));
		Engine.Step(Engine.frameTime);
		SignIn();
	}

	internal static void OpenStage(int stageId = 13)
	{
		OpenGame();
		UIMessageManager.SendUIMessage(UIMessageID.StageSelect, stageId);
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
		Assert.True(Engine.RunUntil(() => ResultScreen.instance.resultLabel.text == "Lose"));
		Assert.Equal("", ResultScreen.instance.rewardLabel.text); // the stage's rewards are not won
		UIMessageManager.SendUIMessage(UIMessageID.OnClickGoMain);
		Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance != null && StageManager.Instance == null));
	}

	/// <summary>Plays as the player does, sending the units of the equip slots and firing the base camp, to the round's end.</summary>
	internal static void PlayToTheEnd()
	{
		Assert.True(Engine.RunUntil(() =>
		{
			for (int slot = 0; slot < 3; slot++)
				UIMessageManager.SendUIMessage(UIMessageID.OnClickCreateButton, slot);
			UIMessageManager.SendUIMessage(UIMessageID.OnClickAttack);
			return StageManager.Instance.isEnd;
		}, 30f));
	}

	[Fact]
	public void WonStageMergesItsRewardsAndTheResultButtonsLeadToTheLobby()
	{
		OpenStage(); // stage 13, the next to clear: capture its 3 towers
		int gold = User.myInfo.wealth.gold, units = User.myInfo.hasUnits.Count;
		PlayToTheEnd();
		Assert.Equal(StageManager.StageResult.Win, StageManager.Instance.result);
		Assert.All(ObjectManager.Instance.towerObjects, t => Assert.Equal(TObject.CampType.Player, t.currentCamp));
		Assert.True(Engine.RunUntil(() => ResultScreen.instance.rewardLabel.text != ""));
		Assert.Equal("Win", ResultScreen.instance.resultLabel.text);
		// The round's slots, one drawn and given on top of the stage's gold and unit
		string[] slots = ResultScreen.instance.rewardLabel.text.Trim().Split('\n').Select(l => l.Trim()).ToArray();
		Assert.Equal(new[] { "unit 3", "gold 230", "gold 690", "stone 3" }, slots.Select(l => l.Trim('[', ']')));
		string drawn = slots.Single(l => l.StartsWith("["));
		Assert.Equal(gold + 230 + (drawn.StartsWith("[gold") ? int.Parse(drawn.Trim('[', ']').Split(' ')[1]) : 0), User.myInfo.wealth.gold);
		Assert.Equal(units + (drawn == "[unit 3]" ? 2 : 1), User.myInfo.hasUnits.Count);
		Assert.Equal(13, User.myInfo.stage.clearStageId);
		Assert.Equal(3, User.myInfo.stage.GetScore(13)); // no item used, no npc on the stage

		Press(UIMessageID.OnClickGoNextStage, LobbyUIManager.LobbyState.Ready);
		Assert.Equal(14, Stage.selectStageData.stageID);
		// The other buttons from the next round, each leading back to its screen
		foreach (UIMessageID button in new[] { UIMessageID.OnClickRetryStage, UIMessageID.OnClickGoWorldMap, UIMessageID.OnClickExit })
		{
			UIMessageManager.SendUIMessage(UIMessageID.StartGame);
			Assert.True(Engine.RunUntil(() => StageManager.Instance && StageManager.Instance.currentState == StageManager.StageState.Play));
			Press(button, button == UIMessageID.OnClickRetryStage ? LobbyUIManager.LobbyState.Ready : button == UIMessageID.OnClickGoWorldMap ? LobbyUIManager.LobbyState.Map : LobbyUIManager.LobbyState.Main);
		}
		Assert.Equal(14, Stage.selectStageData.stageID);
	}

	static void Press(UIMessageID button, LobbyUIManager.LobbyState state)
	{
		UIMessageManager.SendUIMessage(button);
		Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance && !StageManager.Instance));
		Engine.Run(0.1f);
		Assert.Equal(state, LobbyUIManager.Instance.currentState);
	}
}
