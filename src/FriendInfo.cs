using System;
using System.Collections.Generic;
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
		public int pvpScore;
		public string profileURL = string.Empty;
		public DateTime lastFriendShip;
		/// <summary>When this player last helped the signed-in one in battle.</summary>
		public DateTime lastHelperCall;
		public EquipSlot equipSlot = new EquipSlot();
		public PVPSlot pvpSlot;
		/// <summary>The hero this player takes into battle, with its runes.</summary>
		public Hero heroSlot;
		/// <summary>Levels of the base camp's tactics, indexed by TacticsObjectData.TacticsType.</summary>
		public int[] tactics = new int[3];
		/// <summary>How far this player has come over the world map.</summary>
		public UserStage userStage = new UserStage();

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
			UpdateDetail(data);
		}

		public override void Update(JSONObject data)
		{
			if (data.Get("id") != null) id = data.GetInt("id");
			if (data.Get("name") != null) name = data.GetString("name");
			if (data.Get("level") != null) level = data.GetInt("level");
			if (data.Get("profileURL") != null) profileURL = data.GetString("profileURL");
			if (data.Get("lastFriendShip") != null)
				lastFriendShip = DateTime.ParseExact(data.GetString("lastFriendShip"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			UpdateDetail(data);
		}

		/// <summary>
		/// The team, PVP deck, hero and tactics, where the data holds them.
		/// </summary>
		void UpdateDetail(JSONObject data)
		{
			if (data.Get("lastHelperCall") != null)
				lastHelperCall = DateTime.ParseExact(data.GetString("lastHelperCall"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			if (data.Get("pvpScore") != null)
				pvpScore = data.GetInt("pvpScore");
			JSONObject unitSlot = data.GetJSONObject("unitSlot");
			if (unitSlot != null && !(this is UserInfo))
			{
				// Another player's team: the units come with their slots.
				Dictionary<int, Unit> units = new Dictionary<int, Unit>();
				foreach (JSONObject slot in unitSlot.GetJSONList("slots") ?? new List<JSONObject>())
				{
					JSONObject unit = slot.GetJSONObject("hasUnit");
					if (unit != null)
						units[unit.GetInt("id")] = new Unit(unit);
				}
				equipSlot.Update(unitSlot, units);
			}
			// The player's own deck points at their units, so it is read once they are (UserInfo.Update).
			if (data.GetJSONObject("pvpSlot") != null && !(this is UserInfo))
				pvpSlot = new PVPSlot(data.GetJSONObject("pvpSlot"));
			if (data.GetJSONObject("heroSlot") != null)
				heroSlot = new Hero(data.GetJSONObject("heroSlot"));
			if (data.GetJSONObject("userStage") != null)
				userStage.Update(data.GetJSONObject("userStage"));
			JSONObject tacticsData = data.GetJSONObject("tactics");
			for (int i = 0; tacticsData != null && i < tactics.Length; i++)
				tactics[i] = tacticsData.GetInt(((TacticsObjectData.TacticsType)i).ToString(), tactics[i]);
		}

		/// <summary>
		/// Milliseconds before this player can be called to help again; 0 or less when they can.
		/// </summary>
		public long RemainCallTime()
		{
			return (lastHelperCall.Ticks - Timef.time.Ticks) / TimeSpan.TicksPerMillisecond + FriendPointTerm;
		}

		/// <summary>
		/// Loads this player's team, PVP deck and hero from the server; the reply updates this entry.
		/// </summary>
		public void UpdateDetailInfo(Action<bool> callBack)
		{
			User.RequestEntity("friend", id, new object[] { "*", "unitSlot", "pvpSlot", "heroSlot" }, null, (httpStatus, data) =>
			{
				callBack(httpStatus == HttpManager.HttpStatus.Ok && data.GetBoolean("success"));
			});
		}

		/// <summary>
		/// This player's base camp, from the game status table and the tactics' levels.
		/// </summary>
		public BaseCampObjectData GetBaseCampObjectData()
		{
			BaseCampObjectData data = new BaseCampObjectData();
			data.SetBaseData(GameStatusTable.baseCampHP + GameStatusTable.baseCampHPPerLevel * tactics[(int)TacticsObjectData.TacticsType.BaseCampHP],
				GameStatusTable.baseCampAttack, GameStatusTable.baseCampSpecialAttack, GameStatusTable.baseCampLevel,
				GameStatusTable.baseCampAttackCharge + GameStatusTable.baseCampAttackChargePerLevel * tactics[(int)TacticsObjectData.TacticsType.AttackCharge],
				GameStatusTable.baseCampResource,
				GameStatusTable.baseCampResourceCharge + GameStatusTable.baseCampResourceChargePerLevel * tactics[(int)TacticsObjectData.TacticsType.ResourceCharge],
				GameStatusTable.baseCampAttackCost, GameStatusTable.baseCampAttackDelay);
			return data;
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
