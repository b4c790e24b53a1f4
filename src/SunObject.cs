using UnityEngine;

/// <summary>The sun over a stage's sky, a sprite of the texture "Stage/sun_{type}".</summary>
public class SunObject : MonoBehaviour
{
	public static SunObject CreateSunObject(int sunType)
	{
		GameObject obj = new GameObject("Sun");
		Texture2D tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture_Stage, string.Format("Stage/sun_{0}", sunType));
		obj.AddComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		return obj.AddComponent<SunObject>();
	}
}
