using System;
using System.Globalization;

public partial class User
{
	/// <summary>
	/// Another player as this player sees them: profile, and when friendship points were last sent.
	/// </summary>
	public class FriendInfo : Entity
	{
		/// <summary>
		/// Friendship points can be sent to one friend once a day.
		/// </summary>
		public const long FriendPointTerm = 24 * 60 * 60 * 1000L;

		public string name = string.Empty;
		public int level;
		public string profileURL = string.Empty;
		public DateTime lastFriendShip;

		public string fullname
		{
			get { return name; }
		}

		public FriendInfo(JSONObject data) : base()
		{
			Init(data);
		}

		public override void Init(JSONObject data)
		{
			id = data.GetInt("id", -1);
			name = data.GetString("name", string.Empty);
			level = data.GetInt("level", 1);
			profileURL = data.GetString("profileURL", string.Empty);
			lastFriendShip = DateTime.ParseExact(data.GetString("lastFriendShip", "19700101000000"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}

		public override void Update(JSONObject data)
		{
			if (data.Get("id") != null) id = data.GetInt("id");
			if (data.Get("name") != null) name = data.GetString("name");
			if (data.Get("level") != null) level = data.GetInt("level");
			if (data.Get("profileURL") != null) profileURL = data.GetString("profileURL");
			if (data.Get("lastFriendShip") != null)
				lastFriendShip = DateTime.ParseExact(data.GetString("lastFriendShip"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Milliseconds before friendship points can be sent again; 0 or less when they can.
		/// </summary>
		public long RemainFriendPointTime()
		{
			return (lastFriendShip.Ticks - Timef.time.Ticks) / TimeSpan.TicksPerMillisecond + FriendPointTerm;
		}
	}
}
