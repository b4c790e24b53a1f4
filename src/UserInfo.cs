using System;
using System.Collections.Generic;

public partial class User
{
	/// <summary>
	/// The signed-in player with everything the server keeps for them. Update changes only the
	/// fields present; a list present in the data is the whole new list, and entities already held
	/// are updated in place so other holders keep seeing them.
	/// </summary>
	public class UserInfo : FriendInfo
	{
		public Wealth wealth = new Wealth();
		public Dictionary<int, Unit> hasUnits = new Dictionary<int, Unit>();
		/// <summary>
		/// Keyed by the item's table id.
		/// </summary>
		public Dictionary<int, Item> hasItems = new Dictionary<int, Item>();
		public Dictionary<int, Rune> hasRunes = new Dictionary<int, Rune>();
		public Dictionary<int, Unit> hasSummons = new Dictionary<int, Unit>();
		public List<int> unitCollects = new List<int>();
		public SlotMachineSales slotMachineSales = new SlotMachineSales();
		public Dictionary<int, Hero> hasHeros = new Dictionary<int, Hero>();
		public Dictionary<int, Mission> missions = new Dictionary<int, Mission>();
		public Dictionary<int, Achievement> achievements = new Dictionary<int, Achievement>();
		public Dictionary<int, Message> messages = new Dictionary<int, Message>();
		public Dictionary<int, EventData> events = new Dictionary<int, EventData>();
		/// <summary>
		/// Keyed by product id.
		/// </summary>
		public Dictionary<int, PurchaseHistory> purchaseHistory = new Dictionary<int, PurchaseHistory>();
		public Record userRecord = new Record();
		public UserSubscription userSubscription = new UserSubscription();
		public UserStage stage = new UserStage();
		public List<FriendInfo> friends = new List<FriendInfo>();
		public int maximumClearRound;

		public UserInfo(JSONObject data) : base(data)
		{
			Update(data);
		}

		public override void Update(JSONObject data)
		{
			base.Update(data);

			JSONObject wealthData = data.GetJSONObject("wealth");
			if (wealthData != null)
				wealth.Update(wealthData);

			JSONObject record = data.GetJSONObject("userRecord");
			if (record != null)
				userRecord.Update(record);

			if (data.Get("maximumClearRound") != null)
				maximumClearRound = data.GetInt("maximumClearRound");

			Merge(hasUnits, data.GetJSONList("hasUnits"), d => new Unit(d), d => d.GetInt("id"));
			Merge(hasItems, data.GetJSONList("hasItems"), d => new Item(d), d => d.GetInt("itemId"));
			if (data.Get("hasItems") != null)
			{
				// The items picked for battle are kept on this device; one not held is bought with gold
				// when the stage ends.
				for (int i = 0; i < equipSlot.itemSlots.Length; i++)
				{
					Item item;
					int itemId = PlayerPrefsManager.GetEquipItemId(i);
					if (!hasItems.TryGetValue(itemId, out item) && ItemTable.itemDataList.ContainsKey(itemId))
						item = new Item(-1, itemId, 0);
					equipSlot.EquipItem(i, item);
				}
			}
			Merge(hasRunes, data.GetJSONList("hasRunes"), d => new Rune(d), d => d.GetInt("id"));
			Merge(hasSummons, data.GetJSONList("hasSummons"), d => new Unit(d), d => d.GetInt("id"));
			if (data.Get("unitCollects") != null)
				unitCollects = data.GetIntList("unitCollects");
			if (data.Get("slotMachineSales") != null)
				slotMachineSales.Update(data.GetJSONList("slotMachineSales"));
			Merge(hasHeros, data.GetJSONList("hasHeros"), d => new Hero(d), d => d.GetInt("id"));
			Merge(missions, data.GetJSONList("hasMissions"), d => new Mission(d), d => d.GetInt("id"));
			Merge(achievements, data.GetJSONList("hasAchievements"), d => new Achievement(d), d => d.GetInt("id"));
			Merge(messages, data.GetJSONList("messages"), d => new Message(d), d => d.GetInt("id"));
			Merge(events, data.GetJSONList("events"), d => new EventData(d), d => d.GetInt("id"));
			if (data.GetJSONObject("pvpSlot") != null)
			{
				if (pvpSlot == null)
					pvpSlot = new PVPSlot();
				pvpSlot.Update(data.GetJSONObject("pvpSlot"), this);
			}
			JSONObject unitSlot = data.GetJSONObject("unitSlot");
			if (unitSlot != null)
				equipSlot.Update(unitSlot, hasUnits);

			JSONObject stageData = data.GetJSONObject("stage");
			if (stageData != null)
				stage.Update(stageData);

			JSONObject subscription = data.GetJSONObject("userSubscription");
			if (subscription != null)
				userSubscription.Update(subscription);

			Merge(purchaseHistory, data.GetJSONList("purchaseHistory"), d => new PurchaseHistory(d), d => d.GetInt("id"));

			List<JSONObject> friendList = data.GetJSONList("friends");
			if (friendList != null)
			{
				// Each friend holds a reference to the shared profile, given back when the list changes.
				List<FriendInfo> old = new List<FriendInfo>(friends);
				friends.Clear();
				foreach (JSONObject friend in friendList)
				{
					FriendInfo info = OtherUserManager.UpdateUserData(friend);
					if (info != null)
						friends.Add(OtherUserManager.GetUserData(info.id));
				}
				foreach (FriendInfo friend in old)
					OtherUserManager.RemoveUserData(friend.id);
			}
		}

		static void Merge<T>(Dictionary<int, T> held, List<JSONObject> list, Func<JSONObject, T> create, Func<JSONObject, int> key) where T : Entity
		{
			if (list == null)
				return;

			Dictionary<int, T> old = new Dictionary<int, T>(held);
			held.Clear();
			foreach (JSONObject data in list)
			{
				int k = key(data);
				T entity;
				if (old.TryGetValue(k, out entity))
					entity.Update(data);
				else
					entity = create(data);
				held[k] = entity;
			}
		}

		/// <summary>
		/// Adds a unit the server has just given, or updates it when already held.
		/// </summary>
		public Unit TakeUnit(JSONObject data)
		{
			return Take(hasUnits, data, d => new Unit(d));
		}

		/// <summary>
		/// The held hero of that row of the heroes table, or null.
		/// </summary>
		public Hero GetHero(HeroData heroData)
		{
			foreach (Hero hero in hasHeros.Values)
			{
				if (heroData != null && hero.heroId == heroData.id)
					return hero;
			}
			return null;
		}

		public Hero TakeHero(JSONObject data)
		{
			return Take(hasHeros, data, d => new Hero(d));
		}

		public Rune TakeRune(JSONObject data)
		{
			return Take(hasRunes, data, d => new Rune(d));
		}

		static T Take<T>(Dictionary<int, T> held, JSONObject data, Func<JSONObject, T> create) where T : Entity
		{
			T entity;
			if (held.TryGetValue(data.GetInt("id"), out entity))
				entity.Update(data);
			else
				held[data.GetInt("id")] = entity = create(data);
			return entity;
		}

		/// <summary>
		/// The gold left once the items picked for battle that are not held, and a hired helper,
		/// are paid for.
		/// </summary>
		public int GetCalcGold()
		{
			int gold = wealth.gold;
			foreach (Item item in equipSlot.itemSlots)
			{
				if (item != null && item.hasCount <= 0 && item.itemData != null)
					gold -= item.itemData.price;
			}
			if (equipSlot.helperSlot is ProductData)
				gold -= ((ProductData)equipSlot.helperSlot).price;
			return gold;
		}

		/// <summary>The events of the type that are on now.</summary>
		public List<EventData> GetEventData(EventData.EventType type)
		{
			List<EventData> list = new List<EventData>();
			foreach (EventData eventData in events.Values)
			{
				if (eventData.type == type && eventData.isOnEvent())
					list.Add(eventData);
			}
			return list;
		}

		public int inventoryRuneCount()
		{
			return hasRunes.Count;
		}

		/// <summary>True when every unit that can be drawn has been collected.</summary>
		public bool isCompleteCollect()
		{
			foreach (UnitData unitData in UnitTable.playerUnitDataList.Values)
			{
				if (unitData.isDrawUnit && !unitCollects.Contains(unitData.id))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Loads the player's whole data again; the lobby state says what screen asks for it.
		/// </summary>
		public void UpdateDetailInfo(LobbyUIManager.LobbyState state, Action<bool> callBack)
		{
			User.RequestEntity("user", -1, new object[] { "*" }, null, (httpStatus, data) =>
			{
				callBack(httpStatus == HttpManager.HttpStatus.Ok && data.GetBoolean("success"));
			});
		}

		public int PurchaseCount(int productId)
		{
			PurchaseHistory history;
			return purchaseHistory.TryGetValue(productId, out history) ? history.buyCount : 0;
		}

		/// <summary>
		/// An event package is on sale once, while a packageOpen event lists it.
		/// </summary>
		public bool isSoldOutPackage(int productId)
		{
			foreach (EventData eventData in events.Values)
			{
				if (eventData.type == EventData.EventType.packageOpen && eventData.isOnEvent() && eventData.datas != null && eventData.datas.Contains(productId))
					return eventData.paid != null && eventData.paid.Contains(productId);
			}
			return true;
		}

		/// <summary>
		/// Marks the achievements whose total record has reached the target as clear, and returns
		/// those newly cleared.
		/// </summary>
		public List<Achievement> GetClearAchievements()
		{
			List<Achievement> cleared = new List<Achievement>();
			foreach (Achievement achievement in achievements.Values)
			{
				if (!achievement.clear && Progress(achievement.type, 0) >= achievement.target)
				{
					achievement.clear = true;
					cleared.Add(achievement);
				}
			}
			return cleared;
		}

		/// <summary>
		/// Marks the unclaimed missions whose record has reached the target as clear, and returns
		/// those newly cleared.
		/// </summary>
		public List<Mission> GetClearMissions()
		{
			List<Mission> cleared = new List<Mission>();
			foreach (Mission mission in missions.Values)
			{
				if (!mission.acceptReward && !mission.clear && Progress(mission.type, mission.term) >= mission.target)
				{
					mission.clear = true;
					cleared.Add(mission);
				}
			}
			return cleared;
		}

		int Progress(Mission.MissionType type, int term)
		{
			if (type == Mission.MissionType.efcRoundClear)
				return maximumClearRound;

			string key = type == Mission.MissionType.reinfoceCount ? "reinforceCount" : type.ToString();
			return userRecord.Count(key, term == 0 ? Record.RecordType.total : Record.RecordType.daily);
		}
	}
}
