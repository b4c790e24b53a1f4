/*
 * Signs in, opens the lobby and sends the message that shows the mission popup, then checks its
 * rows against the player's missions: the reached play-count mission offers its claim button, and
 * the wins mission shows its count and a one-of-three bar. Claiming the play-count row then waits
 * for the lobby's gold label to rise by 500, and checks the reward message and that the row
 * switches to its complete icon.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// 14.3: the mission popup the lobby opens holds a row a mission; a row's claim gives the reward.
public class MissionListTests : ServerTest
{
	[Fact]
	public void PopupRowsShowProgressAndClaimGivesTheReward()
	{
		SignIn();
		EarthKeeperPopupUI.popupStack.Clear(); // windows of earlier tests
		LobbyUIManager lobby = OpenLobby();
		Engine.Step(Engine.frameTime);
		UIMessageManager.SendUIMessage(UIMessageID.ShowMissionPopup, new object[0]);
		MissionListPopup popup = Object.FindObjectOfType<MissionListPopup>();
		MissionObject[] rows = popup.missionGrid.items.Cast<MissionObject>().ToArray();
		Assert.Equal(User.myInfo.missions.Count, rows.Length);
		MissionObject played = rows.Single(r => ((Mission)r.data).type == Mission.MissionType.playCount);
		Assert.True(played.acceptButton.gameObject.activeSelf); // 12 plays of 10
		Assert.False(played.progress.gameObject.activeSelf);
		MissionObject wins = rows.Single(r => ((Mission)r.data).type == Mission.MissionType.winCount);
		Assert.Equal("[03f302ff]1[-]/3", wins.progressText.text); // the daily wins
		// The bar is compared to three decimal places, since 1/3f is 0.333 only to that precision.
		Assert.Equal(1 / 3f, wins.progress.value, 3);
		Assert.True(wins.progress.gameObject.activeSelf);
		Assert.False(wins.acceptButton.gameObject.activeSelf);

		int gold = User.myInfo.wealth.gold;
		played.OnClickAcceptButton();
		// The reward arrives later, so frames run until the label reads the gold read just before
		// the click plus 500.
		Assert.True(Engine.RunUntil(() => lobby.goldLabel.text == (gold + 500).ToString()));
		Assert.True(((Mission)played.data).acceptReward);
		Assert.Equal(string.Format(LangPack.Get("PopupDesc_MissionGold"), 500), ShownMessage());
		Assert.True(played.completeIcon.activeSelf); // the row follows
		Assert.False(played.acceptButton.gameObject.activeSelf);
	}
}
