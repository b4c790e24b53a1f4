// Stand-in for the web view plugin's WebViewObject: no page is shown; it keeps the URLs loaded
// and whether it is visible.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	readonly List<string> m_history = new List<string>();

	public bool visibility { get; private set; }
	/// <summary>The page shown now, or null before any load.</summary>
	public string url { get { return m_history.Count > 0 ? m_history[m_history.Count - 1] : null; } }

	/// <summary>callback receives messages from the page; no page sends any here.</summary>
	public void Init(Action<string> callback, bool transparent, string userAgent, Action<string> onError, bool useWKWebView)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void LoadURL(string url)
	{
		m_history.Add(url);
	}

	public void SetVisibility(bool visibility)
	{
		this.visibility = visibility;
	}

	/// <summary>Returns to the previous page, if there is one.</summary>
	public void GoBack()
	{
		if (m_history.Count > 1)
			m_history.RemoveAt(m_history.Count - 1);
	}
}
