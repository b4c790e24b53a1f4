using UnityEngine;

/// <summary>
/// Base of the screens the game keeps one of: Instance is set in Awake, and the screen is shown,
/// hidden and redrawn through ShowUI, HideUI and Refresh.
/// </summary>
public class UI_Singleton<T> : MonoBehaviour where T : UI_Singleton<T>
{
	public static T Instance { get; private set; }

	public static bool HasInstance
	{
		get { return Instance != null; }
	}

	protected virtual void Awake()
	{
		Instance = (T)this;
	}

	public virtual void ShowUI(params object[] param)
	{
		gameObject.SetActive(true);
	}

	public virtual void HideUI()
	{
		gameObject.SetActive(false);
	}

	public virtual void Refresh()
	{
	}
}
