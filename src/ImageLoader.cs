using UnityEngine;

/// <summary>
/// Shows a named image in a texture widget.
/// </summary>
public static class ImageLoader
{
	public static void DisplayImage(UITexture texture, string imgName)
	{
		texture.mainTexture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, imgName);
	}
}
