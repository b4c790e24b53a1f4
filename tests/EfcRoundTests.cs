/*
 * Drives EFC rounds through UI messages on the test server. The first round loads stage 5001 with
 * its round label and a running timer. Holding out records a win and advances the stored round,
 * and the lobby then shows round 2 and offers stage 5002. A second test sets the round past the
 * table's last and expects a refusal message instead of a ready screen.
 */
using UnityEngine;
using Xunit;

// 15.3: the EFC rounds of the stage table, played from the lobby.
public class EfcRoundTests : ServerTest
{
	[Fact]
	public void RoundIsPlayedWithItsLabelAndTimerAndAWinOpensTheNext()
	{
		StageTests.OpenGame();
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI_EFC);
		Assert.Equal(LobbyUIManager.LobbyState.Ready, LobbyUIManager.Instance.currentState);
		Assert.Equal(5001, Stage.selectStageData.stageID);
		UIMessageManager.SendUIMessage(UIMessageID.StartGame);
		Assert.True(Engine.RunUntil(() => StageManager.Instance != null && StageManager.Instance.currentState == StageManager.StageState.Play));
		EFCTime efcTime = IngameUIManager.Instance.efcTime;
		Assert.True(efcTime.gameObject.activeSelf);
		Assert.Equal(LangPack.Get("Player_ClearRound").ToUpper() + " : 1", efcTime.roundLabel.text);
		Engine.Run(2f);
		// Two seconds in, the seconds label must have moved off zero, showing that the timer is
		// counting.
		Assert.NotEqual("00", efcTime.timerUI.secondLabel.text);
		// Held for the round's 30 seconds: won, and the server moves the player to the next round.
		Assert.True(Engine.RunUntil(() => User.myInfo.stage.efcRound == 1, 20f));
		Assert.Equal(StageManager.StageResult.Win, StageManager.Instance.result);
		UIMessageManager.SendUIMessage(UIMessageID.OnClickGoMain);
		Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance != null && StageManager.Instance == null));
		UIMessageManager.SendUIMessage(UIMessageID.ShowEFC);
		Assert.Equal(LangPack.Get("Player_ClearRound").ToUpper() + " : 2", LobbyUIManager.Instance.efcUI.roundLabel.text);
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI_EFC);
		Assert.Equal(5002, Stage.selectStageData.stageID);
	}

	[Fact]
	public void AfterTheLastRoundNoneIsOffered()
	{
		SignIn();
		EarthKeeperPopupUI.popupStack.Clear();
		OpenLobby();
		// One frame lets the lobby finish opening before any message is sent.
		Engine.Step(Engine.frameTime);
		User.myInfo.stage.efcRound = 3; // the table's three rounds won
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI_EFC);
		Assert.Equal(LangPack.Get("Efc_max_round"), ShownMessage());
	}
}
