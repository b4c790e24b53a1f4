// Stand-in for NGUI's EventDelegate (a list of callbacks run together), NGUIText's Alignment and
// RealTime (the unscaled time).
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	Callback m_callback;

	public EventDelegate(Callback callback) { m_callback = callback; }

	public void Execute()
	{
		if (m_callback != null)
			m_callback();
	}

	/// <summary>Adds the callback to the list unless it is there already; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (d.m_callback == callback)
				return d;
		var added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Removes the callback from the list; false when it was not there.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d.m_callback == callback) > 0;
	}

	/// <summary>Runs, in order, each delegate still in the list when its turn comes (a callback may remove others).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			if (list.Contains(d))
				d.Execute();
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public static class RealTime
{
	/// <summary>Seconds since start, not scaled by Time.timeScale.</summary>
	public static float time { get { return Time.unscaledTime; } }
}
