using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A side's command centre. While started it counts the round's time, charges its resource and
/// sends units from its slots for resource; it fires at the front enemy (the special attack at
/// every enemy unit) and then waits its attack delay. The player's camp also sends the stage's
/// flag man and npc and wins an endure stage in time. A camp that falls loses the round.
/// </summary>
public class BaseCampObject : TObject
{
	public enum StateType
	{
		Idle,
		Delay,
		Die,
	}

	// Width of the area a normal attack hits around the front enemy
	const float ATTACK_AREA = 3f;

	StateType m_currentState = StateType.Idle;
	RespawnInfo[] m_respawnInfos;
	bool m_isStart = false;
	float m_stateTimer;

	int m_flagManId = -1;
	int m_flagManLv;
	float m_flagManTime;
	float m_nextFlagManTime;

	int m_npcId = -1;
	int m_npcLv;
	int m_npcHP;
	float m_npcTime;
	bool m_isNpcAppear;

	bool m_isEndure;
	float m_endureTime;

	public StateType currentState { get { return m_currentState; } }

	/// <summary>
	/// Seconds of play since the round started.
	/// </summary>
	public float activeTimer { get; private set; }

	public BaseCampObjectData baseCampObjectData { get { return (BaseCampObjectData)objectData; } }

	public static BaseCampObject CreateBaseCampObject(BaseCampObjectData data, RespawnInfo[] respawnInfos, CampType campType)
	{
		BaseCampObject baseCamp = new GameObject(campType + "BaseCamp").AddComponent<BaseCampObject>();
		baseCamp.objectData = data;
		baseCamp.m_respawnInfos = respawnInfos;
		baseCamp.SetSkeletonModel(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "BaseCamp/base_camp"));
		// The enemy's camp faces left
		if (baseCamp.modelTransform != null && campType == CampType.Enemy)
			baseCamp.modelTransform.localScale = new Vector3(-1f, 1f, 1f);
		baseCamp.SetCampType(campType);
		return baseCamp;
	}

	public void SetPosition(Vector3 position)
	{
		m_defaultPosition = position;
		cachedTransform.position = position;
	}

	/// <summary>
	/// The flag man the camp sends every time seconds (id -1: none).
	/// </summary>
	public void SetFlagManNpcInfo(int id, int lv, int time)
	{
		m_flagManId = id;
		m_flagManLv = lv;
		m_flagManTime = time;
	}

	/// <summary>
	/// An endure stage is won by holding out for time seconds.
	/// </summary>
	public void SetEndureInfo(bool isEndure, int time)
	{
		m_isEndure = isEndure;
		m_endureTime = time;
	}

	/// <summary>
	/// The npc the camp sends once, time seconds into the round, with hp hit points when above 0
	/// (id -1: none).
	/// </summary>
	public void SetNpcInfo(int id, int lv, int hp, int time)
	{
		m_npcId = id;
		m_npcLv = lv;
		m_npcHP = hp;
		m_npcTime = time;
	}

	/// <summary>
	/// Starting counts the round's time and its sends from 0.
	/// </summary>
	public void SetStart(bool isStart)
	{
		m_isStart = isStart;
		if (isStart)
		{
			activeTimer = 0f;
			m_nextFlagManTime = m_flagManTime;
			m_isNpcAppear = false;
		}
	}

	public override void ResetData()
	{
		base.ResetData();
		baseCampObjectData.ResetData();
		m_currentState = StateType.Idle;
		for (int i = 0; m_respawnInfos != null && i < m_respawnInfos.Length; ++i)
		{
			if (m_respawnInfos[i] != null)
				m_respawnInfos[i].remainTime = 0f;
		}
		_PlayAnimation(StringList.IDLE, true, 0f);
	}

	protected override bool _Update()
	{
		if (!m_isActive || m_isPause || !m_isStart || !isLive || StageManager.Instance.isEnd)
			return false;

		float time = Time.deltaTime;
		activeTimer += time;
		baseCampObjectData.ChargeResource(time);
		for (int i = 0; m_respawnInfos != null && i < m_respawnInfos.Length; ++i)
		{
			if (m_respawnInfos[i] != null)
				m_respawnInfos[i].remainTime = Mathf.Max(m_respawnInfos[i].remainTime - time, 0f);
		}

		m_stateTimer += time;
		if (m_currentState == StateType.Delay && m_stateTimer >= baseCampObjectData.attackDelay)
		{
			m_currentState = StateType.Idle;
			_PlayAnimation(StringList.IDLE, true, 0f);
		}

		if (m_flagManId >= 0 && m_flagManTime > 0f && activeTimer >= m_nextFlagManTime)
		{
			m_nextFlagManTime += m_flagManTime;
			ObjectManager.Instance.RespawnUnit(this, m_flagManId, m_flagManLv, 0);
		}

		if (m_npcId >= 0 && !m_isNpcAppear && activeTimer >= m_npcTime)
		{
			m_isNpcAppear = true;
			ObjectManager.Instance.npcUnit = ObjectManager.Instance.RespawnUnit(this, m_npcId, m_npcLv, m_npcHP);
		}

		if (m_isEndure && activeTimer >= m_endureTime)
			StageManager.Instance.Win();

		return true;
	}

	/// <summary>
	/// The camp can fire while idle and an enemy unit stands at the front.
	/// </summary>
	public override bool AvailableBasicAction(float penalty = 0)
	{
		TObject target = _GetFrontEnemy();
		return isLive && m_currentState == StateType.Idle && target != null && target.isLive;
	}

	public override void Attack()
	{
		_Attack(false);
	}

	public void SpecialAttack()
	{
		_Attack(true);
	}

	/// <summary>
	/// A normal attack hits the area around the front enemy, the special one every enemy unit;
	/// then the camp waits its delay, over which the attack animation runs.
	/// </summary>
	void _Attack(bool isSpecial)
	{
		baseCampObjectData.UseAttack(isSpecial);

		TObject target = _GetFrontEnemy();
		List<TObject> targets = isSpecial ?
			ObjectManager.Instance.GetAreaInUnits(this, cachedTransform.position, new EKTargetInfo(EKTargetGroup.Enemy, EKTargetType.All, 0f, 0f)) :
			ObjectManager.Instance.GetAreaInUnits(currentCamp == CampType.Player ? CampType.Enemy : CampType.Player, ATTACK_AREA, target.centerXPos);
		for (int i = 0; i < targets.Count; ++i)
			targets[i].OnDamage(isSpecial ? objectData.specialAttack : objectData.attack, isSpecial, false, false);

		m_currentState = StateType.Delay;
		m_stateTimer = 0f;
		_PlayAnimation(StringList.ATTACK, false, baseCampObjectData.attackDelay);
	}

	/// <summary>
	/// Sends the unit of the slot when the slot is ready and the resource pays its cost; null
	/// when it does not.
	/// </summary>
	public UnitObject RespawnUnit(int slotIndex)
	{
		if (m_respawnInfos == null || slotIndex < 0 || slotIndex >= m_respawnInfos.Length || m_respawnInfos[slotIndex] == null)
			return null;

		RespawnInfo respawnInfo = m_respawnInfos[slotIndex];
		UnitData unitData = respawnInfo.unitItem.unitData;
		if (respawnInfo.remainTime > 0f || !baseCampObjectData.UseResource(unitData.spendResource))
			return null;

		respawnInfo.remainTime = unitData.delayTime;
		return ObjectManager.Instance.RespawnUnit(this, respawnInfo.unitItem);
	}

	public bool ResourceChargeLevelUP()
	{
		return baseCampObjectData.LevelUp();
	}

	/// <summary>
	/// A camp that falls ends the round: the other side wins.
	/// </summary>
	public override void OnDamage(int damage, bool isPowerful, bool isSkill, bool isCritical)
	{
		if (!isLive)
			return;

		base.OnDamage(damage, isPowerful, isSkill, isCritical);
		if (isLive)
			return;

		m_currentState = StateType.Die;
		if (currentCamp == CampType.Enemy)
			StageManager.Instance.Win();
		else
			StageManager.Instance.Lose();
	}

	TObject _GetFrontEnemy()
	{
		return currentCamp == CampType.Player ? ObjectManager.Instance.firstEnemyUnit : ObjectManager.Instance.firstPlayerUnit;
	}

	/// <summary>
	/// Plays the animation, stretched over time seconds when time is above 0.
	/// </summary>
	void _PlayAnimation(string name, bool loop, float time)
	{
		if (modelAnimationManager == null)
			return;

		modelAnimationManager.CrossFadeAuto(name, loop);
		if (time > 0f)
			modelAnimationManager.currentTrack.timeScale = modelAnimationManager.currentTrack.endTime / time;
	}
}
