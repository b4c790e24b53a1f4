/*
 * Builds cloud sprites from a shared prefab plus numbered textures, then scrolls each started
 * cloud along its own x axis. A cloud that passes mapSize+3 wraps to just right of -3, keeping its
 * overshoot, and raises onRestart. The overload that takes a speed also shrinks faster clouds.
 */
using UnityEngine;

public class CloudObject : MonoBehaviour
{
	public SpriteRenderer cloudSprite;

	float m_repositionDistance = 3;

	float m_mapSize;

	public float speed;
	public float baseSpeed = 1f;

	bool	m_isStart;
	
	protected Transform m_cachedTransform;

	public System.Action onRestart;

	public Transform cachedTransform
	{
		get
		{
			if (m_cachedTransform == null)
				m_cachedTransform = transform;
			return m_cachedTransform;
		}
	}

    public static CloudObject CreateCloudObject(int cloudType)
	{
        GameObject cloudPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "Cloud/Cloud");
		CloudObject cloud = null;
		// If the prefab does not load, the method returns null; otherwise the sprite spans the
		// whole texture with a centred pivot.
		if (cloudPrefab)
		{
			GameObject cloudGo = Object.Instantiate(cloudPrefab);
			cloud = cloudGo.GetComponent<CloudObject>();

            Texture2D tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.None, string.Format ("Cloud/cloud_{0}", cloudType));
			cloud.cloudSprite.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
		return cloud;
	}

	public static CloudObject CreateWorldMapCloudObject(int cloudType)
	{
        GameObject cloudPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "Stage/Cloud");
		CloudObject cloud = null;
		if (cloudPrefab)
		{
			GameObject cloudGo = Object.Instantiate(cloudPrefab);
			cloud = cloudGo.GetComponent<CloudObject>();

            Texture2D tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.None, string.Format("WorldMap/map_cloud_{0}", cloudType));
			cloud.cloudSprite.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
		return cloud;
	}

	public void StartMove(float mapSize)
	{
		m_isStart = true;
		m_mapSize = mapSize;
	}

	public void StartMove(float mapSize, float speed)
	{
		m_isStart = true;
		m_mapSize = mapSize;
		this.speed = speed;
		// The scale is max(1.1 - speed, 0.6), so speed 0.2 gives 0.9 and speed 0.8 hits the 0.6
		// floor.
		cloudSprite.transform.localScale = Vector3.one * Mathf.Max(1.1f - speed,0.6f);

	}

	public void Stop()
	{
		m_isStart = false;
	}

	void Update()
	{
		if (m_isStart)
		{
			// Translate moves in the cloud's own space, while the wrap test reads localPosition.
			cachedTransform.Translate(new Vector3((speed * Time.deltaTime) * baseSpeed, 0));
			if (cachedTransform.localPosition.x > m_mapSize + m_repositionDistance)
			{
				// With mapSize 10, a cloud at 13.2 has overshot by 0.2 and wraps to -2.8, so
				// spacing between clouds is kept.
				cachedTransform.localPosition = new Vector3(-m_repositionDistance + (cachedTransform.localPosition.x - (m_mapSize + m_repositionDistance)), cachedTransform.localPosition.y, cachedTransform.localPosition.z);
				if( onRestart != null)
					onRestart();
			}
		}
	}

}
