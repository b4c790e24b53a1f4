using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>C1, C2 and C5 from the flag-men that the capture stages send (stages.json vConditionValue, units.json 901-903).</summary>
public class FlagManTests : ServerTest
{
	/// <summary>The stage played from the lobby until its flag-man holds a tower; then the first enemy that tower aims at.</summary>
	static TowerObject TowerHeldBy(int stageId, int flagManId, out UnitObject enemy)
	{
		StageTests.OpenStage(stageId);
		TowerObject tower = null;
		UnitObject target = null;
		Assert.True(Engine.RunUntil(() => (tower = ObjectManager.Instance.towerObjects.FirstOrDefault(t => t.rider && t.rider.unitItem.unitID == flagManId)) != null, 30f));
		Assert.True(Engine.RunUntil(() => (target = tower.targetArea.targetUnits.OfType<UnitObject>().FirstOrDefault(u => u.isLive)) != null, 30f));
		enemy = target;
		return tower;
	}

	[Fact]
	public void TowersHeldByTheFireAndFrostFlagMenHitBurnAndSlow()
	{
		UnitObject enemy;
		TowerObject tower = TowerHeldBy(11, 902, out enemy);
		List<int> drops = new List<int>();
		int hp = enemy.objectData.currentHitPoint;
		enemy.OnHit += () => { drops.Add(hp - enemy.objectData.currentHitPoint); hp = enemy.objectData.currentHitPoint; };
		int wave = tower.rider.unitObjData.attack / 3, burn = Mathf.FloorToInt(tower.rider.unitItem.GetBurnDamage());
		Assert.True(Engine.RunUntil(() => drops.Contains(wave) && drops.Contains(burn)));
		Assert.True(wave > 0 && burn > 0);

		tower = TowerHeldBy(9, 903, out enemy);
		float speed = enemy.unitObjData.moveSpeed;
		Assert.True(Engine.RunUntil(() => enemy.unitObjData.moveSpeed < speed));
	}
}
