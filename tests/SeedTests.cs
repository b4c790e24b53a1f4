/*
 * Starts a stage with the seed player's held items 3, 4 and 5 equipped in place of whatever the
 * ready screen had, uses each once play begins, and checks the wind storm object and the blizzard
 * and attack-aura sub states. After the stage ends, the held counts reach zero and gold is
 * unchanged, so the items were used from stock and none were bought.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What the seed (stubs/server/seed.json) gives the host to play with: items 3-5 held.</summary>
public class SeedTests : ServerTest
{
	[Fact]
	public void HeldWindStormStopTimeAndAttackAuraAreUsedFromStock()
	{
		StageTests.OpenGame();
		int gold = User.myInfo.wealth.gold;
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI);
		// ToArray snapshots the non-null slots before any ClearItem message is sent.
		foreach (Item item in User.myInfo.equipSlot.itemSlots.Where(i => i != null).ToArray())
			UIMessageManager.SendUIMessage(UIMessageID.ClearItem, item);
		Item[] held = { User.myInfo.hasItems[3], User.myInfo.hasItems[4], User.myInfo.hasItems[5] };
		foreach (Item item in held)
			UIMessageManager.SendUIMessage(UIMessageID.EquipItem, item);
		UIMessageManager.SendUIMessage(UIMessageID.StartGame);
		Assert.True(Engine.RunUntil(() => StageManager.Instance != null && StageManager.Instance.currentState == StageManager.StageState.Play));
		foreach (Item item in held)
			UIMessageManager.SendUIMessage(UIMessageID.OnClickItemUse, item);
		Assert.True(Engine.RunUntil(() => ObjectManager.Instance.playerWindStorm != null));
		Assert.True(StageManager.Instance.CheckSubState(StageManager.StageSubState.PlayerBlizzard | StageManager.StageSubState.PlayerAttackAura));
		Assert.True(Engine.RunUntil(() => StageManager.Instance.isEnd, 30f));
		Assert.True(Engine.RunUntil(() => held.All(i => i.hasCount == 0)));
		Assert.Equal(gold, User.myInfo.wealth.gold); // none bought
	}
}
