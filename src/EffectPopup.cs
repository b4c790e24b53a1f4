using UnityEngine;

/// <summary>
/// A banner over the screen (prefab UI/Popup/EffectPopup) that names what was achieved and goes
/// away by itself.
/// </summary>
public class EffectPopup : MonoBehaviour
{
	public UISprite effectSprite;
	public UILabel effectLabel;

	const float ShowTime = 2f;

	public static void ShowPopup(string effectName, string text)
	{
		EffectPopup popup = ((GameObject)Instantiate(Resources.Load<GameObject>("UI/Popup/EffectPopup"), UICamera.currentCamera != null ? UICamera.currentCamera.transform : null)).GetComponent<EffectPopup>();
		popup.effectSprite.spriteName = effectName;
		popup.effectLabel.text = text;
		Destroy(popup.gameObject, ShowTime);
	}
}
