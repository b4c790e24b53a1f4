using UnityEngine;

/// <summary>
/// The mark over a world-map stage that gives a hero the player does not have yet.
/// </summary>
public class StageHeroReward : MonoBehaviour
{
	/// <summary>
	/// True when the mark shows.
	/// </summary>
	public bool SetStageData(StageData stageData)
	{
		bool show = false;
		foreach (SGuard.CSecureVar<int> reward in stageData.se_rewardUnit)
		{
			int heroId = reward.Get();
			if (heroId <= 5000 || heroId >= 8001)
				continue;
			bool had = false;
			foreach (Hero hero in User.myInfo.hasHeros.Values)
				had |= hero.heroId == heroId;
			show |= !had;
		}
		gameObject.SetActive(show);
		return show;
	}
}
