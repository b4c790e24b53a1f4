using UnityEngine;

/// <summary>
/// A message box over the screen (prefab UI/Popup/InfoPopup): a title, a text and an OK button
/// that closes it.
/// </summary>
public class InfoPopup : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel descLabel;

	public static void ShowWarningPopup(string desc, bool isLongText = false, NGUIText.Alignment alignment = NGUIText.Alignment.Center, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
	{
		Open(LangPack.Get("PopupTitle_Warning"), desc);
	}

	public static void ShowMessagePopup(string title, string desc, bool isLongText = false, bool showTitle = true, NGUIText.Alignment alignment = NGUIText.Alignment.Center)
	{
		Open(title, desc);
	}

	static void Open(string title, string desc)
	{
		InfoPopup popup = ((GameObject)Instantiate(Resources.Load<GameObject>("UI/Popup/InfoPopup"), UICamera.currentCamera != null ? UICamera.currentCamera.transform : null)).GetComponent<InfoPopup>();
		popup.titleLabel.text = title;
		popup.descLabel.text = desc;
	}

	public void OnClickOK()
	{
		Destroy(gameObject);
	}
}
