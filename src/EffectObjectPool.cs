using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pools effect objects by EffectType. A hidden object of the type is shown again; when all are in
/// use another is made from the prefab "Effect/{type}". A missing prefab gives no effect (null).
/// </summary>
public class EffectObjectPool : MonoBehaviour
{
	public static EffectObjectPool Instance { get; private set; }

	Dictionary<EffectType, List<EffectObject>> m_pool = new Dictionary<EffectType, List<EffectObject>>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Hides what is still shown and makes one object of each effect a stage uses.</summary>
	public IEnumerator Init()
	{
		return _Init(false);
	}

	/// <summary>As Init, also with the enemy hero's effects, as only a PVP round has an enemy hero.</summary>
	public IEnumerator InitPVPMode()
	{
		return _Init(true);
	}

	IEnumerator _Init(bool withEnemyHero)
	{
		foreach (List<EffectObject> effects in m_pool.Values)
		{
			for (int i = 0; i < effects.Count; ++i)
			{
				if (effects[i].isShow)
					effects[i].HideObject();
			}
		}

		int count = 0;
		foreach (EffectType effectType in Enum.GetValues(typeof(EffectType)))
		{
			if (effectType == EffectType.None || effectType == EffectType.OutOfIndex || effectType == EffectType.WorldMapBombEffect)
				continue;
			if (!withEnemyHero && (effectType == EffectType.hero_top_enemy || effectType == EffectType.hero_shadow_enemy))
				continue;

			if (!m_pool.ContainsKey(effectType))
				_CreateEffect(effectType);

			// Ten loads a frame.
			if (++count % 10 == 0)
				yield return 0;
		}
	}

	EffectObject _CreateEffect(EffectType effectType)
	{
		if (!m_pool.ContainsKey(effectType))
			m_pool.Add(effectType, new List<EffectObject>());

		GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("Effect/{0}", effectType));
		if (prefab == null)
			return null;

		EffectObject effect = ((GameObject)Instantiate(prefab)).GetComponent<EffectObject>();
		effect.transform.parent = transform;
		// Auras, stat changes and the unit status effects (bands below 22) stay until hidden.
		effect.isLoop = effectType < EffectType.effect_heal_s;
		effect.gameObject.SetActive(false);
		m_pool[effectType].Add(effect);
		return effect;
	}

	EffectObject _GetEffect(EffectType effectType)
	{
		List<EffectObject> effects;
		if (m_pool.TryGetValue(effectType, out effects))
		{
			for (int i = 0; i < effects.Count; ++i)
			{
				if (!effects[i].isShow)
					return effects[i];
			}
		}
		return _CreateEffect(effectType);
	}

	/// <summary>
	/// Shows an effect at a world position. With isFlip it faces the owner's side (mirrored for the
	/// enemy); endEvent runs once when it ends or is hidden.
	/// </summary>
	public EffectObject ShowObject(EffectType effectType, Vector3 position, TObject owner, bool isFlip = true, Action endEvent = null)
	{
		EffectObject effect = _GetEffect(effectType);
		if (effect == null)
			return null;

		effect.transform.parent = transform;
		effect.transform.position = position;
		Vector3 scale = effect.transform.localScale;
		if (isFlip)
			scale.x = owner.currentCamp == TObject.CampType.Enemy ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		effect.transform.localScale = scale;

		effect.ShowObject(endEvent == null ? null : new endEventListner(endEvent));
		return effect;
	}

	/// <summary>Shows an effect under parent (e.g. the camera), placed at position in its space.</summary>
	public EffectObject ShowObject(EffectType effectType, Transform parent, Vector3 position)
	{
		EffectObject effect = _GetEffect(effectType);
		if (effect == null)
			return null;

		effect.transform.parent = parent;
		effect.transform.localPosition = position;
		effect.ShowObject();
		return effect;
	}
}
