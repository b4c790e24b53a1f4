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

	[Fact]
	public void StageMapHasItsSkySunAndDriftingCloudsAndTheCameraPansWithinIt()
	{
		PlayerPrefsManager.IsAuto = true; // the hero on auto: a drag pans the camera
		try
		{
			OpenStage(); // stage 13: map type 0, 0 to 30
			Transform background = MapManager.Instance.transform.Find("Background"), sky = MapManager.Instance.transform.Find("Sky");
			float width = background.GetComponentsInChildren<SpriteRenderer>().Sum(s => s.bounds.size.x);
			Assert.Equal(10, background.GetComponentsInChildren<SpriteRenderer>().Length); // blank art: every strip loads
			Assert.Equal(width / 10, sky.GetComponentsInChildren<MeshRenderer>().Single().transform.localScale.x, 3);
			Assert.Equal(width / 2, sky.GetComponentInChildren<SunObject>().transform.localPosition.x, 3);
			CloudObject[] clouds = sky.GetComponentsInChildren<CloudObject>();
			Assert.Equal((int)(width * 1.5f / 5f), clouds.Length);
			float x = clouds[0].transform.localPosition.x;

			CameraManObject camera = CameraManObject.Instance;
			Assert.Equal(new Vector3(7.1f, 3.2f, 0f), camera.cachedTransform.position); // the stage's left end, 1136 x 640 at 80 pixels a metre
			for (int i = 0; i < 10; i++)
			{
				Input.Touch(800 - 20 * i, 400); // dragged left
				Engine.Step(Engine.frameTime);
			}
			Input.Release();
			Engine.Run(1f);
			Assert.Equal(30f - 7.1f, camera.cachedTransform.position.x, 3); // held at the right end
			Assert.True(clouds[0].transform.localPosition.x > x);
		}
		finally
		{
			PlayerPrefsManager.IsAuto = false; // kept in a static for the next test
		}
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
