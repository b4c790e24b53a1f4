using UnityEngine;

/// <summary>
/// A submarine drifting across a stage's sky (a sprite of "Stage/submarin"), wrapping around past
/// either end of the map as clouds do.
/// </summary>
public class SubmarinObject : MonoBehaviour
{
	const float REPOSITION_DISTANCE = 3f;

	float m_mapSize;
	float m_speed;
	bool m_isStart;

	public static SubmarinObject CreateSubmarinObject()
	{
		GameObject obj = new GameObject("Submarin");
		Texture2D tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture_Stage, "Stage/submarin");
		obj.AddComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		return obj.AddComponent<SubmarinObject>();
	}

	public void StartMove(float mapSize, float speed)
	{
		m_mapSize = mapSize;
		m_speed = speed;
		m_isStart = true;
	}

	void Update()
	{
		if (!m_isStart)
			return;

		Vector3 position = transform.localPosition;
		position.x += m_speed * Time.deltaTime;
		// Past one end it comes back in at the other, keeping its overshoot.
		float span = m_mapSize + REPOSITION_DISTANCE * 2f;
		if (position.x < -REPOSITION_DISTANCE)
			position.x += span;
		else if (position.x > m_mapSize + REPOSITION_DISTANCE)
			position.x -= span;
		transform.localPosition = position;
	}
}
