using UnityEngine;

/// <summary>
/// 시간 클래스
/// </summary>
public class Timef
{
	/// <summary>
	/// Offset added to milliseconds since year 1; the timestamp setter overwrites it so that
	/// timestamp then reads as the value it was given.
	/// </summary>
	public static long timeSyncPrefix = -62135629200000;

	/// <summary>
	/// 타임스팬을 타임으로 변경
	/// </summary>
	public static System.DateTime ToDateTime(double timestamp)
	{
		// Negative timestamps are clamped to the 1970 epoch.
		timestamp = timestamp >= 0 ? timestamp : 0;
		return new System.DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(timestamp);
	}
	
	/// <summary>
	///  타임을 타임스팬으로 변경
	/// </summary>
	public static long ToTimestamp(System.DateTime time)
	{
		// Ticks are 100 ns, so dividing by 10000 gives milliseconds.
		return time.Ticks / System.TimeSpan.TicksPerMillisecond + timeSyncPrefix;
	}

	/// <summary>
	///  시간
	/// </summary>
	public static System.DateTime time
	{
		get
		{
			return ToDateTime((System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond + timeSyncPrefix) / 1000.0);
		}
	}

	/// <summary>
	/// 타임 스템프
	/// </summary>
	public static long timestamp
	{
		get
		{
			return System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond + timeSyncPrefix;
		}
		set
		{
			// After assigning value V, timestamp returns V plus the local time that has passed
			// since.
			timeSyncPrefix = -System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond + value;
		}
	}
}
