/*
 * Holds one battle-field object's camp, type, model, shadow, weapons and battle values, and steps
 * its state machine from Unity's Update through the virtual _Update, which subclasses override and
 * then call. The model fields stay null until SetSkeletonModel runs, and SetPause only drives
 * animation once they are set. Edge, facing and range checks all derive from the transform's x
 * position and modelScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An object on the battle field: its camp, model, shadow, weapons, battle values and state
/// machine, which runs a step every frame while the object is active and not paused.
/// </summary>
public class TObject : baseObject
{
	public enum CampType
	{
		None,
		Player,
		Enemy,
	}

	public enum ObjectType
	{
		Unit,
		Hero,
		Missile,
	}

	/// <summary>
	/// Stays None until SetCampType runs, and AvailableAction returns false for None, so an object
	/// with no camp never finds a target.
	/// </summary>
	protected CampType m_currentCamp = CampType.None;
	protected ObjectType m_objType = ObjectType.Unit;
	protected internal CFSM m_fsm;
	public CFSMMsg currFSMMsg = new CFSMMsg(FSM_INPUT.FSM_INPUT_ID_IDLE, 0f, null);

	protected TObject m_targetObject;
	protected Vector3 m_defaultPosition;
	/// <summary>
	/// False until ShowObject or SetActive(true); while false, _Update skips the state machine and
	/// isLive is false whatever the hit points.
	/// </summary>
	protected bool m_isActive = false;

	public List<WeaponObject> weapons = new List<WeaponObject>();
	public Transform weaponParent;
	public ObjectData objectData = new ObjectData();
	public SkeletonRenderSize skeletonRenderSize;

	Transform m_cachedTransform;
	Transform m_modelTransform;
	Spine.Unity.SkeletonAnimation m_modelSkeleton;
	SpineAnimationManager m_modelAnimationManager;
	Transform m_shadowTransform;
	SpriteRenderer m_shadowRenderer;

	public Transform cachedTransform
	{
		get
		{
			if (m_cachedTransform == null)
				m_cachedTransform = transform;
			return m_cachedTransform;
		}
	}

	public Transform modelTransform { get { return m_modelTransform; } }
	public Spine.Unity.SkeletonAnimation modelSkeleton { get { return m_modelSkeleton; } }
	public SpineAnimationManager modelAnimationManager { get { return m_modelAnimationManager; } }

	public Transform shadowTransform
	{
		get
		{
			// Created on first access with no parent and no sprite; shadowRenderer likewise adds
			// its SpriteRenderer on first access.
			if (m_shadowTransform == null)
				m_shadowTransform = new GameObject("shadow").transform;
			return m_shadowTransform;
		}
	}

	public SpriteRenderer shadowRenderer
	{
		get
		{
			if (m_shadowRenderer == null)
				m_shadowRenderer = shadowTransform.gameObject.AddComponent<SpriteRenderer>();
			return m_shadowRenderer;
		}
	}

	public CampType currentCamp { get { return m_currentCamp; } }
	public TObject targetObject { get { return m_targetObject; } }
	public ObjectType objType { get { return m_objType; } }
	public bool isActive { get { return m_isActive; } }

	public virtual bool isLive
	{
		get { return m_isActive && objectData.currentHitPoint > 0; }
	}

	/// <summary>The model's size: the render size's half size on each side, or one unit.</summary>
	public Vector3 modelScale
	{
		// With modelHalfSize 3, modelScale is (6, 6, 6), so leftXPos and rightXPos lie 3 either
		// side of centerXPos; with no render size they lie 0.5 either side.
		get { return skeletonRenderSize != null ? Vector3.one * skeletonRenderSize.modelHalfSize * 2f : Vector3.one; }
	}

	public float centerXPos { get { return cachedTransform.position.x; } }
	public float leftXPos { get { return centerXPos - modelScale.x / 2f; } }
	public float rightXPos { get { return centerXPos + modelScale.x / 2f; } }

	void Awake()
	{
		_Init();
	}

	void Update()
	{
		_Update();
	}

	protected virtual void _Init()
	{
	}

	/// <summary>Runs the state machine one step; false while inactive or paused.</summary>
	protected virtual bool _Update()
	{
		// Skipping returns false so overrides that return base._Update can tell whether the step
		// ran.
		if (m_isActive == false || m_isPause || m_fsm == null)
			return false;

		m_fsm.Update();
		return true;
	}

	/// <summary>Puts the model prefab under this object and takes its skeleton and animations.</summary>
	public void SetSkeletonModel(GameObject modelAsset)
	{
		// A null asset leaves the model fields as they were, so they can still be null afterwards.
		if (modelAsset == null)
			return;

		GameObject model = GameObject.Instantiate(modelAsset) as GameObject;
		m_modelTransform = model.transform;
		m_modelTransform.parent = cachedTransform;
		m_modelTransform.localPosition = Vector3.zero;
		// The prefab's own scale is overwritten; only the parent's scale sizes the model.
		m_modelTransform.localScale = Vector3.one;
		m_modelSkeleton = model.GetComponent<Spine.Unity.SkeletonAnimation>();
		m_modelAnimationManager = model.GetComponent<SpineAnimationManager>();
		if (m_modelAnimationManager == null)
			m_modelAnimationManager = model.AddComponent<SpineAnimationManager>();
	}

	public void SetObjectData(ObjectData data)
	{
		objectData.CopyFrom(data);
	}

	public virtual void SetCampType(CampType campType)
	{
		m_currentCamp = campType;
	}

	public virtual void ShowObject(Vector3 position)
	{
		cachedTransform.position = position;
		SetActive(true);
	}

	public virtual void HideObject()
	{
		SetActive(false);
	}

	public virtual void SetActive(bool active)
	{
		m_isActive = active;
		gameObject.SetActive(active);
	}

	public virtual void ResetData()
	{
		// Hit points are restored by direct assignment from currentMaxHitPoint, so an active
		// object is live again.
		objectData.currentHitPoint = objectData.currentMaxHitPoint;
		m_targetObject = null;
		m_isPause = false;
	}

	public virtual void SetPause(bool pause)
	{
		m_isPause = pause;
		// Without a model only the flag changes; resuming always sets animation speed 1, whatever
		// speed was set before the pause.
		if (modelAnimationManager == null)
			return;
		if (pause)
			modelAnimationManager.Pause();
		else
			modelAnimationManager.Play(1f);
	}

	/// <summary>Takes the damage from the hit points, to zero at the least.</summary>
	public virtual void OnDamage(int damage, bool isPowerful, bool isSkill, bool isCritical)
	{
		// Dead or inactive objects ignore damage, and recovery below likewise.
		if (isLive == false)
			return;
		objectData.SetCurrentHitPoint(objectData.currentHitPoint - damage);
	}

	public virtual void OnRecovery(int recovery)
	{
		if (isLive == false)
			return;
		objectData.SetCurrentHitPoint(objectData.currentHitPoint + recovery);
	}

	public virtual void ApplyStatus(string skillId, EKSkillDataWrapper.AttributeWrapper attribute)
	{
	}

	/// <summary>
	/// The base object never climbs or takes a basic action; subclasses override these to allow it.
	/// </summary>
	public virtual bool AvailableClimbTower()
	{
		return false;
	}

	public virtual bool AvailableBasicAction(float penalty = 0)
	{
		return false;
	}

	/// <summary>True when the target stands ahead of this object within the range.</summary>
	public virtual bool AvailableAction(TObject targetObject, EKTargetInfo targetInfo, float panaltyRange = 0f)
	{
		if (targetObject == null || currentCamp == CampType.None)
			return false;

		float range = targetInfo.range + panaltyRange;
		// Player at x 10 with width 2 (edges 9 and 11) and range 1.5: a target counts when its
		// left edge is at most 12.5 and its right edge at least 9. Enemy objects use the mirror
		// test toward smaller x.
		if (currentCamp == CampType.Player)
			return targetObject.leftXPos <= rightXPos + range && targetObject.rightXPos >= leftXPos;
		return targetObject.rightXPos >= leftXPos - range && targetObject.leftXPos <= rightXPos;
	}

	public virtual void Attack()
	{
	}

	/// <summary>True when the unit stands ahead of this object, as its camp faces.</summary>
	public bool isUnitFoward(TObject unit)
	{
		// Equal x counts as not ahead for either camp; camp None uses the player's direction.
		if (currentCamp == CampType.Enemy)
			return unit.centerXPos < centerXPos;
		return unit.centerXPos > centerXPos;
	}

	public Vector3 GetCenterPosition()
	{
		// Raises the transform's position by half the model's height, 3 for modelHalfSize 3.
		return cachedTransform.position + new Vector3(0f, modelScale.y / 2f, 0f);
	}
}
