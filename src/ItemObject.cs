using UnityEngine;

/// <summary>
/// A battle item object (fireball, nuke, wind storm), pooled by ObjectManager and shown when the
/// item is used. The timed items (stop time, auras) have no object.
/// </summary>
public class ItemObject : MonoBehaviour
{
	// Values are the item ids of the items table.
	public enum ItemType
	{
		FireBall = 1,
		Nuclear = 2,
		WindStorm = 3,
		StopTime = 4,
		AttackAura = 5,
		DefenseAura = 6,
	}

	protected bool m_isShow = false;
	// The item's strength from the items table.
	protected float m_value;

	Transform m_cachedTransform;

	public bool isShow { get { return m_isShow; } }

	public Transform cachedTransform
	{
		get
		{
			if (m_cachedTransform == null)
				m_cachedTransform = transform;
			return m_cachedTransform;
		}
	}

	/// <summary>The object of the item's type with its model "Item/{type}", or null for a timed item.</summary>
	public static ItemObject CreateItemObject(Item item)
	{
		ItemType itemType = (ItemType)item.itemId;
		System.Type type;
		switch (itemType)
		{
			case ItemType.FireBall: type = typeof(FireBallItemObject); break;
			case ItemType.Nuclear: type = typeof(NuclearItemObject); break;
			case ItemType.WindStorm: type = typeof(WindStormObject); break;
			default: return null;
		}

		ItemObject itemObject = (ItemObject)new GameObject(itemType.ToString()).AddComponent(type);
		itemObject.m_value = item.itemData.value;

		GameObject model = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("Item/{0}", itemType));
		if (model != null)
		{
			Transform modelTransform = ((GameObject)Instantiate(model)).transform;
			modelTransform.parent = itemObject.cachedTransform;
			modelTransform.localPosition = Vector3.zero;
		}
		return itemObject;
	}

	public virtual void ShowItem(Vector3 position)
	{
		cachedTransform.position = position;
		m_isShow = true;
		gameObject.SetActive(true);
	}

	public virtual void HideItem()
	{
		m_isShow = false;
		gameObject.SetActive(false);
	}
}
