using UnityEngine;

/// <summary>
/// The screen over a scene while it loads.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Work run while the loading screen is up.
	/// </summary>
	public delegate void LoadingProcess();

	public bool isShowLoadingScreen
	{
		get { return gameObject.activeSelf; }
	}
}
