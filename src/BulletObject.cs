/*
 * A projectile or hit effect owned by a WeaponObject, with three play paths. ShowBullet plays a
 * "show" animation whose "throw" event calls ThrowWeapon. ThrowWeapon flies along an arc in Update
 * until the bullet reaches its target point or touches an enemy trigger. HitBullet plays a "hit"
 * animation at the target and attacks on each "hit" event. HitThrowWeapon ends a throw with
 * sounds, end animations and one Attack. HideBullet then moves the object off-screen and returns
 * it to Idle for reuse. SetOwnerWeapon must run first, because every path reads the owner weapon.
 */
using UnityEngine;

[System.Serializable]
public class BulletObject : baseObject {

	public enum BulletState {
		Idle,
		Show,
		Throw,
		Hit,
	}

	public enum BulletDir {
		Left = -1,
		Right = 1,
	}

	/// <summary>
	/// Throw is the only state in which Update moves the bullet and OnTriggerEnter2D reacts to
	/// contacts.
	/// </summary>
	private BulletState m_currentState = BulletState.Idle;

	public Spine.Unity.SkeletonAnimation skeletonAnimation;

	public SpineAnimationManager spineAnimationManager;

	public SpineAnimationManager[] hitEffects;

	/// <summary>
	/// When true, a thrown hit waits for the first hit effect's "hit" event before dealing damage,
	/// instead of attacking at once.
	/// </summary>
	public bool isDelayDamage = false;
	
	private Transform m_cachedTransform;
	private WeaponObject m_ownerWeaponObject;
	private TObject m_targetObject = null;
	private Vector3 m_startPosition;
	private Vector3 m_targetPosition;
	private Vector3 m_currentPosition;
	private float m_targetDistance;
	private float m_moveDistance;
	private bool m_isThrow = false;
	public bool isRotate = false;
	private float m_throwTimer = 0;

	private float m_throwTime = 0;
	/// <summary>
	/// This is the throw distance divided by maxRange and scales the height of the ballistic curve.
	/// </summary>
	private float m_throwPower;
	private float m_throwDistance;
	
	private BulletDir m_dir = BulletDir.Right;

	public BulletState CurrentState { get { return m_currentState; } }

	public Transform cachedTransform {

		get {
			if (m_cachedTransform == null) {

				m_cachedTransform = transform;
			}
			return m_cachedTransform;
		}
	}

	public bool isThrow
	{
		get { return m_isThrow; }
	}

	public EKSkillDataWrapper skill { get; private set;}

	//=================================================================================================
	//	Init  Method
	//=================================================================================================
	private void Awake() {
		_Inited();
	}

	private void _Inited() {
		
		// A SpineAnimationManager is added if none is found, so later calls can use it without a
		// null check.
		gameObject.layer = LayerMask.NameToLayer("Bullet");
		
		if(skeletonAnimation == null) {
			skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
		}

		if(spineAnimationManager == null) {
			spineAnimationManager = GetComponent<SpineAnimationManager>();

			if(spineAnimationManager == null) {
				spineAnimationManager = gameObject.AddComponent<SpineAnimationManager>();
			}
		}
	}

	public void SetOwnerWeapon(WeaponObject ownerWeapon, string skinName = "") {

		m_ownerWeaponObject = ownerWeapon;

		if(ObjectManager.Instance) {
			cachedTransform.parent = ObjectManager.Instance.weapons;
		}
		else {
			cachedTransform.parent = ownerWeapon.transform;
		}
		

		// When the skeleton exists, this looks for a skin with the requested name. If none
		// matches, it falls back to the first skin in the data.
		if(skinName != string.Empty) {
			skeletonAnimation.initialSkinName = skinName;

			if(skeletonAnimation.skeleton != null) {
				
				skinName = string.Empty;
				foreach(Spine.Skin skin in skeletonAnimation.skeleton.Data.Skins) {
					
					if(skin.Name == skeletonAnimation.initialSkinName) {
						skinName = skin.Name;
						break;
					}
					else if(skinName == string.Empty) {
						skinName = skin.Name;
					}
				}
				skeletonAnimation.skeleton.SetSkin(skinName);
			}
		}
		// Hiding at the end leaves a newly assigned bullet Idle and off-screen.
		HideBullet();
	}

	public void SetDir(BulletDir dir) {

		if(m_dir != dir) 
		{
			if(dir == BulletDir.Left)
			{
				cachedTransform.localScale = new Vector3(-1f, 1f, 1f);
			}
			else
			{
				cachedTransform.localScale = new Vector3(1f, 1f, 1f);
			}
			m_dir = dir;
		}
	}

	public void SetPause(bool isPause) {

		if(m_isPause != isPause) {

			if(spineAnimationManager != null) {
				if(isPause) {
					spineAnimationManager.Pause();
				}
				else {
					spineAnimationManager.Play(1f);
				}
			}
			m_isPause = isPause;
		}
	}

	public override void SetTimeScale (float time)
	{
		base.SetTimeScale (time);

		// The base class still receives the scale, but the animation speed is not changed during a
		// throw.
		if(m_currentState == BulletState.Throw)
		{
			return;
		}
		
		if(spineAnimationManager != null) {
			spineAnimationManager.SetTimeScale (time);
		}
	}
	
	public void HideBullet() {
		// The bullet is parked far below the scene instead of being deactivated, so it can be
		// reused at once.
		cachedTransform.position = new Vector3(0, -99999, 0);
		spineAnimationManager.SetStop ();
		for(int i = 0; i < hitEffects.Length; ++i) {
			hitEffects [i].SetStop ();
		}
		m_currentState = BulletState.Idle;
		m_targetObject = null;
	}

	public void ThrowWeapon(Vector3 targetPosition, float maxRange = 1f, EKSkillDataWrapper skill = null) {
		

		// The start point is reset only when the bullet comes from Idle. A throw started from
		// ShowBullet keeps the position that ShowBullet set.
		if( m_currentState == BulletState.Idle ) {
			m_startPosition = new Vector3( m_ownerWeaponObject.cachedTransform.position.x,
			                              m_ownerWeaponObject.cachedTransform.position.y,
			                              m_ownerWeaponObject.cachedTransform.position.z + (-100f) );

			cachedTransform.position = m_startPosition;
		}


		if (m_ownerWeaponObject.throwSoundName != SoundManager.characterSoundName.none) {
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, m_ownerWeaponObject.throwSoundName.ToString(), false);
		}

		m_targetObject = null;
		this.skill = skill;
		m_currentState = BulletState.Throw;
		spineAnimationManager.CrossFadeAuto("throw", true);
		// Alpha is restored because HitThrowWeapon sets it to 0 when no "end" animation exists.
		skeletonAnimation.skeleton.a = 1;
		
		m_targetPosition = targetPosition;
		// The target x is clamped to the stage range with a margin of 10. The target y is never
		// above the weapon, and z matches the start so the flight is two-dimensional.
		m_targetPosition.x = Mathf.Clamp(m_targetPosition.x, Stage.selectStageData.startXPos - 10f , Stage.selectStageData.endXPos + 10f );
		m_targetPosition.y = Mathf.Min(m_ownerWeaponObject.cachedTransform.position.y, m_targetPosition.y );
		m_targetPosition.z = m_startPosition.z;
		m_currentPosition = cachedTransform.position;
		// Only x and y count. For example, start (0,0) and target (3,4) give a distance of 5, and
		// with maxRange 1 the power is 5.
		m_throwDistance = Vector2.Distance( m_startPosition, m_targetPosition);
		m_throwPower = m_throwDistance / maxRange;

	}

	private void _UpdateThrowWeapon() {
		
		if(m_currentState == BulletState.Throw) {

			// m_currentPosition is the straight-line point without the arc offset, so arrival is
			// measured on that line. If start equals target, the first update hits before the
			// division below can divide by zero.
			float curTargetDist = Vector2.Distance(m_currentPosition, m_targetPosition);
			if(curTargetDist < 0.02f) {
				
				HitThrowWeapon(m_targetObject);
			}
			else {

				// Progress goes from 0 to 1; with a total of 5 and 2 remaining, t is 0.6. The base
				// point moves at weaponSpeed units per second, and the curve value times the power
				// is added to y.
				float t = 1f - curTargetDist/m_throwDistance;
				m_currentPosition = Vector3.MoveTowards(m_currentPosition, m_targetPosition, m_ownerWeaponObject.weaponSpeed * Time.deltaTime);
				Vector3 resultPosition = m_currentPosition;
				resultPosition.y += m_ownerWeaponObject.BallisticCurve.Evaluate(t) * m_throwPower;
				
				cachedTransform.position = resultPosition;
			}
		}
	}

	public void HitThrowWeapon(TObject targetObject = null) {
		// Setting Hit stops movement in Update and ignores further triggers.
		m_currentState = BulletState.Hit;
		float spineTime = 0;
		float hitEffectTime = 0;

		if (m_ownerWeaponObject.hitSoundName != SoundManager.characterSoundName.none) {
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, m_ownerWeaponObject.hitSoundName.ToString(), false);
		} else {
			if(targetObject is BaseCampObject){
				SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_camp.ToString(), false);
			}else{
				SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_basic.ToString(), false);
			}
		}

		SpineAnimationManager maxTimeSpineManager = null;
		// If an "end" animation exists, its completion hides the bullet. Otherwise the skeleton is
		// made invisible at once.
		if(spineAnimationManager.AvailableAnimtion("end")) {
			spineAnimationManager.CrossFadeAuto("end");
			spineAnimationManager.EndEventTrigger = () => {
				HideBullet();
				spineAnimationManager.EndEventTrigger = null;
			};
			spineTime = spineAnimationManager.currentTrack.endTime;
		}
		else {
			skeletonAnimation.skeleton.a = 0;
		}

		for(int i = 0; i < hitEffects.Length; ++i) {
			hitEffects[i].CrossFadeAuto("end");
			if(i == 0) {
				// Only the first effect's "hit" event deals delayed damage.
				hitEffects[0].EventTrigger = (eventName, param) => {
					if(eventName == "hit") {
						if(isDelayDamage) {
							m_ownerWeaponObject.Attack(targetObject, cachedTransform.position, skill );
						}
					}
				};
			}
			if(hitEffectTime < hitEffects[i].currentTrack.endTime) {
				maxTimeSpineManager = hitEffects[i];
				hitEffectTime = hitEffects[i].currentTrack.endTime;
			}
		}

		// If no effect has a positive end time, Attack runs at once even when isDelayDamage is
		// set.
		if(maxTimeSpineManager != null) {
			if(!isDelayDamage) {
				m_ownerWeaponObject.Attack(targetObject, cachedTransform.position, skill );
			}
			
			// The longer-lasting hit effect takes over hiding, so the bullet is not hidden while
			// that effect still plays.
			if(hitEffectTime > spineTime) {
				spineAnimationManager.EndEventTrigger = null;
				
				maxTimeSpineManager.EndEventTrigger = () => {
					HideBullet();
					spineAnimationManager.EndEventTrigger = null;
				};
			}
		}
		else{
			m_ownerWeaponObject.Attack(targetObject, cachedTransform.position, skill );
		}

		// If there is neither an "end" animation nor any hit-effect length, the bullet hides
		// straight away.
		if(spineTime + hitEffectTime == 0) {
			HideBullet();
		}
	}
	
	public void ShowBullet(TObject targetObject , Vector3 targetPosition, EKSkillDataWrapper skill = null) {

		this.skill = skill;
		m_currentState = BulletState.Show;
		m_targetObject = targetObject;
		m_targetPosition = targetPosition;
		
		// Effect_Self keeps the weapon's depth. Other weapons are offset by -100 in z.
		float depth = m_ownerWeaponObject.weaponType == WeaponObject.WeaponType.Effect_Self ? 
			m_ownerWeaponObject.cachedTransform.position.z : 
				m_ownerWeaponObject.cachedTransform.position.z + (-100f);

		m_startPosition = new Vector3( m_ownerWeaponObject.cachedTransform.position.x,
		                              m_ownerWeaponObject.cachedTransform.position.y,
		                              depth );


		cachedTransform.position = m_startPosition;
		spineAnimationManager.CrossFadeAuto("show");
		spineAnimationManager.EventTrigger = (eventName, param) => {
			if(eventName == "throw") {
				// maxRange 1 makes the throw power equal to the throw distance.
				ThrowWeapon(targetPosition, 1, skill);
			}
		};
	}
	
	public void HitBullet(TObject targetObject , Vector3 targetPosition, EKSkillDataWrapper skill = null) {

		this.skill = skill;
		m_currentState = BulletState.Hit;
		m_targetObject = targetObject;
		m_targetPosition = targetPosition;
		
		float depth = m_ownerWeaponObject.weaponType == WeaponObject.WeaponType.Effect_Self ? 
			m_ownerWeaponObject.cachedTransform.position.z : 
				m_ownerWeaponObject.cachedTransform.position.z + (-100f);

		// The bullet is placed at the target's x but at the weapon's height.
		cachedTransform.position = new Vector3( m_targetPosition.x,
		                                         m_ownerWeaponObject.cachedTransform.position.y,
		                                         depth );

		// For Effect_Self, the position passed to Attack follows the target object's current x, so
		// targetObject must not be null here.
		if(m_ownerWeaponObject.weaponType == WeaponObject.WeaponType.Effect_Self) {
			m_targetPosition.x = targetObject.cachedTransform.position.x;
		}

		spineAnimationManager.CrossFadeAuto("hit");

		int hitCount = 0;
		// hitCount numbers each "hit" event, so Attack receives 1 for the first hit, 2 for the
		// second, and so on.
		spineAnimationManager.EventTrigger = (eventName, param) => {
			if(eventName == "hit") {
				hitCount += 1;

				if (m_ownerWeaponObject.hitSoundName != SoundManager.characterSoundName.none) {
					SoundManager.instance.PlaySound(SoundManager.SoundType.character, m_ownerWeaponObject.hitSoundName.ToString(), false);
				} else {
					if(targetObject is BaseCampObject){
						SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_camp.ToString(), false);
					}else{
						SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_basic.ToString(), false);
					}
				}
				
				m_ownerWeaponObject.Attack(m_targetObject, m_targetPosition, this.skill, hitCount, param);
			}
		};
		// When the animation ends, both triggers are cleared before hiding so they cannot fire on
		// reuse.
		spineAnimationManager.EndEventTrigger = () => {
			spineAnimationManager.EventTrigger = null;
			spineAnimationManager.EndEventTrigger = null;
			HideBullet();	
		};
	}

	public void Update() {

		// Nothing runs until an owner is set, and a pause freezes the flight.
		if(m_ownerWeaponObject) {

			if(m_isPause) {
				return;
			}
			
			_UpdateThrowWeapon();
		}

	}
	//=================================================================================================
	//	AttackCallback
	//=================================================================================================
	public void OnTriggerEnter2D(Collider2D other) {

		// Contacts count only during a throw and only with colliders on a different layer from the
		// owner's object. The target is taken from the collider's parent.
		if(m_currentState == BulletState.Throw && m_ownerWeaponObject.ownerObject.gameObject.layer != other.gameObject.layer) {

			TObject targetObject = other.transform.parent.gameObject.GetComponent<TObject>();
			if(targetObject && m_ownerWeaponObject) {
				
				HitThrowWeapon(targetObject);
			}
		}
	}
}
