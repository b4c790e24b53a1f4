using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A unit on the battle field, built from its Unit and units-table row: it walks toward the
/// enemy, attacks what its range reaches, takes damage, carries statuses, climbs towers as a
/// flag-man, and dies back into its pool. Its unit state machine drives it.
/// </summary>
public class UnitObject : TObject
{
	const float GROUND_Y = 2f;

	static int s_respawnCount = 0;

	Unit m_unitItem;
	UnitObjectData m_unitObjData = new UnitObjectData();
	EKTargetInfo m_attackTargetInfo = new EKTargetInfo(EKTargetGroup.Enemy, EKTargetType.Foward, 0f, 0f);
	TowerObject m_targetTower;
	SpineAnimationManager m_subModelAnimationManager;
	Dictionary<EKUnitStatusType, EKUnitStatus> m_statusDic = new Dictionary<EKUnitStatusType, EKUnitStatus>();
	int m_currentWeapon = 0;
	float m_superArmorTimer = 0f;
	bool m_isCold = false;
	EffectObject m_burnEffect;
	EffectObject m_attackDownEffect;
	EffectObject m_slowEffect;

	public event System.Action OnUpdate;
	public event System.Action OnHit;

	public EKUnitStatusMessage statusMessage;

	public int objectTypeId { get; private set; }
	public bool isBoss { get; private set; }

	public Unit unitItem { get { return m_unitItem; } }
	public UnitObjectData unitObjData { get { return m_unitObjData; } }
	public TObject targetObject { get { return m_targetObject; } }
	public SpineAnimationManager subModelAnimationManager { get { return m_subModelAnimationManager; } }

	public EKTargetInfo defaultTargetInfo
	{
		get { return m_unitItem.unitData.defaultTargetInfo; }
	}

	public float moveAnimationSpeed
	{
		get { return m_unitObjData.moveSpeedRate; }
	}

	bool isFlagMan
	{
		get { return m_unitItem.unitData.unitType == Lorneren.UnitType.Special; }
	}

	protected override void _Init()
	{
		base._Init();
		objectData = m_unitObjData;
		m_objType = ObjectType.Unit;
		m_fsm = new CFSM_Unit();
		m_fsm.ownerObject = this;
	}

	/// <summary>
	/// A hero (id over 5000), a summon or a plain unit with its model, weapons and status label;
	/// null when the unit has no table row or no model.
	/// </summary>
	public static UnitObject CreateUnitObject(int objectID, Unit unitItem)
	{
		UnitData data = unitItem.unitData;
		GameObject modelAsset = data == null ? null : ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("Character/{0}/{0}", data.model));
		if (modelAsset == null)
			return null;

		GameObject obj = new GameObject(data.model);
		UnitObject unit;
		if (unitItem.unitGroup == Unit.UnitGroup.Hero)
			unit = obj.AddComponent<HeroObject>();
		else if (data.unitType == Lorneren.UnitType.Summon)
			unit = obj.AddComponent<SummonUnitObject>();
		else
			unit = obj.AddComponent<UnitObject>();

		unit.objectTypeId = objectID;
		unit.m_unitItem = unitItem;
		unit.LoadModel(modelAsset);
		unit.ChangeStatusLv(unitItem.level);
		return unit;
	}

	public static void ResetRespawnCount()
	{
		s_respawnCount = 0;
	}

	void LoadModel(GameObject modelAsset)
	{
		UnitData data = m_unitItem.unitData;
		SetSkeletonModel(modelAsset);
		modelSkeleton.initialSkinName = data.skin;
		modelSkeleton.Initialize(true);

		GameObject subAsset = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("Character/{0}/{0}_sub", data.model));
		if (subAsset)
		{
			GameObject sub = GameObject.Instantiate(subAsset) as GameObject;
			sub.transform.parent = modelTransform;
			sub.transform.localPosition = Vector3.zero;
			sub.transform.localScale = Vector3.one;
			m_subModelAnimationManager = sub.GetComponent<SpineAnimationManager>();
			if (m_subModelAnimationManager == null)
				m_subModelAnimationManager = sub.AddComponent<SpineAnimationManager>();
		}

		skeletonRenderSize = gameObject.AddComponent<SkeletonRenderSize>();
		skeletonRenderSize.modelHalfSize = data.size / 2f;

		weaponParent = new GameObject("weapons").transform;
		weaponParent.parent = cachedTransform;
		weaponParent.localPosition = new Vector3(0f, data.size / 2f, 0f);
		weapons.Add(_CreateWeapon(false));
		weapons.Add(_CreateWeapon(true));

		GameObject message = new GameObject("StatusMessage");
		message.transform.parent = cachedTransform;
		message.transform.localPosition = new Vector3(0f, data.size + 0.5f, 0f);
		statusMessage = message.AddComponent<EKUnitStatusMessage>();
		statusMessage.messageObj = message.AddComponent<Spine.Unity.SkeletonAnimation>();
		statusMessage.init(this);
		message.SetActive(false);
	}

	/// <summary>
	/// The basic (slot 0) or special (slot 1) weapon: three bullets of the model's bullet prefab
	/// (the special one falls back to the basic), set up from the table row; null without bullets.
	/// </summary>
	WeaponObject _CreateWeapon(bool isSpecial)
	{
		UnitData data = m_unitItem.unitData;
		string path = string.Format("Character/{0}/{0}_bullet", data.model);
		GameObject bulletAsset = isSpecial ? ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, path.Replace("_bullet", "_special_bullet")) : null;
		if (bulletAsset == null)
			bulletAsset = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, path);
		if (bulletAsset == null)
			return null;

		GameObject weaponObj = new GameObject(isSpecial ? "specialWeapon" : "weapon");
		weaponObj.transform.parent = weaponParent;
		weaponObj.transform.localPosition = Vector3.zero;
		for (int i = 0; i < 3; ++i)
			(GameObject.Instantiate(bulletAsset) as GameObject).transform.parent = weaponObj.transform;

		WeaponObject weapon = weaponObj.AddComponent<WeaponObject>();
		weapon.bulletObjects = weaponObj.GetComponentsInChildren<BulletObject>(true);
		weapon.weaponType = isSpecial ? data.specialBulletType : data.bulletType;
		// The table's bullet speed (absent: 0) scales the weapon's own speed.
		int bulletSpeed = isSpecial ? data.specialBulletSpeed : data.bulletSpeed;
		if (bulletSpeed > 0)
			weapon.weaponSpeed *= bulletSpeed;
		int guideLine = isSpecial ? data.specialBulletGuideLine : data.bulletGuideLine;
		if (ObjectManager.Instance != null)
		{
			ObjectManager.BulletGuidLineInfo info = ObjectManager.Instance.bulletGuideLines.Find(x => x.id == guideLine);
			if (info != null && info.bulletGuideLine != null)
				weapon.BallisticCurve = info.bulletGuideLine;
		}
		weapon.hitSoundName = isSpecial ? data.specialAttackHitSound : data.attackHitSound;
		weapon.throwSoundName = isSpecial ? data.specialThrowSound : data.throwSound;
		weapon.hitEffectType = isSpecial ? data.specialAttackHitEffect : data.attackHitEffect;
		weapon.SetAttackInfo(isSpecial, isSpecial ? data.specialAttackAreaRange : data.attackAreaRange, isSpecial ? data.specialAttackType : data.attackType);
		weapon.init(this);
		return weapon;
	}

	/// <summary>Sets the battle values for the level, and the reach of its basic attack.</summary>
	public virtual void ChangeStatusLv(int level)
	{
		UnitData data = m_unitItem.unitData;
		m_unitObjData.SetStatus(data, level);
		m_attackTargetInfo.SetInfo(EKTargetGroup.Enemy, EKTargetType.Foward, data.attackRange, data.attackAreaRange);
	}

	public override void SetCampType(CampType campType)
	{
		base.SetCampType(campType);
		float size = m_unitItem.unitData.size;
		modelTransform.localScale = new Vector3(campType == CampType.Enemy ? -size : size, size, size);
		for (int i = 0; i < weapons.Count; ++i)
		{
			if (weapons[i] != null)
				weapons[i].SetDir(campType == CampType.Enemy ? BulletObject.BulletDir.Left : BulletObject.BulletDir.Right);
		}
	}

	public void Respawn(TObject baseCamp)
	{
		Respawn(baseCamp, baseCamp.cachedTransform.position.x);
	}

	/// <summary>
	/// Puts the unit on the ground at xPos, each respawn a little nearer the camera than the last,
	/// clears what its last life left, and starts it appearing.
	/// </summary>
	public virtual void Respawn(TObject baseCamp, float xPos)
	{
		ShowObject(new Vector3(xPos, GROUND_Y, 130f - (s_respawnCount++ % 100) * 0.01f));
		m_targetObject = null;
		m_superArmorTimer = 0f;
		ExitStatus();

		StageData stage = Stage.selectStageData;
		isBoss = false;
		for (int i = 0; stage != null && i < stage.se_boss.Length; ++i)
		{
			if (stage.GetBoss(i) == m_unitItem.unitID)
				isBoss = true;
		}

		GetTargetTower();
		CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_APPEAR, 0f);
	}

	/// <summary>Back to a full, status-free unit at rest, its bullets put away.</summary>
	public override void ResetData()
	{
		base.ResetData();
		ExitStatus();
		for (int i = 0; i < weapons.Count; ++i)
		{
			if (weapons[i] != null)
				weapons[i].HideBullets();
		}
		CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_HIDE);
	}

	protected override bool _Update()
	{
		if (m_isActive == false || m_isPause)
			return false;

		if (OnUpdate != null)
			OnUpdate();
		if (m_superArmorTimer > 0f)
			m_superArmorTimer -= Time.deltaTime;
		// A frozen unit keeps its statuses running but does nothing else.
		if (m_isCold)
			return false;

		return base._Update();
	}

	/// <summary>
	/// True when an enemy is in reach of the basic attack (plus the penalty); it becomes the
	/// target. A flag-man heading for a tower does not stop to fight.
	/// </summary>
	public override bool AvailableBasicAction(float penalty = 0)
	{
		if (isLive == false || currentCamp == CampType.None || m_targetTower != null)
			return false;

		m_attackTargetInfo.range = m_unitObjData.attackRange + penalty;
		m_targetObject = ObjectManager.Instance.GetTargetUnit(this, m_attackTargetInfo);
		return m_targetObject != null;
	}

	/// <summary>True for a flag-man standing at its target tower when the tower can take him up.</summary>
	public override bool AvailableClimbTower()
	{
		return m_targetTower != null && Mathf.Abs(m_targetTower.cachedTransform.position.x - centerXPos) <= 0.01f && m_targetTower.AvailShowLift(this);
	}

	/// <summary>The next tower a flag-man heads for; null for other units or when none is left.</summary>
	public TowerObject GetTargetTower()
	{
		m_targetTower = isFlagMan ? ObjectManager.Instance.GetTargetIncludingTower(this) : null;
		return m_targetTower;
	}

	/// <summary>
	/// One frame of walking at the move speed, toward the enemy or (isBack) back home, within the
	/// stage; a flag-man stops at his tower and climbs it when he can.
	/// </summary>
	public virtual void Move(bool isBack = false)
	{
		if (isBack == false && AvailableClimbTower())
		{
			CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER);
			return;
		}

		float dir = (currentCamp == CampType.Enemy) != isBack ? -1f : 1f;
		Vector3 position = cachedTransform.position;
		position.x += dir * m_unitObjData.moveSpeed * Time.deltaTime;
		if (isBack == false && m_targetTower != null)
		{
			float towerX = m_targetTower.cachedTransform.position.x;
			position.x = dir > 0f ? Mathf.Min(position.x, towerX) : Mathf.Max(position.x, towerX);
		}
		position.x = Mathf.Clamp(position.x, ObjectManager.Instance.limitMinXPos, ObjectManager.Instance.limitMaxXPos);
		cachedTransform.position = position;
	}

	public WeaponObject GetCurrentWeapon()
	{
		return m_currentWeapon < weapons.Count ? weapons[m_currentWeapon] : null;
	}

	public void SetCurrentWeapon(int index)
	{
		m_currentWeapon = index;
	}

	/// <summary>The most wounded live unit of its own camp within range, or null.</summary>
	public TObject GetRecoveryTarget(float range)
	{
		List<UnitObject> units = currentCamp == CampType.Enemy ? ObjectManager.Instance.activeEnemyUnitList : ObjectManager.Instance.activePlayerUnitList;
		TObject target = null;
		for (int i = 0; i < units.Count; ++i)
		{
			if (units[i].isLive && units[i].objectData.remainHPPercent < 1f && Mathf.Abs(units[i].centerXPos - centerXPos) <= range &&
				(target == null || units[i].objectData.remainHPPercent < target.objectData.remainHPPercent))
				target = units[i];
		}
		return target;
	}

	/// <summary>
	/// A hit event of the attack animation: a unit without a weapon strikes its target itself,
	/// one param-th of its (special) attack; a weapon's bullets deal their own damage.
	/// </summary>
	public void Hit(int param)
	{
		if (GetCurrentWeapon() != null || m_targetObject == null)
			return;

		bool isCritical = objectData.critical >= Util.Rand(1, 100);
		int attack = m_currentWeapon == 0 ? objectData.attack : objectData.specialAttack;
		m_targetObject.OnDamage(attack / Mathf.Max(param, 1), false, m_currentWeapon != 0, isCritical);
	}

	/// <summary>The heal event: without a weapon, heals the target (attack) percent of its max HP.</summary>
	public void Hit(TObject target, int param)
	{
		if (GetCurrentWeapon() != null || target == null)
			return;

		int attack = m_currentWeapon == 0 ? objectData.attack : objectData.specialAttack;
		target.OnRecovery(Mathf.RoundToInt(target.objectData.currentMaxHitPoint * (attack / 100f)) / Mathf.Max(param, 1));
	}

	/// <summary>A skill's hit from a bullet: its share of the special attack on the target.</summary>
	public virtual void HitSkill(EKSkillDataWrapper skill, TObject target, Vector3 hitPosition, int hitCnt, int maxHitCnt)
	{
		if (target != null)
			target.OnDamage(objectData.specialAttack / Mathf.Max(maxHitCnt, 1), false, true, false);
	}

	/// <summary>The nuke: the Nuclear item's value in damage, with a knock-back.</summary>
	public void HitNuclear()
	{
		ItemData nuclear;
		ItemTable.itemDataList.TryGetValue((int)ItemObject.ItemType.Nuclear, out nuclear);
		OnDamage(nuclear != null ? Mathf.RoundToInt(nuclear.value) : objectData.currentHitPoint, true, true, false);
	}

	public void StartSuperArmor(float time)
	{
		m_superArmorTimer = time;
	}

	/// <summary>
	/// Damage less the reduce-damage buff. At zero HP the unit dies; a powerful hit knocks it
	/// flying; any other staggers it unless it is in super armour or defending.
	/// </summary>
	public override void OnDamage(int damage, bool isPowerful, bool isSkill, bool isCritical)
	{
		if (isLive == false)
			return;

		base.OnDamage(damage * (100 - m_unitObjData.reduceDamage) / 100, isPowerful, isSkill, isCritical);
		if (OnHit != null)
			OnHit();

		if (objectData.currentHitPoint <= 0)
			CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_DIE);
		else if (isPowerful)
			CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_FLY);
		else if (m_superArmorTimer <= 0f && currFSMMsg.m_nInputID != FSM_INPUT.FSM_INPUT_ID_DEFENSE)
			CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_HIT);
	}

	/// <summary>Plays the animation on the model and sub model when they have it, handlers cleared.</summary>
	public void PlayAnimation(string name, bool loop, float speed = 1f)
	{
		SpineAnimationManager[] managers = { modelAnimationManager, m_subModelAnimationManager };
		for (int i = 0; i < managers.Length; ++i)
		{
			if (managers[i] == null || managers[i].AvailableAnimtion(name) == false)
				continue;
			managers[i].EventTrigger = null;
			managers[i].EndEventTrigger = null;
			managers[i].CrossFadeAuto(name, loop, speed);
		}
	}

	#region status
	/// <summary>
	/// Enters the attribute into the status its name gives ("debuff_Burn", "buff_Atkup": the part
	/// after the last '_', any case), under skillId.
	/// </summary>
	public override void ApplyStatus(string skillId, EKSkillDataWrapper.AttributeWrapper attribute)
	{
		if (attribute == null || isLive == false)
			return;

		string name = attribute.attribute.name;
		EKUnitStatusType type;
		if (System.Enum.TryParse(name.Substring(name.LastIndexOf('_') + 1), true, out type) == false)
			return;

		EKUnitStatus status;
		if (m_statusDic.TryGetValue(type, out status) == false)
		{
			switch (type)
			{
				case EKUnitStatusType.Burn: status = new EKBurn(); break;
				case EKUnitStatusType.Slow: status = new EKSlow(); break;
				case EKUnitStatusType.Cold: status = new EKCold(); break;
				case EKUnitStatusType.AttackDown: status = new EKAttackDown(); break;
				case EKUnitStatusType.Atkup: status = new EKAtkup(); break;
				case EKUnitStatusType.ReduceDamage: status = new EKReduceDamage(); break;
				default: return;
			}
			status.Init(this);
			m_statusDic.Add(type, status);
		}
		status.Enter(skillId, attribute);
	}

	public void RemoveStatus(EKUnitStatusType type, string skillId)
	{
		EKUnitStatus status;
		if (m_statusDic.TryGetValue(type, out status))
			status.Out(skillId);
	}

	/// <summary>Ends every status, undoing what each changed.</summary>
	public void ExitStatus()
	{
		foreach (EKUnitStatus status in m_statusDic.Values)
			status.Exit();
	}

	public void ShowBurnEffect()
	{
		m_burnEffect = _ShowEffect(EffectType.Burn_unit_effect, delegate { m_burnEffect = null; });
	}

	public void HideBurnEffect()
	{
		if (m_burnEffect != null)
			m_burnEffect.HideObject();
	}

	public void ShowAttackDownEffect()
	{
		m_attackDownEffect = _ShowEffect(EffectType.attack_down, delegate { m_attackDownEffect = null; });
	}

	public void HideAttackDownEffect()
	{
		if (m_attackDownEffect != null)
			m_attackDownEffect.HideObject();
	}

	public void StartSlowEffect()
	{
		m_slowEffect = _ShowEffect(EffectType.move_speed_down, delegate { m_slowEffect = null; });
	}

	public void EndSlowEffect()
	{
		if (m_slowEffect != null)
			m_slowEffect.HideObject();
	}

	public void ShowBacchusEffect()
	{
		EffectObjectPool.Instance.ShowObject(EffectType.bacchus_bottom, cachedTransform.position, this);
	}

	EffectObject _ShowEffect(EffectType type, System.Action onEnd)
	{
		return EffectObjectPool.Instance.ShowObject(type, GetCenterPosition(), this, true, onEnd);
	}

	/// <summary>Frozen: the animations stop and the state machine waits.</summary>
	public void Cold()
	{
		m_isCold = true;
		modelAnimationManager.Pause();
		if (m_subModelAnimationManager)
			m_subModelAnimationManager.Pause();
	}

	public void EndCold()
	{
		if (m_isCold == false)
			return;
		m_isCold = false;
		modelAnimationManager.Play(1f);
		if (m_subModelAnimationManager)
			m_subModelAnimationManager.Play(1f);
	}

	/// <summary>A walking unit's steps follow its move speed.</summary>
	public void ApplyAnimationSpeed()
	{
		if (currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_MOVE || currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_BACK_MOVE)
			PlayAnimation(StringList.WALK, true, moveAnimationSpeed);
	}
	#endregion
}
