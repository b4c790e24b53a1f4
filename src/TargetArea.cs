/*
 * Holds a tower's attack zone: the Spine skeletons for the zone marker, hit and spike animations,
 * two particle effects, and the list of units of the camp opposite the tower's rider that stand in
 * range. The owning tower registers itself through SetTower. AvailableAttack then queries the
 * object manager around the marker's x position and stores the result in targetUnits, which the
 * tower reads when it attacks. Hiding moves skeletons to x 9999 instead of deactivating them.
 * ResetData and HideTargetArea both empty the target list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TargetArea : MonoBehaviour
{
	Transform					m_cachedTransform		= null;
	[SerializeField] public Transform targetSkeletonTransform;
	[SerializeField] public SpineAnimationManager targetObjectAnimation;
	[SerializeField] public Spine.Unity.SkeletonAnimation targetSkeleton;
	[SerializeField] public Spine.Unity.SkeletonAnimation hitSkeleton;
	[SerializeField] public SpineAnimationManager hitAnimation;
	[SerializeField] public Spine.Unity.SkeletonAnimation spikeSkeleton;
	[SerializeField] public SpineAnimationManager spikeAnimation;
	[SerializeField] public ParticleSystem bubleHitEffect;
	[SerializeField] public ParticleSystem burnAttackEffect;
	
	TowerObject m_ownerTower		= null;

	List<TObject> m_targetUnits 	= new List<TObject>();
	
	public List<TObject> targetUnits
	{
		get{ return m_targetUnits; }
	}

	public Transform cachedTransform
	{
		get
		{
			if(m_cachedTransform == null)
			{
				m_cachedTransform = base.transform;
			}
			return m_cachedTransform;
		}
	}
	
	public TowerObject ownerTower
	{
		get{ return m_ownerTower; }
	}

	/// <summary>
	/// Returns false without querying when the tower has no rider. An Enemy rider targets Player
	/// units and any other camp targets Enemy units. The list is replaced on each call, not
	/// appended to.
	/// </summary>
	public bool AvailableAttack()
	{
		if(ownerTower.rider == null)
			return false;

		TObject.CampType targetCamp = TObject.CampType.Enemy;
		if(ownerTower.rider.currentCamp == TObject.CampType.Enemy)
			targetCamp = TObject.CampType.Player;

		// Only the x coordinate of the target skeleton is passed, so height plays no part in the
		// query, together with the fixed 1.9 value.
		m_targetUnits = ObjectManager.Instance.GetAreaInUnits(targetCamp, 1.9f, targetSkeletonTransform.position.x);

		return targetUnits.Count > 0;
	}
	
	/// <summary>
	/// Enemy mirrors the marker horizontally and uses the "red" skin, while Player keeps unit scale
	/// and the "blue" skin; both set the same burn effect rotation. Any other camp, such as None,
	/// leaves the model as it was.
	/// </summary>
	public void SetCampModel(TObject.CampType campType)
	{
		switch(campType)
		{
		case TObject.CampType.Enemy:
			targetObjectAnimation.transform.localScale = new Vector3(-1f,1f,1f);
			targetSkeleton.skeleton.SetSkin("red");
			burnAttackEffect.transform.localRotation = Quaternion.Euler(new Vector3(20f,90f,0f));
			break;
			
		case TObject.CampType.Player:
			targetObjectAnimation.transform.localScale = new Vector3(1f,1f,1f);
			targetSkeleton.skeleton.SetSkin("blue");
			burnAttackEffect.transform.localRotation = Quaternion.Euler(new Vector3(20f,90f,0f));
			break;
			
		}
	}
	
	void Awake()
	{
		_Inited();
	}
	
	void _Inited()
	{
		gameObject.layer = LayerMask.NameToLayer("Bullet");
	}
	
	public void SetTower(TowerObject ownerTower)
	{
		m_ownerTower = ownerTower;
	}

	/// <summary>
	/// Clears the pause flag first so that a later SetPause(true) is not skipped by the equality
	/// check in SetPause.
	/// </summary>
	public void ResetData()
	{
		m_isPause			= false;

		targetUnits.Clear();

		HideTargetArea();
		HideHitEffect();
		HideBubbleHitEffect();
		HideBurnAttackEffect();

	}

	bool m_isPause = false;

	/// <summary>
	/// Repeated calls with the same value do nothing, so Play(1f) only runs on a real resume; all
	/// three animations are paused or resumed together.
	/// </summary>
	public void SetPause(bool pause)
	{
		if(m_isPause == pause)
			return;

		if(pause == true)
		{
			targetObjectAnimation.Pause();
			hitAnimation.Pause();
			spikeAnimation.Pause();
		}
		else
		{
			targetObjectAnimation.Play(1f);
			hitAnimation.Play(1f);
			spikeAnimation.Play(1f);
		}

		m_isPause  = pause;
	}
	
	public void ShowTargetArea()
	{
		// Brings the marker back from the x 9999 position used by HideTargetArea before starting
		// its clip.
		targetObjectAnimation.transform.localPosition = new Vector3(0f,0f,-30f);
		targetObjectAnimation.CrossFadeAuto("animation", true, 1f, 0);
	}

	public void HideTargetArea()
	{
		// Sets world position, unlike the other hide methods, so the marker lands at x 9999
		// wherever the tower stands.
		targetObjectAnimation.transform.position = new Vector3(9999f,0f,0f);
		targetObjectAnimation.Stop();

		targetUnits.Clear();
	}
	
	public void ShowHitEffect()
	{
		// Restores both skeletons from the local x 9999 used by HideHitEffect before starting
		// their clips.
		hitSkeleton.transform.localPosition = new Vector3(0f,0.1f,-240f);
		spikeAnimation.transform.localPosition = new Vector3(0f,0.1f,-31f);

		hitAnimation.CrossFadeAuto("animation", true, 1f, 0);
		spikeAnimation.CrossFadeAuto("animation", true, 1f, 0);
	}

	public void HideHitEffect()
	{
		// Only moves the skeletons away; nothing here stops their animations.
		hitSkeleton.transform.localPosition = new Vector3(9999f,0f,0f);
		spikeAnimation.transform.localPosition = new Vector3(9999f,0f,0f);
	}

	public void ShowBubbleHitEffect()
	{
		bubleHitEffect.Play();
	}

	/// <summary>
	/// Clear after Stop also removes particles already emitted, so the effect vanishes at once.
	/// </summary>
	public void HideBubbleHitEffect()
	{
		bubleHitEffect.Stop();
		bubleHitEffect.Clear();
		bubleHitEffect.IsAlive();
	}

	public void ShowBurnAttackEffect()
	{
		burnAttackEffect.Play();
	}
	
	public void HideBurnAttackEffect()
	{
		burnAttackEffect.Stop();
		burnAttackEffect.Clear();
		burnAttackEffect.IsAlive();
	}
}
