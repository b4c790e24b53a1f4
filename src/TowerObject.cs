/*
 * Makes a capturable tower: a neutral tower model with a lift, a missile port and a TargetArea,
 * whose camp follows the unit riding it. A flag carrier calls ShowLift, which sets or clears the
 * rider and builds a burn or slow status from the rider's item. When the lift animation ends,
 * HideLift sends a change-team message to the state machine and shows or hides the missile port.
 * While the tower is ridden, AvailableBasicAction asks the TargetArea for targets, and Attack or
 * the three-wave delayed attack damages up to four of them in random order.
 */
using UnityEngine;
using System.Collections;

public class TowerObject : TObject
{
	/// <summary>
	/// The rider supplies the tower's camp and attack power; null means nobody holds the tower.
	/// </summary>
	UnitObject m_rider 						= null;

	/// <summary>
	/// Status applied by the delayed attack; it is null when the rider's attack type adds none.
	/// </summary>
	EKSkillDataWrapper.AttributeWrapper mAttribute = null;

	Transform 				m_liftTransform = null;
	Spine.Unity.SkeletonAnimation		m_liftSkeleton	= null;
	SpineAnimationManager	m_liftAnimation	= null;

	TargetArea				m_targetArea 	= null;

	Transform				missileTransform	= null;
	MissilePort				missilePort		= null;

	bool					m_isShowLift	= false;
	bool					m_isStart		= false;

	public UnitObject rider
	{
		get{ return m_rider; }
	}
	
	public SpineAnimationManager liftAnimation
	{
		get{ return m_liftAnimation; }
	}
	
	public TargetArea targetArea
	{
		get{ return m_targetArea; }
	}

	/// <summary>
	/// The lift is built only once, guarded by m_liftSkeleton, and is parked stopped at local y
	/// 99999 until ShowLift moves it. The shadow sprite is rebuilt on every call, and a CFSM_Tower
	/// owned by this tower is installed.
	/// </summary>
	protected override void _Init ()
	{
		base._Init ();

		if(m_liftSkeleton == null)
		{
			GameObject liftAsset = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Tower, "Tower/lift/lift");
			
			GameObject liftModel = GameObject.Instantiate(liftAsset) as GameObject;
			m_liftTransform =  liftModel.transform;
			m_liftTransform.parent = cachedTransform;
			m_liftTransform.localScale = Vector3.one;
			m_liftTransform.localRotation = Quaternion.identity;
			m_liftTransform.localPosition = new Vector3(0,99999f,0);
			
			m_liftSkeleton = liftModel.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
			m_liftSkeleton.AnimationName = "animation";
			m_liftSkeleton.Initialize(true);
			m_liftAnimation = liftModel.gameObject.AddComponent<SpineAnimationManager>();
			
			m_liftAnimation.SetStop();
		}

		Texture2D shadowTexture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, "Etc/cc_shadow");
		shadowRenderer.sprite = Sprite.Create(shadowTexture, new Rect(0,0,shadowTexture.width, shadowTexture.height), new Vector2(0.5f, 0.5f));
		
		shadowTransform.parent = cachedTransform;
		shadowTransform.localPosition = new Vector3(0.06f, -0.01f, 1);
		shadowTransform.localScale = Vector3.one * 0.62f;
		
		m_objType = ObjectType.Unit;
		m_fsm = new CFSM_Tower();
		m_fsm.ownerObject = this;
	}

	/// <summary>
	/// Builds a tower from nothing: LoadModel attaches the model, missile port and target area, and
	/// then the camp is set to None.
	/// </summary>
	public static TowerObject CreateTowerObject()
	{
		GameObject obj = new GameObject("Tower");

		TowerObject tower = obj.AddComponent<TowerObject>();
	
		tower.LoadModel();
		tower.SetCampType(CampType.None);

		return tower;
	}

	/// <summary>
	/// Returns early when the camp is unchanged, so the target area, missile port, facing and
	/// capture-win check run only on a real change. Enemy mirrors the model and points weapons
	/// left, Player faces right, and None hides the target area.
	/// </summary>
	public override void SetCampType (CampType campType)
	{
		if(m_currentCamp == campType)
			return;

		if(m_targetArea)
			m_targetArea.SetCampModel(campType);

		if(missilePort)
			missilePort.SetCampType(campType);

		m_currentCamp = campType;
		
		ObjectManager.Instance.CheckCaptureWin(false);

		switch(campType)
		{
		case CampType.Enemy:
			modelTransform.localScale = new Vector3(-1f,1f,1f);
			
			for(int i = 0; i < weapons.Count; ++i)
			{
				if(weapons[i] == null)
					continue;
				weapons[i].SetDir(BulletObject.BulletDir.Left);
			}
			break;
		case CampType.Player:
			modelTransform.localScale = new Vector3(1f,1f,1f);
			for(int i = 0; i < weapons.Count; ++i)
			{
				if(weapons[i] == null)
					continue;

				weapons[i].SetDir(BulletObject.BulletDir.Right);
			}
			break;

		case CampType.None:
			if(m_targetArea)
				m_targetArea.HideTargetArea();
			break;
		}
	}

	public void LoadModel()
	{
		SetSkeletonModel(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Tower, "Tower/neutral_tower/neutral_tower"));

		modelSkeleton.initialSkinName = StringList.PLAYERGUN;
		modelSkeleton.Initialize(true);

		if(missileTransform == null)
		{	
			GameObject missileObj = new GameObject("misileTransform");
			
			missileTransform = missileObj.transform;
			missileTransform.parent = modelTransform;
			missileTransform.localPosition = Vector3.zero;
			missileTransform.localScale = Vector3.one;

			// Without a "missile" bone no port is created and missilePort stays null; the methods
			// that use it check for this first.
			Spine.Bone missileBone = modelSkeleton.skeleton.FindBone("missile");
			if(missileBone != null)
			{
				Spine.Unity.BoneFollower boneFollower = missileObj.AddComponent<Spine.Unity.BoneFollower>();
				boneFollower.skeletonRenderer = modelSkeleton;
				boneFollower.boneName = "missile";

				missilePort = MissilePort.CreateMissilePort();
				if(missilePort != null)
				{
					missilePort.transform.parent = missileTransform;
					missilePort.transform.localPosition = Vector3.zero;
					missilePort.transform.localScale = Vector3.one;
					missilePort.SetOwnerTowerObject(this);
					
					missilePort.HideObject();
				}
			}
		}

		// SetTower gives the target area this tower, so its AvailableAttack can read the rider.
		GameObject targetAreaPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Tower, "Tower/neutral_tower/TargetArea");

		if(targetAreaPrefab)
		{
			GameObject targetAreaObj = GameObject.Instantiate(targetAreaPrefab) as GameObject;
			if(targetAreaObj != null)
			{
				m_targetArea = targetAreaObj.GetComponent<TargetArea>();
				
				if(m_targetArea != null)
				{
					m_targetArea.transform.parent = modelTransform;
					m_targetArea.transform.localPosition = Vector3.zero;
					m_targetArea.transform.localScale = Vector3.one;

					m_targetArea.SetTower(this);
				}
			}
		}
	}
	
	/// <summary>
	/// Order matters: ShowObject places the tower at the new default position, ResetData returns it
	/// to neutral with no rider, and then the state machine goes idle.
	/// </summary>
	public void Respawn(Vector3 Position)
	{
		m_defaultPosition = Position;

		ShowObject(m_defaultPosition);
		ResetData();
		
		CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_IDLE);
	}
	
	public override void SetActive(bool active)
	{
		base.SetActive(active);
	}
	
	public override void ShowObject(Vector3 position)
	{
		base.ShowObject(position);
	}
	
	/// <summary>
	/// Clearing m_isShowLift lets AvailShowLift accept a new flag carrier after a respawn.
	/// </summary>
	public override void ResetData()
	{
		base.ResetData();
		SetCampType(CampType.None);
		m_targetArea.ResetData();
		shadowTransform.localScale = Vector3.one * 0.62f;
		modelSkeleton.skeleton.SetSkin(StringList.PLAYERGUN);
		if(missilePort)
			missilePort.HideMissilePort();

		m_rider = null;
		mAttribute = null;
		
		m_isShowLift = false;
	}

	/// <summary>
	/// The target area ignores repeated pause values, so forwarding every call is harmless.
	/// </summary>
	public override void SetPause(bool pause)
	{
		m_isPause = pause;
		
		if(pause == true)
		{
			modelAnimationManager.Pause();
		}
		else
		{
			modelAnimationManager.Play(1f);
		}

		if(m_targetArea)
			m_targetArea.SetPause(pause);
	}

	public void HideModel()
	{
		modelTransform.localPosition = new Vector3(0f,9999f,0f);
	}

	public override bool AvailableClimbTower()
	{
		return false;
	}
	
	/// <summary>
	/// Attacks only with a camp, a rider, and at least one opposing unit in range; the call also
	/// refreshes targetUnits for Attack.
	/// </summary>
	public override bool AvailableBasicAction(float penalty = 0)
	{
		if(currentCamp == TObject.CampType.None || rider == null)
			return false;

		return m_targetArea.AvailableAttack();
	}
	
	/// <summary>
	/// Shuffles a copy of the target list and hits at most the first four with the rider's full
	/// attack; with six targets, four random ones are damaged.
	/// </summary>
	public override void Attack()
	{
		if(m_rider)
		{
			TObject[] list = Util.Shuffle(targetArea.targetUnits.ToArray());

			for(int i = 0 ; i < list.Length && i < 4; ++i)
			{
				list[i].OnDamage(m_rider.unitObjData.attack, false, false, false);
			}
		}
	}
	
	/// <summary>
	/// Stopping by name cancels a running wave sequence first, so only one sequence runs at a time,
	/// with 0.2 s between waves.
	/// </summary>
	public void delayAttack()
	{
		StopCoroutine("StartDelayAttack");
		StartCoroutine("StartDelayAttack",0.2f);
	}
	
	/// <summary>
	/// Targets are picked once at the start; three waves each deal a third of the rider's attack
	/// and reapply the tower's slow or fire status when the attack type is Slow or Fire.
	/// </summary>
	IEnumerator StartDelayAttack(float time)
	{
		if(m_rider)
		{
			TObject[] targetUnit = Util.Shuffle(targetArea.targetUnits.ToArray());

			var attackType = Lorneren.AttackType.Nomal;
			int damage = 0;
			if (rider != null) 
			{
				attackType = rider.unitItem.GetAttackType ();
				// Integer division: an attack of 10 deals 3 per wave, 9 in total.
				damage = m_rider.unitObjData.attack / 3;
			}
			
			int i;
			for(i = 0 ; i < targetUnit.Length && i < 4; ++i)
			{
				// Unity's bool conversion skips targets destroyed while waiting between waves.
				if(targetUnit[i])
				{
					targetUnit[i].OnDamage(damage, false, false, false);
					
					if(attackType == Lorneren.AttackType.Slow)
						targetUnit[i].ApplyStatus("tower_slow", mAttribute);
					else if(attackType == Lorneren.AttackType.Fire)
						targetUnit[i].ApplyStatus("tower_fire", mAttribute);
				}
			}
			
			yield return new WaitForSeconds (time);
			
			// Each wave hits the same (up to four) targets again.
			i = 0;
			
			for( ; i < targetUnit.Length && i < 4; ++i)
			{
				if(targetUnit[i])
				{
					targetUnit[i].OnDamage(damage, false, false, false);

					if(attackType == Lorneren.AttackType.Slow)
						targetUnit[i].ApplyStatus("tower_slow", mAttribute);
					else if(attackType == Lorneren.AttackType.Fire)
						targetUnit[i].ApplyStatus("tower_fire", mAttribute);
				}
			}
			
			yield return new WaitForSeconds (time);
			
			i = 0;

			for( ; i < targetUnit.Length && i < 4; ++i)
			{
				if(targetUnit[i])
				{
					targetUnit[i].OnDamage(damage, false, false, false);

					if(attackType == Lorneren.AttackType.Slow)
						targetUnit[i].ApplyStatus("tower_slow", mAttribute);
					else if(attackType == Lorneren.AttackType.Fire)
						targetUnit[i].ApplyStatus("tower_fire", mAttribute);
				}
			}
		}
	}

	public void SetStart(bool isStart)
	{
		m_isStart = isStart;
	}

	protected override bool _Update ()
	{
		return base._Update ();
	}

	/// <summary>
	/// A lift may show when the state machine is not in the change state, no lift is running, and
	/// the tower is empty or held by a camp other than the carrier's.
	/// </summary>
	public bool AvailShowLift(UnitObject flagman)
	{
		return m_fsm.currStateID != FSM_STATE.FSM_STATE_ID_CHANGE &&	(m_rider == null || m_rider.currentCamp != flagman.currentCamp) && m_isShowLift == false;
	}

	/// <summary>
	/// On an empty tower the flag carrier becomes the rider; on an occupied tower the rider is
	/// removed instead. The camp itself changes later, in HideLift.
	/// </summary>
	public void ShowLift(UnitObject flagMan)
	{
		if(m_rider == null)
		{
			m_rider = flagMan;		
			m_rider.ExitStatus();
			
			Lorneren.AttackType attackType = rider.unitItem.GetAttackType ();
			int damage = m_rider.unitObjData.attack / 3;
			int slow = 0;
			int holdTime = 0;
			
			// Fire takes its damage and hold time from the burn values, and Slow takes the slow
			// speed and time. Any other type leaves status empty, so mAttribute stays null.
			string status = string.Empty;
			if (attackType == Lorneren.AttackType.Fire) 
			{
				status = "debuff_Burn";
				damage = Mathf.FloorToInt(rider.unitItem.GetBurnDamage ());
				holdTime = Mathf.FloorToInt (rider.unitItem.GetBurnTime ());
			}
			else if (attackType == Lorneren.AttackType.Slow) 
			{
				status = "debuff_Slow";
				slow = rider.unitItem.GetSlowSpeed ();
				holdTime = Mathf.FloorToInt (rider.unitItem.GetSlowTime ());
			}
			
			if(status != string.Empty)
				mAttribute = new EKSkillDataWrapper.AttributeWrapper (new EKSkillData.Attribute(status, 100, slow, holdTime, EKApplyType.Time, EKTargetGroup.Enemy, EKTargetType.Foward, 1f, 1, EffectType.None, SoundManager.characterSoundName.none),0, damage);
			else
				mAttribute = null;
		}
		else
		{
			m_rider = null;
			mAttribute = null;
		}

		m_isShowLift = true;

		ObjectManager.Instance.ReTargetFlagMan();
		
		SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_elevator.ToString(), false);
		
		// Places the lift at the carrier, offset by 0.01 in z, mirrored for an Enemy carrier.
		m_liftTransform.position = new Vector3(flagMan.cachedTransform.position.x,flagMan.cachedTransform.position.y, flagMan.cachedTransform.position.z-0.01f);
		
		if(flagMan.currentCamp == CampType.Enemy)
		{
			m_liftTransform.localScale = new Vector3(-1f,1f,1f);
		}
		else
		{
			m_liftTransform.localScale = Vector3.one;
		}

		m_liftAnimation.CrossFadeAuto("animation", false, 1f, 0);
		// The trigger clears itself first so it fires once per ride, then hides and stops the
		// lift.
		m_liftAnimation.EndEventTrigger = delegate 
		{
			m_liftAnimation.EndEventTrigger = null;
			HideLift(flagMan); 	
			m_liftAnimation.SetStop();
		};
	}
	
	/// <summary>
	/// The camp comes from m_rider as ShowLift left it: a removed rider sends None and a new rider
	/// sends their camp. The missile port shows only while the tower is ridden.
	/// </summary>
	public void HideLift(UnitObject rider)
	{
		TObject.CampType campType = m_rider == null ? CampType.None : m_rider.currentCamp;
		
		CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_CHANGE_TEAM, 0, campType);
		
		m_liftTransform.localPosition = new Vector3(0f,9999f,0);
		
		m_isShowLift = false;
		
		if(missilePort != null)
		{
			if(m_rider == null)
			{
				missilePort.HideMissilePort();
			}
			else
			{
				missilePort.ShowMissilePort();
			}
		}
	}
	
	public void ChangeShadowScale(float size)
	{
		shadowTransform.localScale = Vector3.one * size;
	}
}
