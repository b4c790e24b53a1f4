using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A camp's side of a PVP battle: the side's hero comes at the round's start, then each unit,
/// summon and item of the PVP deck at its appear time, counted on the camp's round timer.
/// </summary>
public class PVPRespawnController : MonoBehaviour
{
	BaseCampObject m_baseCamp;
	List<PVPSlotInfo> m_slots = new List<PVPSlotInfo>();
	int m_nextIndex;
	float m_lastTime;
	bool m_isHero;

	public void SetAppearEntityInfo(User.FriendInfo user)
	{
		m_baseCamp = GetComponent<BaseCampObject>();
		if (user.pvpSlot != null)
			m_slots.AddRange(user.pvpSlot.Slots.Values);
		m_slots.Sort((a, b) => a.appearTime.CompareTo(b.appearTime));
	}

	void Update()
	{
		if (StageManager.Instance.currentState != StageManager.StageState.Play || StageManager.Instance.isEnd || !m_baseCamp.isLive)
			return;

		// The camp's timer going back means a new round
		if (m_baseCamp.activeTimer < m_lastTime)
		{
			m_nextIndex = 0;
			m_isHero = false;
		}
		m_lastTime = m_baseCamp.activeTimer;

		if (!m_isHero)
		{
			m_isHero = true;
			if (m_baseCamp.currentCamp == TObject.CampType.Enemy)
				ObjectManager.Instance.SummonEnemyHero();
			else
				ObjectManager.Instance.SummonPlayerHero(false);
		}

		for (; m_nextIndex < m_slots.Count && m_slots[m_nextIndex].appearTime <= m_baseCamp.activeTimer; ++m_nextIndex)
		{
			if (m_slots[m_nextIndex].slotType == PVPSlotInfo.PVPSlotType.Item)
				_UseItem((Item)m_slots[m_nextIndex].slot);
			else
				ObjectManager.Instance.RespawnUnit(m_baseCamp, (Unit)m_slots[m_nextIndex].slot);
		}
	}

	/// <summary>
	/// Uses the item for this side, as the player's item buttons do for the player.
	/// </summary>
	void _UseItem(Item item)
	{
		bool isPlayer = m_baseCamp.currentCamp == TObject.CampType.Player;
		switch ((ItemObject.ItemType)item.itemId)
		{
			case ItemObject.ItemType.FireBall:
				ObjectManager.Instance.ShowFireBall(m_baseCamp.currentCamp);
				break;
			case ItemObject.ItemType.Nuclear:
				ObjectManager.Instance.ShowNuclear();
				break;
			case ItemObject.ItemType.WindStorm:
				ObjectManager.Instance.ShowWindStorm(isPlayer ? TObject.CampType.Enemy : TObject.CampType.Player);
				break;
			case ItemObject.ItemType.StopTime:
				StageManager.Instance.ChangeSubState(isPlayer ? StageManager.StageSubState.PlayerBlizzard : StageManager.StageSubState.EnemyBlizzard, ItemTable.itemDataList[item.itemId].value);
				break;
			case ItemObject.ItemType.AttackAura:
				StageManager.Instance.ChangeSubState(isPlayer ? StageManager.StageSubState.PlayerAttackAura : StageManager.StageSubState.EnemyAttackAura, ItemTable.itemDataList[item.itemId].value);
				break;
			case ItemObject.ItemType.DefenseAura:
				StageManager.Instance.ChangeSubState(isPlayer ? StageManager.StageSubState.PlayerDefenceAura : StageManager.StageSubState.EnemyDefenceAura, ItemTable.itemDataList[item.itemId].value);
				break;
		}
	}
}
