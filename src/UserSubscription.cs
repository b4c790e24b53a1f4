using System;
using System.Globalization;

/// <summary>
/// The player's monthly subscription: active until endTime.
/// </summary>
public class UserSubscription : Entity
{
	public bool active;
	public DateTime endTime;

	/// <summary>
	/// Whole days left, counting a started day.
	/// </summary>
	public int remainDay
	{
		get { return Math.Max(0, (int)Math.Ceiling((endTime - Timef.time).TotalDays)); }
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("active") != null) active = data.GetBoolean("active");
		if (data.Get("endTime") != null)
			endTime = DateTime.ParseExact(data.GetString("endTime"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
	}
}
