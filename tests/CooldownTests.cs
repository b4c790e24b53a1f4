/*
 * Plays through the lobby's ready screen against the test server to check cooldowns. A friend
 * helper whose last call is too recent is not placed in the helper slot, while an older one is
 * placed and starts its own call wait once the game starts. A summon equipped for a stage starts
 * its delay timer on game start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What waits after use: a friend helper and a summon taken into a stage.</summary>
public class CooldownTests : ServerTest
{
	[Fact]
	public void FriendHelperCalledWithinADayCannotBeCalledAgain()
	{
		StageTests.OpenGame();
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI);
		User.FriendInfo boris = User.myInfo.friends.First(f => f.id == 9002), aria = User.myInfo.friends.First(f => f.id == 9001);
		UIMessageManager.SendUIMessage(UIMessageID.SelectFriendItem, boris); // called 5 h ago
		// Half a second gives any server reply time to arrive before the slot is checked as still
		// empty.
		Engine.Run(0.5f);
		Assert.Null(User.myInfo.equipSlot.helperSlot);
		UIMessageManager.SendUIMessage(UIMessageID.SelectFriendItem, aria); // called 30 h ago
		Assert.True(Engine.RunUntil(() => User.myInfo.equipSlot.helperSlot == aria));
		UIMessageManager.SendUIMessage(UIMessageID.StartGame);
		Assert.True(Engine.RunUntil(() => aria.RemainCallTime() > 0));
	}

	[Fact]
	public void SummonTakenIntoAStageCoolsDownForItsDelayTime()
	{
		StageTests.OpenGame();
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI);
		Unit golem = User.myInfo.hasUnits[105];
		UIMessageManager.SendUIMessage(UIMessageID.EquipItem, golem);
		Assert.Same(golem, User.myInfo.equipSlot.summonSlot);
		UIMessageManager.SendUIMessage(UIMessageID.StartGame);
		Assert.True(Engine.RunUntil(() => golem.RemainTime() > 0));
		// The range of 29 to 30 minutes in milliseconds allows for the time run before the check.
		Assert.InRange(golem.RemainTime(), 29 * 60 * 1000, 30 * 60 * 1000); // delayTime 30 minutes
	}
}
