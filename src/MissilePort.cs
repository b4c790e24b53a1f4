/*
 * Holds one missile-launching attachment that fires a tower rider's special attack from up to
 * three weapon models mounted on a Spine bone. CreateMissilePort builds the object and calls
 * LoadModel, which fills the weapons list. SetOwnerTowerObject must run before ShowMissilePort or
 * AvailableBasicAction, since both read the tower's rider. ShowMissilePort copies the rider's
 * special-attack data into the port, its targeting info and each weapon, then sends the appear
 * message to the state machine. The camp chosen in SetCampType sets which way the weapons fire and
 * which side AvailableAction accepts targets from.
 */
using UnityEngine;



public class MissilePort : TObject {

	private TowerObject m_ownerTower	= null;

	/// <summary>
	/// Targeting info used by AvailableBasicAction; it starts with zero ranges and gets real values
	/// in ShowMissilePort.
	/// </summary>
	EKTargetInfo mTargetInfo		= new EKTargetInfo( EKTargetGroup.Enemy, EKTargetType.Foward, 0.0f, 0.0f );


	public TowerObject ownerTower
	{
		get
		{
			return m_ownerTower;
		}
		private set
		{
			m_ownerTower		= value;
		}
	}
	public EffectType attackEffect
	{
		get;
		private set;
	}

	public SoundManager.characterSoundName attackSound
	{
		get;
		private set;
	}
	public SoundManager.characterSoundName attackVoice
	{
		get;
		private set;
	}

	public SoundManager.characterSoundName throwSound
	{
		get;
		private set;
	}

	public Lorneren.AttackType attackType
	{
		get;
		private set;
	}

	public float attackRange
	{
		get;
		private set;
	}

	public float attackSpeed
	{
		get;
		private set;
	}

	/// <summary>
	/// The missile object type and the port's own state machine are set here; the machine is given
	/// this port as its owner.
	/// </summary>
	protected override void _Init()
	{
		m_objType				= TObject.ObjectType.Missile;
		m_fsm					= new CFSM_MissilePort();
		m_fsm.ownerObject		= this;
	}

	public static MissilePort CreateMissilePort()
	{
		GameObject obj							= new GameObject( "MissilePort" );
		MissilePort missilePort					= obj.AddComponent<MissilePort>();

		missilePort.skeletonRenderSize			= obj.AddComponent<SkeletonRenderSize>();
		// The model half size is fixed at 3 for every port rather than taken from the loaded
		// model.
		missilePort.skeletonRenderSize.modelHalfSize	= 3f;

		missilePort.LoadModel();

		// With no camp, AvailableBasicAction and AvailableAction both return false until a real
		// camp is set.
		missilePort.SetCampType( TObject.CampType.None );

		return missilePort;
	}



	// 아군/적군 구분
	public override void SetCampType( TObject.CampType campType )
	{
		// Nothing happens when the camp is unchanged, so weapon directions are only rewritten on a
		// real switch.
		if ( m_currentCamp != campType )
		{
			m_currentCamp									= campType;

			// Enemy ports fire left and player ports fire right; a null weapon slot is skipped.
			switch ( campType )
			{
				// 지형지물의 경우에는 다른 유닛으로 부터 공격을 당하지 않기 때문에, 적군/아군의 구분을 할 필요가 없다 
				case CampType.Enemy:
					for ( int wIndex = 0; wIndex < weapons.Count; wIndex++ )
					{
						if ( weapons[wIndex] != null )
						{
							weapons[wIndex].SetDir( BulletObject.BulletDir.Left );
						}
					}
					break;

				case CampType.Player:
					for ( int wIndex = 0; wIndex < weapons.Count; wIndex++ )
					{
						if ( weapons[wIndex] != null )
						{
							weapons[wIndex].SetDir( BulletObject.BulletDir.Right );
						}
					}
					break;

				case CampType.None:
					break;
			}
		}
	}

	/// <summary>
	/// The weapons list must be empty when this runs, because a weapon added in pass wIndex is read
	/// back as weapons[wIndex].
	/// </summary>
	public void LoadModel()
	{
		// Body 미리생성
		SetSkeletonModel( ResourcesManager.LoadAsset<GameObject>( AssetManager.AssetBundleType.Prefab_Tower, "Tower/missile/missile" ) ); 

		modelSkeleton.initialSkinName						= "default";
		modelSkeleton.Initialize( true );

		// Slot prefabs are named missile_weapon, missile_weapon1 and missile_weapon2; a missing
		// prefab adds a null entry so the later slots keep their index.
		for ( int wIndex = 0; wIndex < 3; wIndex++ )
		{
			string weaponName								= ( wIndex == 0 ) ? "weapon" : string.Format( "weapon{0}", wIndex );
			GameObject missileObj							= ResourcesManager.LoadAsset<GameObject>( AssetManager.AssetBundleType.Prefab_Tower, string.Format( "Tower/missile/missile_{0}", weaponName ) ); 

			if ( missileObj )
			{
				GameObject weapon							= GameObject.Instantiate( missileObj ) as GameObject;
				
				if ( weapon != null )
				{
					weapons.Add( weapon.GetComponent<WeaponObject>() );

					if ( weapons[wIndex] != null )
					{
						// One shared parent is made for all weapons, on the first weapon that
						// loads, and it follows the "target_1" bone only if the skeleton has that
						// bone.
						if ( weaponParent == null ) 
						{
							GameObject attachObj			= new GameObject( "targetObject" );
							weaponParent					= attachObj.transform;
							weaponParent.parent				= modelTransform;
							weaponParent.localPosition		= Vector3.zero;
							weaponParent.localScale			= Vector3.one;


							Spine.Bone targetBone			= modelSkeleton.skeleton.FindBone( "target_1" );
							if ( targetBone != null )
							{
								Spine.Unity.BoneFollower boneFollower	= attachObj.AddComponent<Spine.Unity.BoneFollower>();
								boneFollower.skeletonRenderer			= modelSkeleton;
								boneFollower.boneName					= "target_1";
							}
						}

						weapons[wIndex].transform.parent	= weaponParent;
						weapons[wIndex].transform.localPosition	= Vector3.zero;
						weapons[wIndex].transform.localScale	= Vector3.one;

						weapons[wIndex].init( this );
					}
				}
			}
			else
			{
				weapons.Add( null );
			}
		}
	}

	public void SetOwnerTowerObject( TowerObject towerObj )
	{
		ownerTower					= towerObj;
	}

	public void ShowMissilePort()
	{
		// The port is shown only when the owner tower has a rider whose special attack rate is
		// above zero; otherwise this call does nothing.
		if ( ownerTower != null && ownerTower.rider != null && ownerTower.rider.unitItem.GetSpecialAttackRate() > 0 )
		{
			// 필드 보스는 speicalAttack에 해당하는 값이 Xml Data엔 없다.
			// 따라서, 일반공격에 해당하는 정보를 적어줌.
			attackEffect								= ownerTower.rider.unitItem.unitData.specialAttackEffect;
			attackSound									= ownerTower.rider.unitItem.unitData.specialAttackSound;
			attackVoice									= ownerTower.rider.unitItem.unitData.specialAttackVoice;
			throwSound									= ownerTower.rider.unitItem.unitData.throwSound;

			attackType									= ownerTower.rider.unitItem.unitData.specialAttackType;
			attackRange									= ownerTower.rider.unitItem.unitData.specialAttackRange;
			attackSpeed									= ownerTower.rider.unitObjData.specialAttackRate;

			SetObjectData( ownerTower.rider.objectData );
			// The attack range becomes the search distance used by AvailableBasicAction, with the
			// area range as the second value.
			mTargetInfo.SetInfo( EKTargetGroup.Enemy, EKTargetType.Foward, attackRange, ownerTower.rider.unitItem.unitData.specialAttackAreaRange );

			ShowObject();

			CFSM.SendFSMMessage( this, FSM_INPUT.FSM_INPUT_ID_APPEAR, 0.0f );

			// This loop reads three entries, so it depends on LoadModel having filled all three
			// slots.
			for ( int idx = 0; idx < 3; idx++ )
			{
				if ( weapons[idx] != null )
				{
					weapons[idx].SetAttackInfo( true, ownerTower.rider.unitItem.GetSpecialAttackAreaRange(), ownerTower.rider.unitItem.GetSpecialAttackType() );
					weapons[idx].hitSoundName			= ownerTower.rider.unitItem.unitData.specialAttackHitSound;
					weapons[idx].hitEffectType			= ownerTower.rider.unitItem.unitData.specialAttackHitEffect;
				}
			}
		}
	}

	public void HideMissilePort()
	{
		CFSM.SendFSMMessage( this, FSM_INPUT.FSM_INPUT_ID_HIDE, 0.0f );
	}


	public override bool AvailableBasicAction( float penalty = 0.0f )
	{
		// The owner tower must be set here whenever the camp is not None, because its rider is
		// read without a null check.
		if( currentCamp == CampType.None || ownerTower.rider == null )
			return false;

		// The found target is kept in m_targetObject; the method only reports whether one was
		// found.
		m_targetObject				= ObjectManager.Instance.GetTargetUnit( this, mTargetInfo );
		if( m_targetObject == null )
			return false;
		else
			return true;
	}


	/// <summary>
	/// A target counts only if it lies wholly on the firing side: for a player port its left edge
	/// must be at or past the port's right edge, for an enemy port its right edge at or before the
	/// port's left edge.
	/// </summary>
	public override bool AvailableAction( TObject targetObject, EKTargetInfo targetInfo, float panaltyRange = 0f )
	{
		if( currentCamp == CampType.None )
			return false;

		if ( targetObject )
		{
			if ( currentCamp == CampType.Player )
			{
				if ( targetObject.leftXPos >= rightXPos )
				{
					return true;
				}
			}
			else
			{
				if ( targetObject.rightXPos <= leftXPos )
				{
					return true;
				}
			}
		}
		return false;
	}


	public void ShowObject()
	{
		cachedTransform.localPosition	= Vector3.zero;

		if ( modelTransform != null )
			modelTransform.localPosition	= Vector3.zero;
		
		SetActive( true );
	}

	public override void HideObject()
	{
		// The object is moved to (9999, 9999, 0) before it is deactivated; ShowObject puts its
		// local position back at zero.
		cachedTransform.position			= new Vector3( 9999.0f, 9999.0f, 0.0f );

		SetActive( false );
	}
}
