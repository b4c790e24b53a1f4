using System.Linq;
using UnityEngine;
using Xunit;

// C1 towers and C2 the missile port, on stage 1 as ObjectManager.Init builds it (towers at x 7.5, 15, 22.5).
public class TowerTests : ServerTest
{
	ObjectManager om;

	public TowerTests()
	{
		SignIn();
		Stage.SelectStage(StageTable.stageDataList[1]);
		om = Make<ObjectManager>();
		Make<StageManager>();
		Make<EffectObjectPool>();
		TowerMissionUI mission = Make<IngameUIManager>().towerMissionUI = Make<TowerMissionUI>();
		mission.descLabel = mission.GetComponent<UILabel>();
		mission.SetMaxTowerCount(3);
		for (System.Collections.IEnumerator init = om.Init(Stage.selectStageData); init.MoveNext();)
			Engine.Step(Engine.frameTime);
	}

	/// <summary>A player unit off the field, to ride a tower's lift.</summary>
	static UnitObject Rider(int id)
	{
		UnitObject unit = UnitObject.CreateUnitObject(id, new Unit(-1, id, 1, 0, 0));
		unit.SetCampType(TObject.CampType.Player);
		return unit;
	}

	UnitObject Enemy(float x)
	{
		return om.RespawnUnit(om.enemyBaseCamp, new Unit(-1, 1003, 1, 0, 0), x);
	}

	[Fact]
	public void FlagManOnTheLiftCapturesANeutralTower()
	{
		TowerObject tower = om.towerObjects[0];
		UnitObject flagMan = om.RespawnUnit(om.playerBaseCamp, new Unit(-1, 901, 1, 0, 0), 6.5f);
		Assert.True(Engine.RunUntil(() => StageManager.Instance.captureCount == 1));
		Assert.Equal(TObject.CampType.Player, tower.currentCamp);
		Assert.Same(flagMan, tower.rider);
		Assert.Equal(1f, tower.shadowTransform.localScale.x, 3); // 0.62 while neutral
		Assert.Equal(-30f, tower.targetArea.targetObjectAnimation.transform.localPosition.z);
	}

	[Fact]
	public void EachOfTheThreeWavesHitsTheSameFourTargetsAndSlowsThem()
	{
		UnitObject[] enemies = Enumerable.Range(0, 5).Select(i => Enemy(7.5f)).ToArray();
		float speed = enemies[0].unitObjData.moveSpeed;
		int hp = enemies.Sum(e => e.objectData.currentHitPoint);
		UnitObject rider = Rider(903); // the frost flag-man: Slow, attack 6: 2 a wave
		om.towerObjects[0].ShowLift(rider);
		Assert.True(Engine.RunUntil(() => enemies.Sum(e => e.objectData.currentHitPoint) < hp));
		Engine.Run(0.5f); // the waves are 0.2 s apart, the next attack a second later
		Assert.Equal(hp - 4 * 3 * (rider.unitObjData.attack / 3), enemies.Sum(e => e.objectData.currentHitPoint));
		Assert.Equal(4, enemies.Count(e => e.unitObjData.moveSpeed < speed));
	}

	[Fact]
	public void MissilePortAppearsFiresAndHidesWhenTheTowerGoesNeutral()
	{
		TowerObject tower = om.towerObjects[0];
		MissilePort port = tower.GetComponentInChildren<MissilePort>(true);
		UnitObject rider = Rider(901); // the flag-man
		tower.ShowLift(rider);
		UnitObject enemy = Enemy(14f); // ahead of the port, out of the tower's area
		int hp = enemy.objectData.currentHitPoint;
		Assert.True(Engine.RunUntil(() => enemy.objectData.currentHitPoint < hp));
		Assert.True(port.isActive);
		Assert.Equal(hp - 3 * rider.objectData.specialAttack, enemy.objectData.currentHitPoint); // three weapons
		Assert.False(tower.AvailShowLift(Rider(901))); // its own camp's flag-man

		om.RespawnUnit(om.enemyBaseCamp, new Unit(-1, 901, 1, 0, 0), 7.8f);
		Assert.True(Engine.RunUntil(() => tower.currentCamp == TObject.CampType.None && !port.isActive));
		Assert.Null(tower.rider);
	}

	[Fact]
	public void ARestartTurnsACapturedTowerBackToTheNeutralLook()
	{
		TowerObject tower = om.towerObjects[0];
		MissilePort port = tower.GetComponentInChildren<MissilePort>(true);
		tower.ShowLift(Rider(902)); // the fire flag-man: the poison skin
		Assert.True(Engine.RunUntil(() => StageManager.Instance.captureCount == 1));
		om.ResetObjectManager();
		Engine.Run(0.1f);
		Assert.Equal(TObject.CampType.None, tower.currentCamp);
		Assert.Equal("player_gun", tower.modelSkeleton.skeleton.Skin.Name);
		Assert.False(port.isActive);
	}
}
