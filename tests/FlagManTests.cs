using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>C1 and C5 from the flag-men that the capture stages send (stages.json vConditionValue, units.json 901-903).</summary>
public class FlagManTests : ServerTest
{
	/// <summary>The stage played from the lobby, sending the team as the player does, until the stage's flag-man holds a tower; onEnemy sees each enemy sent.</summary>
	static TowerObject PlayUntilHeldBy(int stageId, int flagManId, System.Action<UnitObject> onEnemy)
	{
		StageTests.OpenStage(stageId);
		ObjectManager.Instance.OnRespawnUnit += u => { if (u.currentCamp == TObject.CampType.Enemy) onEnemy(u); };
		TowerObject tower = null;
		Assert.True(Engine.RunUntil(() =>
		{
			for (int slot = 0; slot < 3; slot++)
				UIMessageManager.SendUIMessage(UIMessageID.OnClickCreateButton, slot);
			return (tower = ObjectManager.Instance.towerObjects.FirstOrDefault(t => t.rider && t.rider.unitItem.unitID == flagManId)) != null;
		}, 30f));
		return tower;
	}

	/// <summary>
	/// PlayUntilHeldBy, then frames until seen; the stage is played again where it ends first (won: its flag-men took
	/// every tower before an enemy came near this one).
	/// </summary>
	static void PlayUntilSeen(int stageId, int flagManId, System.Action<UnitObject> onEnemy, System.Func<TowerObject, bool> seen)
	{
		for (int play = 1; ; play++)
		{
			TowerObject tower = PlayUntilHeldBy(stageId, flagManId, onEnemy);
			if (Engine.RunUntil(() => StageManager.Instance.isEnd || seen(tower), 60f) && !StageManager.Instance.isEnd)
				return;
			Assert.True(play < 3, "the stage ended first three times");
		}
	}

	[Fact]
	public void TowersHeldByTheFireAndFrostFlagMenHitBurnAndSlow()
	{
		// Stage 6 sends the fire flag-man: his tower's waves hit, and the burn it leaves hits once a second.
		List<int> drops = new List<int>();
		int wave = 0, burn = 0;
		PlayUntilSeen(6, 902, u =>
		{
			int hp = u.objectData.currentHitPoint;
			u.OnHit += () => { drops.Add(hp - u.objectData.currentHitPoint); hp = u.objectData.currentHitPoint; };
		}, tower =>
		{
			if (wave == 0)
			{
				wave = tower.rider.unitObjData.attack / 3;
				burn = Mathf.FloorToInt(tower.rider.unitItem.GetBurnDamage());
			}
			return drops.Contains(wave) && drops.Contains(burn);
		});
		Assert.True(wave > 0 && burn > wave);

		// Stage 9 sends the frost flag-man: his tower slows what it hits.
		Dictionary<UnitObject, float> speeds = new Dictionary<UnitObject, float>();
		PlayUntilSeen(9, 903, u => speeds[u] = u.unitObjData.moveSpeed, tower => speeds.Any(s => s.Key.isLive && s.Key.unitObjData.moveSpeed < s.Value));
	}
}
