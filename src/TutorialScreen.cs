/*
 * Shows a tutorial prefab once per device: ShowTutorial checks a PlayerPrefs flag keyed by the
 * type, instantiates the prefab under the parent and hands it the close action, which OnClickClose
 * runs after destroying the screen.
 */
using System;
using UnityEngine;

/// <summary>
/// A tutorial over the screen, shown once on this device unless forced.
/// </summary>
public class TutorialScreen : MonoBehaviour
{
	public enum TutorialType
	{
		IngameTutorial,
	}

	Action m_closeAction;

	public static void ShowTutorial(TutorialType type, Transform parent, bool force, Action closeAction)
	{
		string key = "Tutorial_" + type;
		if (!force && PlayerPrefs.GetInt(key, 0) == 1)
			return;
		GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/Tutorial/" + type);
		if (prefab == null)
			return;
		// The flag is set only after the prefab loads, so a missing asset leaves the tutorial to
		// be shown on a later call.
		PlayerPrefs.SetInt(key, 1);
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.GetComponent<TutorialScreen>().m_closeAction = closeAction;
	}

	public void OnClickClose()
	{
		Destroy(gameObject);
		if (m_closeAction != null)
			m_closeAction();
	}
}
