using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>What waits after use: a friend helper and a summon taken into a stage, and the stars.</summary>
public class CooldownTests : ServerTest
{
	[Fact]
	public void FriendHelperCalledWithinADayCannotBeCalledAgain()
	{
		StageTests.OpenGame();
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI);
		User.FriendInfo boris = User.myInfo.friends.First(f => f.id == 9002), aria = User.myInfo.friends.First(f => f.id == 9001);
		UIMessageManager.SendUIMessage(UIMessageID.SelectFriendItem, boris); // called 5 h ago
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
		Assert.InRange(golem.RemainTime(), 29 * 60 * 1000, 30 * 60 * 1000); // delayTime 30 minutes
	}

	[Fact]
	public void StarsRefillOnTheServerAsTimePasses()
	{
		SignIn();
		Wealth wealth = User.myInfo.wealth;
		Assert.True(Wait(cb => Wealth.BuyProduct(3, cb)).GetBoolean("success")); // 100 gold for a star
		Assert.Equal(4, wealth.star);
		Assert.InRange(wealth.RemainTime(), 1, 15 * 60 * 1000);
		// A quarter of an hour passes on the server.
		JsonObject player = server.store.players[User.myInfo.id];
		player["_nextStar"] = (long)GameServerStub.J.Num(player["_nextStar"]) - 15 * 60 * 1000;
		Wait(cb => User.RequestEntity("user", -1, new object[] { "wealth" }, null, cb));
		Assert.Equal(5, wealth.star);
		Assert.Equal(0, wealth.RemainTime());
	}
}
