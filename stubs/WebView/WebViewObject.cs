// Stand-in for the web view plugin's WebViewObject: no page is shown; it records what it was asked
// (the user agent, margins, the URLs loaded as a history, visibility).
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_callback;
	readonly List<string> m_history = new List<string>();

	public bool initialized { get; private set; }
	public string userAgent { get; private set; }
	public bool transparent { get; private set; }
	/// <summary>Left, top, right and bottom margins in screen pixels.</summary>
	public int[] margins { get; private set; } = new int[4];
	public bool visibility { get; private set; }
	/// <summary>The URLs loaded, oldest first; GoBack drops the last.</summary>
	public List<string> history { get { return m_history; } }
	/// <summary>The page shown now, or null before any load.</summary>
	public string url { get { return m_history.Count > 0 ? m_history[m_history.Count - 1] : null; } }

	/// <summary>callback receives messages from the page; no page sends any here.</summary>
	public void Init(Action<string> callback, bool transparent, string userAgent, Action<string> onError, bool useWKWebView)
	{
		m_callback = callback;
		this.transparent = transparent;
		this.userAgent = userAgent;
		initialized = true;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		margins = new[] { left, top, right, bottom };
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
