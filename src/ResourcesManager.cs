using UnityEngine;

/// <summary>
/// Loads the game's assets. Asset bundles are not part of this build: every asset is read from
/// Resources by its path, whatever bundle type it names.
/// </summary>
public class ResourcesManager
{
	/// <summary>
	/// The asset at path, or null when it is missing (as Resources.Load answers).
	/// </summary>
	public static T LoadAsset<T>(AssetManager.AssetBundleType type, string path) where T : Object
	{
		return Resources.Load<T>(path);
	}
}
