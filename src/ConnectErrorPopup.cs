/*
 * Loads the popup prefab and instantiates it under the current UI camera when there is one, then
 * stores the text and both callbacks. Each button destroys the popup before running its callback.
 * A null callback does nothing, so the plain Show forms only close.
 */
using System;
using UnityEngine;

/// <summary>
/// Tells the player the server could not be reached (prefab UI/Popup/ConnectErrorPopup); the retry
/// form runs the request again on Retry.
/// </summary>
public class ConnectErrorPopup : MonoBehaviour
{
	public UILabel descLabel;

	Action m_retryAction;
	Action m_cancelAction;

	public static void Show()
	{
		Show(LangPack.Get("ConnectError"));
	}

	public static void Show(string desc)
	{
		ShowRetryPopup(desc, null, null);
	}

	public static void ShowRetryPopup(Action retryAction, Action cancelAction)
	{
		ShowRetryPopup(LangPack.Get("ConnectError"), retryAction, cancelAction);
	}

	public static void ShowRetryPopup(string desc, Action retryAction, Action cancelAction)
	{
		ConnectErrorPopup popup = ((GameObject)Instantiate(Resources.Load<GameObject>("UI/Popup/ConnectErrorPopup"), UICamera.currentCamera != null ? UICamera.currentCamera.transform : null)).GetComponent<ConnectErrorPopup>();
		popup.descLabel.text = desc;
		popup.m_retryAction = retryAction;
		popup.m_cancelAction = cancelAction;
	}

	public void OnClickRetry()
	{
		// The popup is destroyed first, so a retry that fails again can open a fresh popup while
		// this one is removed.
		Destroy(gameObject);
		if (m_retryAction != null)
			m_retryAction();
	}

	public void OnClickCancel()
	{
		Destroy(gameObject);
		if (m_cancelAction != null)
			m_cancelAction();
	}
}
