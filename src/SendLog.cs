using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's play log. No analytics service is part of this build: each entry goes to the
/// console log.
/// </summary>
public static class SendLog
{
	public enum LogType
	{
		TutorialEnter,
		Purchase,
		productGold,
		productRealMoney,
		MissionReward,
	}

	public enum TrackEvent
	{
		Charagacya,
		runegacya,
	}

	public static void Send(LogType logType, Dictionary<string, string> values)
	{
		Debug.Log("Log " + logType + " " + string.Join(", ", values));
	}

	public static void Event(TrackEvent trackEvent, Dictionary<string, string> values)
	{
		Debug.Log("Event " + trackEvent + " " + string.Join(", ", values));
	}
}
