/*
 * Plays a stage against the test server and presses its controls by UI message, as the HUD would.
 * OpenStage loads the first scene, signs in a fresh player, clears the item slots the device kept,
 * sends the ready-screen picks and waits for the Play state. Each test then uses Send, which steps
 * a zero-length frame so a message's effects show before the next assert, and WaitEnemy, which
 * waits for a live front enemy left of a given x. The checks read the camp's resource, charge and
 * level, the units on the field, hit points and the stage's sub-states.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle's controls and items, sent as the host sends them during a stage.</summary>
public class BattleControlTests : ServerTest
{
	/// <summary>
	/// Properties, not fields, so each use reads the manager and camp of the stage the current test
	/// loaded.
	/// </summary>
	static ObjectManager om { get { return ObjectManager.Instance; } }
	static BaseCampObjectData camp { get { return om.playerBaseCamp.baseCampObjectData; } }

	/// <summary>A stage in play, taking along what is picked on the ready screen.</summary>
	static void OpenStage(System.Func<object[]> picks = null)
	{
		User.myInfo = null;
		// Speed 5 and a manual hero are what the speed test's play_x50 check and the aura timings
		// count on.
		PlayerPrefsManager.GameSpeed = 5;
		PlayerPrefsManager.IsAuto = false;
		Scenes.Register(server.Url);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Program.FirstScene);
		Assert.True(Engine.RunUntil(() => LobbyUIManager.Instance != null));
		// A new player each time: the device's own would run out of stars.
		Engine.Step(0f);
		SignIn();
		UIMessageManager.SendUIMessage(UIMessageID.ShowGameReadyUI);
		// The device keeps the last picks.
		foreach (Item item in User.myInfo.equipSlot.itemSlots.Where(i => i != null).ToArray())
			UIMessageManager.SendUIMessage(UIMessageID.ClearItem, item);
		// picks is a function so it runs only after SignIn, once User.myInfo holds the player's
		// items; products and friends go to the friend slot, anything else is equipped.
		foreach (object pick in picks != null ? picks() : new object[0])
			UIMessageManager.SendUIMessage(pick is ProductData || pick is User.FriendInfo ? UIMessageID.SelectFriendItem : UIMessageID.EquipItem, pick);
		UIMessageManager.SendUIMessage(UIMessageID.StartGame);
		Assert.True(Engine.RunUntil(() => StageManager.Instance != null && StageManager.Instance.currentState == StageManager.StageState.Play));
	}

	static void Send(UIMessageID id, params object[] param)
	{
		UIMessageManager.SendUIMessage(id, param);
		// A zero-length step lets the message's effects land before the caller asserts.
		Engine.Step(0f);
	}

	static UnitObject WaitEnemy(float nearX = 99f)
	{
		// The default 99 only requires x below 99; a smaller nearX waits until the enemy has come
		// further left.
		Assert.True(Engine.RunUntil(() => om.firstEnemyUnit != null && om.firstEnemyUnit.isLive && om.firstEnemyUnit.cachedTransform.position.x < nearX));
		return om.firstEnemyUnit;
	}

	[Fact]
	public void AttackHitsTheFrontEnemyAndAFullGaugeFiresTheSpecialAttack()
	{
		OpenStage();
		UnitObject enemy = WaitEnemy();
		int hp = enemy.objectData.currentHitPoint;
		camp.currentResource = 100f;
		// One attack takes camp.attack off the front enemy, spends 20 resource (100 → 80), adds 20
		// to the charge and disables the button while it cools down.
		Send(UIMessageID.OnClickAttack);
		Assert.Equal(hp - camp.attack, enemy.objectData.currentHitPoint);
		Assert.Equal(20f, camp.currentAttackCharge);
		Assert.Equal(80f, camp.currentResource);
		Assert.False(IngameUIManager.Instance.attackButton.GetComponent<UIButton>().isEnabled);

		// Cooling down: the attack fails and the button says so.
		Send(UIMessageID.OnClickAttack);
		Assert.Equal(20f, camp.currentAttackCharge);
		Assert.True(IngameUIManager.Instance.attackButton.attackFailImg.IsPlaying);

		Assert.True(Engine.RunUntil(() => om.playerBaseCamp.currentState == BaseCampObject.StateType.Idle));
		// A full charge of 100 turns the next attack into the special attack; the frame step lets
		// the button show its full sprite.
		camp.currentAttackCharge = 100f;
		camp.currentResource = 100f;
		Engine.Step(Engine.frameTime);
		Assert.Equal("btn_attack_full", IngameUIManager.Instance.attackButton.buttonImg.GetComponent<UISprite>().spriteName);
		UnitObject[] enemies = om.activeEnemyUnitList.Where(u => u.isLive).ToArray();
		int[] hps = enemies.Select(u => u.objectData.currentHitPoint).ToArray();
		Send(UIMessageID.OnClickAttack);
		Assert.Equal(0f, camp.currentAttackCharge);
		// Both sides are clamped at 0 because an enemy with fewer hit points than specialAttack
		// can end below zero.
		for (int i = 0; i < enemies.Length; i++)
			Assert.Equal(System.Math.Max(hps[i] - camp.specialAttack, 0), System.Math.Max(enemies[i].objectData.currentHitPoint, 0));
	}

	[Fact]
	public void CreateButtonSendsTheSlotsUnitForItsResource()
	{
		OpenStage();
		camp.currentResource = 100f;
		Unit slot = User.myInfo.equipSlot.unitSlots[0];
		Send(UIMessageID.OnClickCreateButton, 0);
		Assert.Equal(slot.unitID, Assert.Single(om.activePlayerUnitList, u => u != om.playerHero).unitItem.unitID);
		// Slot 0's unit is the only one besides the hero, and its spendResource comes off the 100.
		Assert.Equal(100f - slot.unitData.spendResource, camp.currentResource);
		// The slot cools down before it sends again.
		Send(UIMessageID.OnClickCreateButton, 0);
		Assert.Single(om.activePlayerUnitList, u => u != om.playerHero);
	}

	[Fact]
	public void LevelUpCostsHalfTheResourceCapAndDoublesIt()
	{
		OpenStage();
		// At level 0 the cap is 100, so a level costs 50: 49 is refused and the upgrade button
		// stays hidden, while 50 buys level 1, empties the resource and doubles the cap to 200.
		camp.currentResource = 49f;
		Engine.Step(0f);
		Send(UIMessageID.OnClickLevelUp);
		Assert.Equal(0, camp.currentLevel);
		Assert.False(IngameUIManager.Instance.statusUI.upgradeButtonObject.activeSelf);
		camp.currentResource = 50f;
		Engine.Step(0f);
		Assert.True(IngameUIManager.Instance.statusUI.upgradeButtonObject.activeSelf);
		Send(UIMessageID.OnClickLevelUpNoSound);
		Assert.Equal(1, camp.currentLevel);
		Assert.Equal(200, camp.GetMaxResource());
		Assert.Equal(0f, camp.currentResource);
		Assert.False(IngameUIManager.Instance.statusUI.upgradeButtonObject.activeSelf);
	}

	[Fact]
	public void PauseFreezesTheFieldUntilResumed()
	{
		OpenStage();
		UnitObject enemy = WaitEnemy();
		Send(UIMessageID.OnClickPause);
		Assert.Equal(StageManager.StageState.Pause, StageManager.Instance.currentState);
		Assert.False(IngameUIManager.Instance.attackButton.GetComponent<UIButton>().isEnabled);
		float x = enemy.cachedTransform.position.x, time = om.playerBaseCamp.activeTimer;
		camp.currentResource = 100f;
		// Paused, the attack is ignored: the charge stays 0 and neither the enemy nor the camp
		// timer moves.
		Send(UIMessageID.OnClickAttack);
		Engine.Run(0.5f);
		Assert.Equal(x, enemy.cachedTransform.position.x);
		Assert.Equal(time, om.playerBaseCamp.activeTimer);
		Assert.Equal(0f, camp.currentAttackCharge);
		Send(UIMessageID.OnClickPause);
		Assert.Equal(StageManager.StageState.Play, StageManager.Instance.currentState);
		Assert.True(IngameUIManager.Instance.attackButton.GetComponent<UIButton>().isEnabled);
		Engine.Run(0.5f);
		Assert.True(enemy.cachedTransform.position.x < x);
	}

	[Fact]
	public void SkillButtonUsesTheHerosRuneOnEnemiesInRange()
	{
		OpenStage();
		HeroObject hero = om.playerHero;
		Assert.Equal(new[] { 8001, 8002 }, User.myInfo.heroSlot.equipRune.Select(r => r.runeId));
		Assert.Equal(User.myInfo.heroSlot.unitID, hero.unitItem.unitID);
		// Waits until the enemy is within 6 units right of the hero, so the rune's skill has it in
		// range.
		UnitObject enemy = WaitEnemy(hero.cachedTransform.position.x + 6f);
		Rune fire = User.myInfo.heroSlot.equipRune[0];
		int hp = enemy.objectData.currentHitPoint;
		Send(UIMessageID.OnClickSkillButton, fire);
		Assert.True(enemy.objectData.currentHitPoint < hp);
		// Cooling down: no second blast.
		hp = enemy.objectData.currentHitPoint;
		Send(UIMessageID.OnClickSkillButton, fire);
		Assert.Equal(hp, enemy.objectData.currentHitPoint);
		Assert.Equal("btn_fail", SoundManager.instance.lastSound[(int)SoundManager.SoundType.effect]);
	}

	[Fact]
	public void SummonAndFriendSummonSendTheirUnits()
	{
		OpenStage(() => new object[] { User.myInfo.hasUnits[105], ProductTable.GetProductData(10) });
		Send(UIMessageID.OnClickSummon);
		Send(UIMessageID.OnClickFriendSummon);
		// Sorted so the check does not depend on the order the units were sent in; the hero is
		// left out.
		Assert.Equal(new[] { 1, 2, 3, 4001 }, om.activePlayerUnitList.Where(u => u != om.playerHero).Select(u => u.unitItem.unitID).OrderBy(i => i));
	}

	[Fact]
	public void FriendSummonSendsTheFriendsTeam()
	{
		OpenStage(() => new object[] { User.myInfo.friends.First(f => f.id == 9001) });
		Send(UIMessageID.OnClickFriendSummon);
		Assert.Equal(new[] { 2, 3 }, om.activePlayerUnitList.Where(u => u != om.playerHero).Select(u => u.unitItem.unitID).OrderBy(i => i));
	}

	[Fact]
	public void SpeedAndAutoButtonsChangeTheBattleInPlay()
	{
		OpenStage();
		IngameUIManager hud = IngameUIManager.Instance;
		Assert.Equal("play_x50", hud.timeScaleButton.GetComponent<SpeedSettingButton>().valueSprite.spriteName);
		Assert.Equal(5f, Time.timeScale);
		// Speed 10 opens at stage 15: the player's next speed is 1.
		hud.timeScaleButton.GetComponent<SpeedSettingButton>().OnClickButton();
		Engine.Step(0f);
		Assert.Equal("play_x10", hud.timeScaleButton.GetComponent<SpeedSettingButton>().valueSprite.spriteName);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(om.playerHero.isAuto);
		hud.GetComponent<AutoSettingButton>().OnClickButton();
		Engine.Step(0f);
		Assert.Equal("auto_on", hud.GetComponent<AutoSettingButton>().autoButton.normalSprite);
		Assert.True(om.playerHero.isAuto);
	}

	[Fact]
	public void FireballNukeAndWindStormHitTheEnemyAndAreRecorded()
	{
		// The wind storm is picked as a new Item, not the one the seed holds.
		OpenStage(() => new object[] { User.myInfo.hasItems[1], User.myInfo.hasItems[2], new Item(-1, 3, 0) });
		UnitObject enemy = WaitEnemy();
		int hp = enemy.objectData.currentHitPoint;
		Send(UIMessageID.OnClickItemUse, User.myInfo.hasItems[1]);
		Engine.Run(0.2f);
		// Each ball that lands on it burns the item's value.
		Assert.True(enemy.objectData.currentHitPoint <= hp - 100);

		WaitEnemy();
		// Live units on both sides, with their hit points taken before the nuke, since it can hit
		// either side.
		UnitObject[] units = om.activePlayerUnitList.Concat(om.activeEnemyUnitList).Where(u => u.isLive).ToArray();
		int[] hps = units.Select(u => u.objectData.currentHitPoint).ToArray();
		Send(UIMessageID.OnClickItemUse, User.myInfo.hasItems[2]);
		Engine.Run(0.35f);
		Assert.True(IngameUIManager.Instance.whiteScreen.alpha > 0f);
		// Four in five units on the field take the blast, at random.
		Assert.Contains(Enumerable.Range(0, units.Length), i => units[i].objectData.currentHitPoint <= hps[i] - System.Math.Min(hps[i], 500));

		enemy = WaitEnemy();
		hp = enemy.objectData.currentHitPoint;
		Send(UIMessageID.OnClickItemUse, new Item(-1, 3, 0));
		// The storm appears and is gone again before its damage is read: 5 from this enemy.
		Assert.True(Engine.RunUntil(() => om.playerWindStorm != null));
		Assert.True(Engine.RunUntil(() => om.playerWindStorm == null));
		Assert.Equal(hp - 5, enemy.objectData.currentHitPoint);
		// The three ids in the order used; the new Item for the wind storm is recorded by its id
		// 3.
		Assert.Equal(new[] { 1, 2, 3 }, StageManager.Instance.useItemId);
	}

	[Fact]
	public void StopTimeAndAurasLastTheirItemsTime()
	{
		OpenStage();
		UnitObject enemy = WaitEnemy();
		camp.currentResource = 100f;
		Send(UIMessageID.OnClickCreateButton, 0);
		UnitObject unit = om.activePlayerUnitList.Last();
		int attack = unit.objectData.attack;
		foreach (int id in new[] { 4, 5, 6 })
			Send(UIMessageID.OnClickItemUse, new Item(-1, id, 0));
		// Items 4, 5 and 6 set all three sub-states; while they last the unit's attack is doubled
		// and its reduceDamage is 80.
		Assert.True(StageManager.Instance.CheckSubState(StageManager.StageSubState.PlayerBlizzard | StageManager.StageSubState.PlayerAttackAura | StageManager.StageSubState.PlayerDefenceAura));
		Assert.Equal(attack * 2, unit.objectData.attack);
		Assert.Equal(80, unit.unitObjData.reduceDamage);
		float x = enemy.cachedTransform.position.x;
		Engine.Run(0.8f);
		// The enemy stays frozen through 0.8 s and moves again by 1.2 s, when only the two auras
		// are left.
		Assert.Equal(x, enemy.cachedTransform.position.x);
		Engine.Run(0.4f);
		Assert.True(enemy.cachedTransform.position.x < x);
		Assert.Equal(StageManager.StageSubState.PlayerAttackAura | StageManager.StageSubState.PlayerDefenceAura, StageManager.Instance.currentSubState);
		Engine.Run(1f);
		// By 2.2 s the auras are over too and the unit's stats are back to their values before the
		// items.
		Assert.Equal(StageManager.StageSubState.None, StageManager.Instance.currentSubState);
		Assert.Equal(attack, unit.objectData.attack);
		Assert.Equal(0, unit.unitObjData.reduceDamage);
	}

	[Fact]
	public void AnAuraUsedAgainAfterTheRoundEndedKeepsItsWholeTime()
	{
		OpenStage();
		Send(UIMessageID.OnClickItemUse, new Item(-1, 5, 0)); // 2 s at speed 5
		Engine.Run(1f);
		// Losing ends the round while the first aura has 1 s left.
		StageManager.Instance.Lose();
		Send(UIMessageID.OnClickItemUse, new Item(-1, 5, 0));
		// At 2.5 s the first aura's 2 s are over; the sub-state stays because the second use
		// counts its whole 2 s from when it was used.
		Engine.Run(1.5f); // past the first aura's end
		Assert.True(StageManager.Instance.CheckSubState(StageManager.StageSubState.PlayerAttackAura));
	}
}
