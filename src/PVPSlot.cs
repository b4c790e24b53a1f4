/*
 * Keeps one user's PvP line-up in two forms: a map filled from server JSON, and three team maps
 * that the player edits locally and that are stored in PlayerPrefs. Init or Update fills Slots
 * from JSON. LoadData builds the three team maps: the selected team starts as a copy of Slots, and
 * the other two are parsed from their stored strings. UpdateSlot and RemoveSlot edit the selected
 * team and raise isChangeData; SaveData writes the team strings back and clears it. ChangeSlots
 * posts a slot map to the server. The check methods require at least one unit and keep each time
 * window's cost within its limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class PVPSlot : Entity
{
	/// <summary>
	/// Server-side slots keyed by the equipped entity. Init and Update skip entries whose slot is
	/// null, so every key here is a non-null entity.
	/// </summary>
	private Dictionary<Entity, PVPSlotInfo> mSlots = new Dictionary<Entity, PVPSlotInfo>();

	private User.UserInfo mOwner;

	/// <summary>
	/// One map per team, indexed by team number 0 to 2. LoadData builds it, and the selected team's
	/// map starts as a copy of mSlots.
	/// </summary>
	private List<Dictionary<Entity, PVPSlotInfo>> mEquipTemplate;

	/// <summary>
	/// -1 means the choice has not been read yet; the selectTeam getter fills it from PlayerPrefs
	/// once an owner is set.
	/// </summary>
	private int mSelectTeam = -1;

	private bool isLoaded;

	public Dictionary<Entity, PVPSlotInfo> Slots
	{
		  get
		  {
				return mSlots;
		  }

		 private set
		  {
				mSlots = value;
		  }

	}

	/// <summary>
	/// Raised by UpdateSlot and by RemoveSlot when it removes something; cleared by LoadData and
	/// SaveData.
	/// </summary>
	public bool isChangeData { get; private set; }

	/// <summary>
	/// The selected team's editable map. It loads the teams on first use, so it needs an owner and
	/// a selectTeam of 0 to 2 to index mEquipTemplate.
	/// </summary>
	public Dictionary<Entity, PVPSlotInfo> currentEquipSlot
	{
		get
		{
			if (!isLoaded)
				LoadData();

			return mEquipTemplate[selectTeam];
		}
	}

	/// <summary>
	/// Returns one team's map by team number (0 to 2 after loading), loading the teams on first
	/// use.
	/// </summary>
	public Dictionary<Entity, PVPSlotInfo> GetEquipSlot(int index)
	{
		if (!isLoaded)
			LoadData();

		return mEquipTemplate[index];
	}

	/// <summary>
	/// Reads the stored team choice once per owner; the default is team 0. With no owner it stays
	/// -1.
	/// </summary>
	public int selectTeam
	{
		get
		{
			if (mSelectTeam < 0 && mOwner != null)
				mSelectTeam = PlayerPrefs.GetInt(string.Format("User_{0}_Select_PvP_Team", mOwner.id), 0);

			return mSelectTeam;
		}
	}

	public enum SortType
	{
		AppearTime,
		Grade,
		Level,
	}

	public PVPSlot(JSONObject data = null, User.UserInfo user = null) : base()
	{
		Init(data, user);
	}

	public void SetOwner(User.UserInfo user)
	{
		mOwner = user;
	}

	/// <summary>
	/// A Grade sort puts units ahead of every other entry, so the loop counts the leading run of
	/// units. The result is true when that run holds at least one unit.
	/// </summary>
	public bool ValidCheck()
	{
		// 지원 가능한 유닛의 수 AT_LEAST
		List<PVPSlotInfo> sortData = GetSlotList(SortType.Grade);

		int i = 0;

		for (; i < sortData.Count; i++)
		{
			if (sortData[i].slotType != PVPSlotInfo.PVPSlotType.Unit)
				break;
		}

		return i >= 1;
	}

	/// <summary>
	/// Adds up the cost of the logged-in user's server slots per time window and fails if any
	/// window exceeds its pvpCost limit.
	/// </summary>
	public bool CostCheck()
	{
		List<PVPSlotInfo> data = User.myInfo.pvpSlot.GetSlotList(SortType.AppearTime);

		int timeIndex = 0;
		int[] costValue = new int[GameStatusTable.pvpTime.Length];

		for (int i = 0; i < costValue.Length; i++)
			costValue[i] = 0;

		// timeIndex only moves forward, which works because the list is sorted by ascending
		// appearTime. With pvpTime [30, 60], times 10, 45 and 50 fall into windows 0, 1 and 1,
		// while 70 ends the loop uncounted.
		for (int j = 0; j < data.Count; j++)
		{
			// 2구간 이상 넘어가면 체크 완료
			while (timeIndex < GameStatusTable.pvpTime.Length && data[j].appearTime >= GameStatusTable.pvpTime[timeIndex])
				timeIndex++;

			if (timeIndex >= GameStatusTable.pvpTime.Length)
				break;

			costValue[timeIndex] += data[j].cost;
		}

		// costValue has pvpTime.Length entries, so pvpCost must not be longer than pvpTime.
		for (int k = 0; k < GameStatusTable.pvpCost.Length; k++)
		{
			if (costValue[k] > GameStatusTable.pvpCost[k])
				return false;
		}

		return true;
	}

	/// <summary>
	/// Filters Slots by slot type (None means every entry) into a new list, then sorts it. The
	/// dictionary itself is never reordered.
	/// </summary>
	public List<PVPSlotInfo> GetSlotList(SortType sortType = SortType.AppearTime, PVPSlotInfo.PVPSlotType slotType = PVPSlotInfo.PVPSlotType.None)
	{
		List<PVPSlotInfo> sortData = null;

		switch (slotType)
		{
			case PVPSlotInfo.PVPSlotType.Unit:// 유닛만

				sortData = new List<PVPSlotInfo>();

				Dictionary<Entity, PVPSlotInfo>.ValueCollection.Enumerator uenum = Slots.Values.GetEnumerator();

				while (uenum.MoveNext())
				{
					PVPSlotInfo info = uenum.Current;

					// Skips a slot info object that is already in the list, so the same instance
					// held under two keys is listed only once.
					if (sortData.Contains(info))
						continue;

					if (info.slotType == PVPSlotInfo.PVPSlotType.Unit)
						sortData.Add(info);
				}

				break;
			case PVPSlotInfo.PVPSlotType.Item: // 아이템만

				sortData = new List<PVPSlotInfo>();

				Dictionary<Entity, PVPSlotInfo>.ValueCollection.Enumerator ienum = Slots.Values.GetEnumerator();

				while (ienum.MoveNext())
				{
					PVPSlotInfo info = ienum.Current;

					if (sortData.Contains(info))
						continue;

					if (info.slotType == PVPSlotInfo.PVPSlotType.Item)
						sortData.Add(info);
				}

				break;

			case PVPSlotInfo.PVPSlotType.Summon: // 소환수만

				sortData = new List<PVPSlotInfo>();

				Dictionary<Entity, PVPSlotInfo>.ValueCollection.Enumerator senum = Slots.Values.GetEnumerator();

				while (senum.MoveNext())
				{
					PVPSlotInfo info = senum.Current;

					if (sortData.Contains(info))
						continue;

					if (info.slotType == PVPSlotInfo.PVPSlotType.Summon)
						sortData.Add(info);
				}

				break;

			case PVPSlotInfo.PVPSlotType.None: // 아이템 + 유닛(전체)
			default:
				// For None or any other type, every value is copied without duplicate checks.
				sortData = new List<PVPSlotInfo>(Slots.Values);
				break;
		}

		switch (sortType)
		{
			case SortType.AppearTime: // 등록순

				sortData.Sort((PVPSlotInfo x, PVPSlotInfo y) =>
				{
					return x.appearTime.CompareTo(y.appearTime);
				});

				break;
			case SortType.Grade: // 고급순

				// Entries whose slots are both units go by higher grade first, then higher level.
				// For two grade-3 units at levels 10 and 20, back.level.CompareTo(front.level)
				// gives 20.CompareTo(10) = 1, so the level-20 unit comes first.
				sortData.Sort((PVPSlotInfo x, PVPSlotInfo y) =>
				{
					if (x.slot != null && y.slot != null)
					{
						// 유닛과 유닛 비교
						if (x.slotType == PVPSlotInfo.PVPSlotType.Unit && y.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							// The cast assumes every Unit-typed entry holds a Unit object.
							Unit front = (Unit)x.slot;
							Unit back = (Unit)y.slot;

							// 등급에 따른 우선순위
							int order = back.GetGrade().CompareTo(front.GetGrade());

							// 등급이 같다면 레벨에 따른 우선순위
							if (order == 0)
								order = back.level.CompareTo(front.level);

							return order;
						}
						// 유닛이 위에
						else if (x.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							return -1;
						}
						// 유닛이 밑에
						else if (y.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							return 1;
						}

						return 0;
					}
					// 슬롯 비어있는 데이터가 밑에
					else
					{
						// Entries with a null slot go after filled ones: if x is null and y is
						// not, the comparer returns 1; if only y is null, it returns -1.
						if (x.slot == y.slot)
							return 0;

						if (y.slot != null)
							return 1;
						else
							return -1;
					}
				});

				break;
			case SortType.Level: // 레벨순

				// Same ordering as Grade with the two keys swapped: higher level first, then
				// higher grade, with units ahead of other types and empty slots last.
				sortData.Sort((PVPSlotInfo x, PVPSlotInfo y) =>
				{
					if (x.slot != null && y.slot != null)
					{
						// 유닛과 유닛 비교
						if (x.slotType == PVPSlotInfo.PVPSlotType.Unit && y.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							Unit front = (Unit)x.slot;
							Unit back = (Unit)y.slot;

							// 레벨에 따른 우선순위
							int order = back.level.CompareTo(front.level);

							// 레벨이 같다면 등급에 따른 우선순위
							if (order == 0)
								order = back.GetGrade().CompareTo(front.GetGrade());

							return order;
						}
						// 유닛이 위에
						else if (x.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							return -1;
						}
						// 유닛이 밑에
						else if (y.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							return 1;
						}

						return 0;
					}
					// 슬롯 비어있는 데이터가 밑에
					else
					{
						if (x.slot == y.slot)
							return 0;

						if (y.slot != null)
							return 1;
						else
							return -1;
					}
				});

				break;
		}

		return sortData;
	}

	/// <summary>
	/// Checks the server-side slots.
	/// </summary>
	public bool isEquip(Entity obj)
	{
		return Slots.ContainsKey(obj);
	}
	/// <summary>
	/// Checks only the selected team's local map, loading the teams first if needed.
	/// </summary>
	public bool isLocalEquip(Entity obj)
	{
		return currentEquipSlot.ContainsKey(obj);
	}

	public override void Init(JSONObject data)
	{
		Init(data, null);
	}

	/// <summary>
	/// Replaces the owner and rebuilds Slots from "slotInfos". The id falls back to -1 when it is
	/// missing, unlike Update, which keeps the old id.
	/// </summary>
	public void Init(JSONObject data, User.UserInfo user)
	{
		mOwner = user;

		if (data != null)
		{
			id = data.GetInt("id", -1);

			Slots.Clear();

			if (data.Get("slotInfos") != null)
			{
				List < JSONObject > slots = data.GetJSONList("slotInfos");

				for (int i = 0; i < slots.Count; i++)
				{
					PVPSlotInfo pvpSlotInfo = new PVPSlotInfo(slots[i], user);
					// As in Update below, an entry whose slot the user does not own (null) is skipped.
					if (pvpSlotInfo.slot == null)
						continue;
					// On a duplicate entity the first entry stays and the error is logged.
					if (Slots.ContainsKey(pvpSlotInfo.slot))
						Debug.LogError("PVPSlot Data Error");
					else
						Slots.Add(pvpSlotInfo.slot, pvpSlotInfo);
				}
			}
		}
	}

	public override void Update(JSONObject data)
	{
		Update(data, null);
	}

	/// <summary>
	/// Like Init, but an absent "id" leaves the current id unchanged. Slots is still cleared, even
	/// if "slotInfos" is missing.
	/// </summary>
	public void Update(JSONObject data, User.UserInfo user = null)
	{
		mOwner = user;

		if (data != null)
		{
			if (data.Get("id") != null) id = data.GetInt("id");

			Slots.Clear();

			if (data.Get("slotInfos") != null)
			{
				List<JSONObject> slots = data.GetJSONList("slotInfos");

				for (int i = 0; i < slots.Count; i++)
				{
					PVPSlotInfo pvpSlotInfo = new PVPSlotInfo(slots[i], user);
					if (pvpSlotInfo.slot != null)
					{
						if (Slots.ContainsKey(pvpSlotInfo.slot))
							Debug.LogError("PVPSlot Data Error : " + pvpSlotInfo.slot);
						else
							Slots.Add(pvpSlotInfo.slot, pvpSlotInfo);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the given map to the server as a list of {slotType, slot, appearTime} objects and asks
	/// for the user's id and pvpSlot back in the same response.
	/// </summary>
	public void ChangeSlots(Dictionary<Entity, PVPSlotInfo> equipSlotInfo, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> slotDataList = new List<Dictionary<string, object>>();

		Dictionary<Entity, PVPSlotInfo>.Enumerator enumerator = equipSlotInfo.GetEnumerator();

		while (enumerator.MoveNext())
		{
			PVPSlotInfo slotInfo = enumerator.Current.Value;

			Dictionary<string, object> slotData = new Dictionary<string, object>();

			slotData.Add("slotType", (int)slotInfo.slotType);
			// Each entry's slot must be non-null, because its id is read here.
			slotData.Add("slot", slotInfo.slot.id);
			slotData.Add("appearTime", slotInfo.appearTime);

			slotDataList.Add(slotData);
		}

		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "pvpSlot" }));

		JSON.post(Config.URL_PVP_SLOT_CHANGE, new Dictionary<string, object>()
		{
			{"pvpslots", slotDataList},
			{"entities", entities }
		},
		(HttpManager.HttpStatus httpStatus, JSONObject data) =>
		{
			// The response goes to the caller untouched; a null callback simply drops it.
			if (callBack != null) callBack(httpStatus, data);
		}, Aes.Type.Default, true);
	}

	/// <summary>
	/// The same sort orders as GetSlotList, applied to a copy of the selected team's local map with
	/// no type filter.
	/// </summary>
	public List<PVPSlotInfo> GetLocalSlotList(SortType sortType = SortType.AppearTime)
	{
		List<PVPSlotInfo> sortData = new List<PVPSlotInfo>(currentEquipSlot.Values);

		switch (sortType)
		{
			case SortType.AppearTime: // 등록순

				sortData.Sort((PVPSlotInfo x, PVPSlotInfo y) =>
				{
					return x.appearTime.CompareTo(y.appearTime);
				});

				break;
			case SortType.Grade: // 고급순

				sortData.Sort((PVPSlotInfo x, PVPSlotInfo y) =>
				{
					if (x.slot != null && y.slot != null)
					{
						// 유닛과 유닛 비교
						if (x.slotType == PVPSlotInfo.PVPSlotType.Unit && y.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							Unit front = (Unit)x.slot;
							Unit back = (Unit)y.slot;

							// 등급에 따른 우선순위
							int order = back.GetGrade().CompareTo(front.GetGrade());

							// 등급이 같다면 레벨에 따른 우선순위
							if (order == 0)
								order = back.level.CompareTo(front.level);

							return order;
						}
						// 유닛이 위에
						else if (x.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							return -1;
						}
						// 유닛이 밑에
						else if (y.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							return 1;
						}

						return 0;
					}
					// 슬롯 비어있는 데이터가 밑에
					else
					{
						if (x.slot == y.slot)
							return 0;

						if (y.slot != null)
							return 1;
						else
							return -1;
					}
				});

				break;
			case SortType.Level: // 레벨순

				sortData.Sort((PVPSlotInfo x, PVPSlotInfo y) =>
				{
					if (x.slot != null && y.slot != null)
					{
						// 유닛과 유닛 비교
						if (x.slotType == PVPSlotInfo.PVPSlotType.Unit && y.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							Unit front = (Unit)x.slot;
							Unit back = (Unit)y.slot;

							// 레벨에 따른 우선순위
							int order = back.level.CompareTo(front.level);

							// 레벨이 같다면 등급에 따른 우선순위
							if (order == 0)
								order = back.GetGrade().CompareTo(front.GetGrade());

							return order;
						}
						// 유닛이 위에
						else if (x.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							return -1;
						}
						// 유닛이 밑에
						else if (y.slotType == PVPSlotInfo.PVPSlotType.Unit)
						{
							return 1;
						}

						return 0;
					}
					// 슬롯 비어있는 데이터가 밑에
					else
					{
						if (x.slot == y.slot)
							return 0;

						if (y.slot != null)
							return 1;
						else
							return -1;
					}
				});

				break;
		}

		return sortData;
	}

	/// <summary>
	/// Counts the units in the selected local team; the result is true when there is at least one.
	/// </summary>
	public bool LocalDataValidCheck()
	{
		if (!isLoaded)
			LoadData();

		Dictionary<Entity, PVPSlotInfo>.Enumerator sdata = currentEquipSlot.GetEnumerator();

		int unitCount = 0;

		while (sdata.MoveNext())
		{
			if (sdata.Current.Value.slotType == PVPSlotInfo.PVPSlotType.Unit)
				unitCount++;
		}

		// 지원 가능한 유닛의 수 AT_LEAST
		return unitCount >= 1;
	}

	public bool LocalDataCostCheck()
	{
		// As in CostCheck, each entry finds its own window: with boundaries [30, 60], time 10
		// goes to window 0, 45 to window 1, and 70 stops the loop.
		List<PVPSlotInfo> data = User.myInfo.pvpSlot.GetLocalSlotList();

		int[] costValue = new int[GameStatusTable.pvpTime.Length];

		for (int i = 0; i < costValue.Length; i++)
			costValue[i] = 0;

		// The break is reached at the first entry at or after the last boundary. Entries after it
		// are never counted, which the ascending appearTime sort makes hold for every later entry.
		for (int j = 0; j < data.Count; j++)
		{
			int idx = 0;

			for (; idx < GameStatusTable.pvpTime.Length; idx++)
			{
				if (data[j].appearTime < GameStatusTable.pvpTime[idx])
					break;
			}

			// 2구간 이상 넘어가면 체크 완료
			if (idx >= GameStatusTable.pvpTime.Length)
				break;

			costValue[idx] += data[j].cost;
		}

		for (int k = 0; k < GameStatusTable.pvpCost.Length; k++)
		{
			if (costValue[k] > GameStatusTable.pvpCost[k])
				return false;
		}

		return true;
	}

	/// <summary>
	/// Adds the entity to the selected team at the given time, or moves its time if it is already
	/// there. The change stays local until SaveData or ChangeSlots.
	/// </summary>
	public void UpdateSlot(Entity obj, float time)
	{
		if (!currentEquipSlot.ContainsKey(obj))
		{
			currentEquipSlot.Add(obj, new PVPSlotInfo(obj, time));
		}
		else
		{
			currentEquipSlot[obj].appearTime = time;
		}

		isChangeData = true;
	}

	/// <summary>
	/// isChangeData is only raised when something was actually removed.
	/// </summary>
	public void RemoveSlot(Entity obj)
	{
		if (currentEquipSlot.ContainsKey(obj))
		{
			currentEquipSlot.Remove(obj);
			isChangeData = true;
		}
	}

	/// <summary>
	/// Loads the teams before the switch so that LoadData reads the previous selection. It uses
	/// mOwner.id for the key, so an owner must be set.
	/// </summary>
	public void SelectTeam(int teamNum)
	{
		if (!isLoaded)
			LoadData();

		// Out-of-range numbers are pinned to the nearest team: 5 becomes 2 and -1 becomes 0.
		mSelectTeam = Mathf.Clamp(teamNum, 0, 2);

		PlayerPrefs.SetInt(string.Format("User_{0}_Select_PvP_Team", mOwner.id), mSelectTeam);
	}

	/// <summary>
	/// Writes each team, or only teamNum, as "type,id,time" entries joined by '|' under a per-owner
	/// key. Nothing is written before LoadData has run with an owner.
	/// </summary>
	public void SaveData(int teamNum = -1)
	{
		if (isLoaded && mEquipTemplate != null && mOwner != null)
		{
			for (int i = 0; i < mEquipTemplate.Count; i++)
			{
				if (teamNum == -1 || teamNum == i)
				{
					// For the selected team the server-side Slots are written rather than the
					// local map, so local edits to that team are not persisted here.
					StringBuilder strBuilder = new StringBuilder();

					// 슬롯에 장착중일 때만
					Dictionary<Entity, PVPSlotInfo>.Enumerator sEnumerator = selectTeam == i ? Slots.GetEnumerator() : mEquipTemplate[i].GetEnumerator();

					bool hasFirst = false;

					while (sEnumerator.MoveNext())
					{
						if (hasFirst)
							strBuilder.Append('|');

						PVPSlotInfo pvpSlotInfo = sEnumerator.Current.Value;
						strBuilder.Append((int)pvpSlotInfo.slotType);
						strBuilder.Append(',');

						// Items are stored by itemId and everything else by entity id; these are
						// the keys LoadData looks up in hasItems, hasUnits and hasSummons.
						if (pvpSlotInfo.slotType != PVPSlotInfo.PVPSlotType.Item)
						{
							strBuilder.Append(pvpSlotInfo.slot.id);
						}
						else
						{
							Item item = (Item)pvpSlotInfo.slot;
							strBuilder.Append(item.itemId);
						}

						strBuilder.Append(',');
						// The time is written in the invariant culture, as LoadData reads it.
						strBuilder.Append(pvpSlotInfo.appearTime.ToString(CultureInfo.InvariantCulture));

						hasFirst = true;
					}

					PlayerPrefs.SetString(string.Format("User_{0}_PvP_{1}_Team", mOwner.id, i), strBuilder.ToString());
				}
			}
			// Cleared even when only one team was written.
			isChangeData = false;
		}
	}

	/// <summary>
	/// Drops the entity from every team and from the server-side map, and rewrites all stored teams
	/// if any team held it.
	/// </summary>
	public void RemoveData(Entity data)
	{
		if (mEquipTemplate != null)
		{
			bool change = false;

			for (int i = 0; i < mEquipTemplate.Count; i++)
			{
				if (mEquipTemplate[i].ContainsKey(data))
				{
					mEquipTemplate[i].Remove(data);
					change = true;
				}
			}

			if (change)
				SaveData();
		}

		if (Slots.ContainsKey(data))
			Slots.Remove(data);
	}

	/// <summary>
	/// With slotNum set once the teams are loaded, only that team is read again in its place; the
	/// others keep their state.
	/// </summary>
	public void LoadData(int slotNum = -1)
	{
		// Without an owner nothing is loaded and isLoaded stays false.
		if (mOwner == null)
			return;

		int endTeam = 3;
		int idx = 0;

		// A partial reload removes the team's map and later inserts a fresh one at the same index,
		// so the other teams keep their positions.
		if (isLoaded && slotNum >= 0 && slotNum < 3) // slotNum값이 있으면 해당 값으로만
		{
			idx = slotNum;
			endTeam = slotNum + 1;
			mEquipTemplate.RemoveAt(slotNum);
		}
		else
			mEquipTemplate = new List<Dictionary<Entity, PVPSlotInfo>>();

		for (; idx < endTeam; idx++)
		{
			// The selected team is not read from storage; its map is a copy of mSlots.
			if (idx != selectTeam)
			{
				mEquipTemplate.Insert(idx, new Dictionary<Entity, PVPSlotInfo>());

				string data = PlayerPrefs.GetString(string.Format("User_{0}_PvP_{1}_Team", mOwner.id, idx), string.Empty);

				// An empty or missing string leaves the team's map empty.
				if (data != null && data != string.Empty)
				{
					// 슬롯끼리 구분
					string[] slots = data.Split('|');

					for (int j = 0; j < slots.Length; j++)
					{
						// 각 슬롯 정보 타입,슬롯,길이
						string[] slotData = slots[j].Split(',');

						// Fragments that do not split into exactly three parts are skipped.
						if (slotData.Length == 3)
						{
							// 슬롯 타입
							PVPSlotInfo.PVPSlotType slotType = (PVPSlotInfo.PVPSlotType)int.Parse(slotData[0]);

							// 슬롯 번호
							int slotID = int.Parse(slotData[1]);

							// 길이
							float appearTime = float.Parse(slotData[2], CultureInfo.InvariantCulture);

							// 슬롯에 표현될 객체
							Entity slotEntity = null;

							// 슬롯 잠강에 표현될 객체 찾기
							if (slotType == PVPSlotInfo.PVPSlotType.Unit)
							{
								// Entries whose entity the owner no longer has are dropped, so a
								// stored team shrinks to what the owner still owns.
								if (mOwner.hasUnits.ContainsKey(slotID))
									slotEntity = mOwner.hasUnits[slotID];
							}
							else if (slotType == PVPSlotInfo.PVPSlotType.Summon)
							{
								if (mOwner.hasSummons.ContainsKey(slotID))
									slotEntity = mOwner.hasSummons[slotID];
							}
							else
							{
								if (mOwner.hasItems.ContainsKey(slotID))
									slotEntity = mOwner.hasItems[slotID];
							}

							// 슬롯 잠강에 표현될 객체가 있다면
							if (slotEntity != null)
							{
								// The slot info id is the entry's position in parse order: the
								// first entry kept gets 0, the next 1, and so on.
								int id = mEquipTemplate[idx].Count;
								mEquipTemplate[idx].Add(slotEntity, new PVPSlotInfo(id, appearTime, slotEntity));
							}
						}
					}
				}
			}
			else
			{
				mEquipTemplate.Insert(idx, new Dictionary<Entity, PVPSlotInfo>(mSlots));
			}
		}

		// A fresh load matches what is stored, so no change is pending.
		isChangeData = false;
		isLoaded = true;
	}

	/// <summary>
	/// Returns the 1-based number of the first team that holds the entity (so team 0 gives 1), or
	/// -1 if no team holds it.
	/// </summary>
	public int CheckEquip(Entity entity)
	{
		if (!isLoaded)
			LoadData();

		if (mEquipTemplate != null)
		{
			// 플레이어가 현재 장착한 슬롯 리스트에서 유닛이 장착한 선을 찾음
			for (int i = 0; i < mEquipTemplate.Count; i++)
			{
				if (mEquipTemplate[i] != null && mEquipTemplate[i].ContainsKey(entity))
				{
					return i + 1;
				}
			}
		}

		return -1;
	}
}
