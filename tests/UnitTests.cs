/*
 * Plays units on stage 1 without a server. The constructor initialises GameConfig, makes a user
 * with id 1, selects stage 1, creates StageManager, EffectObjectPool and ObjectManager, and runs
 * Init as a coroutine for 0.3 s. Put respawns a unit from the player or enemy base camp at an x.
 * State and HP read the unit's FSM state and hit points, and Status builds a status attribute.
 * Each test steps Engine frames and checks hit points, positions, FSM states or speeds.
 */
using UnityEngine;
using Xunit;

// C3-C5: units, their weapons and statuses in frames, on stage 1 (x 0-30, towers at 7.5, 15, 22.5)
// as ObjectManager sets it up and respawns units.
public class UnitTests : EngineTest
{
	readonly ObjectManager om;

	public UnitTests()
	{
		GameConfig.Instance.Init();
		User.myInfo = new User.UserInfo(JSONObject.Parse("{\"id\":1}"));
		Stage.SelectStage(StageTable.stageDataList[1]);
		Make<StageManager>();
		Make<EffectObjectPool>();
		om = Make<ObjectManager>();
		// Run as a coroutine and then stepped for 0.3 s, so the stage set up by Init is in place
		// before a test puts units.
		om.StartCoroutine(om.Init(Stage.selectStageData));
		Engine.Run(0.3f);
	}

	UnitObject Put(int id, float x, bool enemy = false)
	{
		// The camp passed decides the side; Unit is made from the id alone.
		return om.RespawnUnit(enemy ? om.enemyBaseCamp : om.playerBaseCamp, new Unit(id), x);
	}

	static FSM_STATE State(UnitObject unit) { return unit.m_fsm.currStateID; }
	static int HP(TObject o) { return o.objectData.currentHitPoint; }

	static EKSkillDataWrapper.AttributeWrapper Status(string name, int power, int applyPower, EKApplyType type, float value = 0f)
	{
		// Wraps an Attribute aimed at the enemy group, forward, with the given name, power,
		// applyPower and apply type. Value goes in as the wrapper's last argument, and the tests
		// pass the seconds of a timed status there.
		return new EKSkillDataWrapper.AttributeWrapper(new EKSkillData.Attribute(name, 100, power, applyPower, type, EKTargetGroup.Enemy, EKTargetType.Foward, 1f, 1f, EffectType.None, SoundManager.characterSoundName.none), 0, value);
	}

	[Fact]
	public void UnitsWalkMeetAndTheirThrowAndHitTakeHitPoints()
	{
		// The rifleman at 10 walks right and the scout at 14 walks left. After 2 s both have moved
		// toward each other and each is below its full 120 or 80 HP.
		UnitObject rifle = Put(1, 10f), scout = Put(1001, 14f, true);
		Engine.Run(2f);
		Assert.True(rifle.centerXPos > 10f && scout.centerXPos < 14f);
		Assert.True(HP(scout) < 80); // the rifleman's thrown bullet
		Assert.True(HP(rifle) < 120); // the scout's hit event
	}

	[Fact]
	public void TheFlamethrowerAndTheJuggernautAttack()
	{
		UnitObject flamer = Put(4, 10f), juggernaut = Put(1003, 14f, true);
		int flamerHP = HP(flamer), juggernautHP = HP(juggernaut);
		Assert.True(Engine.RunUntil(() => HP(flamer) < flamerHP && HP(juggernaut) < juggernautHP));
	}

	[Fact]
	public void AnAttackOfAUnitWithoutSoundsPlaysNoSoundNamedNone()
	{
		UnitObject rifle = Put(1, 10f), scout = Put(1001, 13f, true);
		// Each of 45 frames is checked, so one attack frame that plays the sound name "none" fails
		// the test.
		for (int i = 0; i < 45; ++i)
		{
			Engine.Step(Engine.frameTime);
			Assert.NotEqual("none", SoundManager.instance.lastSound[(int)SoundManager.SoundType.character]);
		}
		Assert.True(HP(scout) < 80 && HP(rifle) < 120); // both attacked
	}

	[Fact]
	public void AMedicHealsAWoundedAlly()
	{
		// Past the last tower: the medic (a Special unit) heads for no tower; the enemy camp is in its reach.
		Put(5, 24f);
		// The ally is set to 50 of 120 HP. A heal of 8% (9.6) or 24% (28.8) rounds to 60 or 79.
		UnitObject ally = Put(1, 23.5f);
		ally.objectData.SetCurrentHitPoint(50);
		Engine.Run(0.5f);
		Assert.Contains(HP(ally), new[] { 60, 79 }); // 8% of 120, or the special's 24%
	}

	[Fact]
	public void AThrownBulletArcsAndHitsEveryEnemyInItsArea()
	{
		om.bulletGuideLines.Add(new ObjectManager.BulletGuidLineInfo(0, "", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f))));
		UnitObject ranger = Put(5002, 12f), a = Put(1001, 20f, true), b = Put(1001, 20.6f, true);
		a.SetPause(true);
		b.SetPause(true);
		WeaponObject special = ranger.weapons[1];
		special.ThrowWeapon(a);
		BulletObject bullet = special.bulletObjects[0];
		float top = 0f;
		// At most 60 frames while the bullet is thrown; top keeps its highest y.
		for (int i = 0; i < 60 && bullet.CurrentState == BulletObject.BulletState.Throw; ++i)
		{
			Engine.Step(Engine.frameTime);
			top = Mathf.Max(top, bullet.cachedTransform.position.y);
		}
		// A peak over 1 above a's centre shows the arc. b, 0.6 further on, also drops to 0 HP: the
		// hit covers an area.
		Assert.True(top > a.GetCenterPosition().y + 1f);
		Assert.Equal(0, HP(a));
		Assert.Equal(0, HP(b));
	}

	[Fact]
	public void APowerfulHitKnocksAUnitBackAndItWalksOn()
	{
		UnitObject unit = Put(1, 5f);
		Engine.Run(0.1f);
		float x = unit.centerXPos;
		// A hit of 1 with the second flag set, the powerful hit. After 0.55 s the unit stands 1
		// back, and 0.3 s later it walks again.
		unit.OnDamage(1, true, false, false);
		Engine.Run(0.55f);
		Assert.Equal(x - 1f, unit.centerXPos, 3);
		Engine.Run(0.3f);
		Assert.Equal(FSM_STATE.FSM_STATE_ID_MOVE, State(unit));
	}

	[Fact]
	public void ADefenderIsNotStaggered()
	{
		UnitObject shield = Put(2, 10f);
		Put(1001, 11.5f, true);
		// The scout at 11.5 puts the shield unit into its defense state before the hit.
		Assert.True(Engine.RunUntil(() => State(shield) == FSM_STATE.FSM_STATE_ID_DEFENSE));
		shield.OnDamage(1, false, false, false);
		Assert.Equal(FSM_STATE.FSM_STATE_ID_DEFENSE, State(shield));
	}

	[Fact]
	public void AHitCutsAnAttackOnlyBeforeItsSuperArmour()
	{
		UnitObject rifle = Put(1, 24f); // the enemy camp in its reach
		// At 24 the rifleman attacks the enemy camp. The hit lands one frame into the attack, so
		// the attack is cut.
		Assert.True(Engine.RunUntil(() => State(rifle) == FSM_STATE.FSM_STATE_ID_ATTACK || State(rifle) == FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK));
		Engine.Step(Engine.frameTime);
		rifle.OnDamage(1, false, false, false);
		Engine.Run(0.2f);
		Assert.Equal(FSM_STATE.FSM_STATE_ID_HIT, State(rifle)); // the attack's own end (to idle) did not run
		Engine.Run(0.5f);
		// The camp keeps all 1000 HP.
		Assert.Equal(1000, HP(om.enemyBaseCamp)); // the cut attack threw nothing

		// 0.15 s into a later attack the same hit no longer changes the state.
		Assert.True(Engine.RunUntil(() => State(rifle) == FSM_STATE.FSM_STATE_ID_ATTACK));
		Engine.Run(0.15f);
		rifle.OnDamage(1, false, false, false);
		Assert.Equal(FSM_STATE.FSM_STATE_ID_ATTACK, State(rifle));
	}

	[Fact]
	public void ADeadUnitRefusesOtherInputsAndGoesBackToItsPool()
	{
		UnitObject unit = Put(1, 3f);
		// 999 damage kills the unit. The MOVE sent next is refused, so both the state and the last
		// message stay DIE.
		unit.OnDamage(999, false, false, false);
		CFSM.SendFSMMessage(unit, FSM_INPUT.FSM_INPUT_ID_MOVE);
		Assert.Equal(FSM_STATE.FSM_STATE_ID_DIE, State(unit));
		Assert.Equal(FSM_INPUT.FSM_INPUT_ID_DIE, unit.currFSMMsg.m_nInputID);
		// After 1.2 s the unit is inactive and off the active list. Put hands back the same
		// object, taken from the pool.
		Engine.Run(1.2f);
		Assert.False(unit.isActive);
		Assert.DoesNotContain(unit, om.activePlayerUnitList);
		Assert.Same(unit, Put(1, 3f));
	}

	[Fact]
	public void BurnTicksEachSecondAndEnds()
	{
		UnitObject unit = Put(1, 3f);
		unit.ApplyStatus("tower_fire", Status("debuff_Burn", 0, 2, EKApplyType.Time, 5f));
		Engine.Run(0.1f);
		// 120 drops to 115 at once and to 110 a second later, then stays at 110 for two more
		// seconds.
		Assert.Equal(115, HP(unit));
		Engine.Run(1f);
		Assert.Equal(110, HP(unit));
		Engine.Run(2f);
		Assert.Equal(110, HP(unit));
	}

	[Fact]
	public void ASecondBurnSkillAddsItsDamageToTheRunningBurn()
	{
		UnitObject unit = Put(1, 3f);
		unit.ApplyStatus("tower_fire", Status("debuff_Burn", 0, 3, EKApplyType.Time, 5f));
		Engine.Run(0.1f);
		// Same status name, other source: the running burn takes the added damage.
		unit.ApplyStatus("skill_fire", Status("debuff_Burn", 0, 3, EKApplyType.Time, 3f));
		Engine.Run(1f);
		Assert.Equal(107, HP(unit)); // 5, then 5 + 3 a second later
	}

	[Fact]
	public void SlowHalvesTheWalkWithItsMessageUntilItEnds()
	{
		UnitObject unit = Put(1, 3f);
		Engine.Run(0.1f);
		unit.ApplyStatus("tower_slow", Status("debuff_Slow", 50, 1, EKApplyType.Time));
		Engine.Run(0.1f);
		// The 1.2 walk speed is halved to 0.6, with the walk animation at half speed. It is back
		// to 1.2 a second later.
		Assert.Equal(0.6f, unit.unitObjData.moveSpeed, 3);
		Assert.Equal(0.5f, unit.modelAnimationManager.currentTrack.timeScale, 3);
		Assert.Equal("debuff_movespeed", unit.statusMessage.messageObj.skeleton.Skin.Name);
		Engine.Run(1f);
		Assert.Equal(1.2f, unit.unitObjData.moveSpeed, 3);
	}

	[Fact]
	public void AttackDownEndsAfterItsHits()
	{
		UnitObject unit = Put(1, 3f);
		// Attack 12 is halved to 6. It holds through the first hit and is restored after the
		// second.
		unit.ApplyStatus("skill", Status("debuff_AttackDown", 50, 2, EKApplyType.hit));
		Assert.Equal(6, unit.objectData.attack);
		unit.OnDamage(1, false, false, false);
		Assert.Equal(6, unit.objectData.attack);
		unit.OnDamage(1, false, false, false);
		Assert.Equal(12, unit.objectData.attack);
	}

	[Fact]
	public void TheBlizzardFreezesTheEnemiesUntilItIsTakenOff()
	{
		UnitObject scout = Put(1001, 20f, true);
		Engine.Run(0.1f);
		// While the blizzard is shown for the enemy camp, the scout's x does not change; once it
		// is hidden, the scout walks left again.
		om.ShowBlizzard(TObject.CampType.Enemy);
		float x = scout.centerXPos;
		Engine.Run(0.5f);
		Assert.Equal(x, scout.centerXPos);
		om.HideBlizzard(TObject.CampType.Enemy);
		Engine.Run(0.2f);
		Assert.True(scout.centerXPos < x);
	}

	[Fact]
	public void TheDefenceAuraNamedInOtherCaseTakesItsShareOffTheDamage()
	{
		UnitObject unit = Put(1, 3f);
		om.ShowDefenceAura(TObject.CampType.Player); // "buff_Reducedamage"
		unit.OnDamage(50, false, false, false);
		// 50 damage takes only 10 of 120 with the aura on, and the full 50 once it is off: 110 to
		// 60.
		Assert.Equal(110, HP(unit));
		om.HideDefenceAura(TObject.CampType.Player);
		unit.OnDamage(50, false, false, false);
		Assert.Equal(60, HP(unit));
	}
}
