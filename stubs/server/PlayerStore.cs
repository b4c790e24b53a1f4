// Stand-in for the game's server: the players it holds in memory (seeded from seed.json beside it),
// the game's tables it reads, what a take or a price does to a player, and the views of players that
// the replies carry as entities.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServerStub
{
	/// <summary>A refused request: it changes nothing and answers success false with this message.</summary>
	public class RefuseException : Exception
	{
		public RefuseException(string message) : base(message) { }
	}

	/// <summary>Reading JSON nodes whatever their kind (number, numeric text, bool).</summary>
	public static class J
	{
		public static double Num(JsonNode n, double def = 0)
		{
			if (n is JsonValue v)
			{
				switch (v.GetValueKind())
				{
					case JsonValueKind.Number: return double.Parse(v.ToJsonString(), CultureInfo.InvariantCulture);
					case JsonValueKind.String:
						double d;
						return double.TryParse(v.GetValue<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : def;
					case JsonValueKind.True: return 1;
					case JsonValueKind.False: return 0;
				}
			}
			return def;
		}

		public static int Int(JsonNode n, int def = 0) { return (int)Math.Round(Num(n, def)); }

		public static string Str(JsonNode n, string def = null)
		{
			if (n is JsonValue v)
				return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
			return def;
		}

		public static bool Bool(JsonNode n, bool def = false)
		{
			if (n is JsonValue v)
			{
				if (v.GetValueKind() == JsonValueKind.True) return true;
				if (v.GetValueKind() == JsonValueKind.False) return false;
				if (v.GetValueKind() == JsonValueKind.String) return v.GetValue<string>() == "true";
				return Num(v) != 0;
			}
			return def;
		}

		/// <summary>The object under key, made when absent.</summary>
		public static JsonObject Obj(JsonObject o, string key)
		{
			if (!(o[key] is JsonObject r)) o[key] = r = new JsonObject();
			return r;
		}

		/// <summary>The array under key, made when absent.</summary>
		public static JsonArray Arr(JsonObject o, string key)
		{
			if (!(o[key] is JsonArray r)) o[key] = r = new JsonArray();
			return r;
		}

		public static JsonObject ById(JsonArray list, int id, string key = "id")
		{
			return list.OfType<JsonObject>().FirstOrDefault(e => Int(e[key], int.MinValue) == id);
		}

		public static JsonNode Clone(JsonNode n) { return n == null ? null : n.DeepClone(); }

		public static string Time(DateTime t) { return t.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture); }

		public static DateTime ParseTime(JsonNode n)
		{
			DateTime t;
			return DateTime.TryParseExact(Str(n, ""), "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
				DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out t) ? t : DateTime.MinValue;
		}
	}

	/// <summary>The game's enum names (Wealth.WealthType, TakeType, ProductData.ProductType); a table
	/// may hold either the name or the number.</summary>
	public static class Names
	{
		static readonly string[] s_wealth = { "market", "star", "gold", "stone", "friendPoint", "pvpShopPoint", "pvpTicket", "fightTicket" };
		static readonly string[] s_take = { "gold", "star", "stone", "friendPoint", "pvpShopPoint", "pvpTicket", "item", "unit", "rune", "hero", "chip", "runeChip", "none" };
		static readonly string[] s_product = { "Star", "GameMoney", "Stone", "Slot", "Package", "Subscription", "Helper" };

		static string Of(JsonNode n, string[] names, int first, string def)
		{
			if (n is JsonValue v && v.GetValueKind() == JsonValueKind.Number)
			{
				int i = J.Int(v) - first;
				return i >= 0 && i < names.Length ? names[i] : def;
			}
			return J.Str(n, def);
		}

		public static string Wealth(JsonNode n) { return Of(n, s_wealth, -1, "gold"); }
		public static string Take(JsonNode n) { return Of(n, s_take, 0, "none"); }
		public static string Product(JsonNode n) { return Of(n, s_product, 0, ""); }
	}

	/// <summary>The game's tables, read from UnityEngine.Resources.root + "/Table" (re-read when a file
	/// changes); a missing or broken table reads as empty.</summary>
	public static class ServerTables
	{
		static readonly Dictionary<string, Tuple<DateTime, JsonArray>> s_cache = new Dictionary<string, Tuple<DateTime, JsonArray>>();

		public static string Folder { get { return Path.Combine(UnityEngine.Resources.root, "Table"); } }

		public static JsonArray Get(string name)
		{
			lock (s_cache)
			{
				string path = Path.Combine(Folder, name + ".json");
				if (!File.Exists(path))
					return new JsonArray();
				DateTime stamp = File.GetLastWriteTimeUtc(path);
				Tuple<DateTime, JsonArray> hit;
				if (s_cache.TryGetValue(name, out hit) && hit.Item1 == stamp)
					return hit.Item2;
				JsonArray rows = new JsonArray();
				try
				{
					JsonNode root = JsonNode.Parse(File.ReadAllText(path));
					// A JSON array of rows, or an object holding one.
					rows = root as JsonArray ?? (root as JsonObject)?.Select(kv => kv.Value).OfType<JsonArray>().FirstOrDefault() ?? new JsonArray();
				}
				catch (Exception e)
				{
					Console.WriteLine("GameServer: table " + name + " unreadable: " + e.Message);
				}
				s_cache[name] = Tuple.Create(stamp, rows);
				return rows;
			}
		}

		public static JsonObject Row(string table, int id) { return J.ById(Get(table), id); }

		/// <summary>True when the table lists the id, or when the table is absent (nothing to check).</summary>
		public static bool Knows(string table, int id)
		{
			JsonArray rows = Get(table);
			return rows.Count == 0 || J.ById(rows, id) != null;
		}
	}

	/// <summary>Players in memory, the other users and coupons of the seed, sessions.</summary>
	public class PlayerStore
	{
		public const int MaxFriendPoint = 1000;
		public const int FriendPointGift = 10;
		public const int MaxUnitSlots = 6;
		/// <summary>Stars stop refilling at this count (Wealth.star).</summary>
		public const int StarMax = 5;
		public static readonly TimeSpan FriendPointCooldown = TimeSpan.FromHours(24);
		/// <summary>Gold a sold unit gives, and exp a spent unit gives, for each grade times level; exp to
		/// the next level is LevelExp times the level.</summary>
		public const int SellGold = 100;
		public const int MaterialExp = 100;
		public const int LevelExp = 50;
		public const int PvpWinScore = 20;
		public const int PvpLoseScore = 10;
		public const int PvpWinShopPoint = 10;

		readonly JsonObject m_seedPlayer;
		readonly Dictionary<string, int> m_accounts = new Dictionary<string, int>();
		readonly Dictionary<string, int> m_sessions = new Dictionary<string, int>();
		int m_nextPlayerId;

		public readonly Dictionary<int, JsonObject> players = new Dictionary<int, JsonObject>();
		public readonly List<JsonObject> others = new List<JsonObject>();
		public readonly JsonObject coupons;

		public PlayerStore(JsonObject seed)
		{
			m_seedPlayer = (JsonObject)seed["player"];
			foreach (JsonObject o in J.Arr(seed, "users").OfType<JsonObject>())
				others.Add((JsonObject)ResolveTimes(o.DeepClone()));
			coupons = seed["coupons"] as JsonObject ?? new JsonObject();
			m_nextPlayerId = Math.Max(J.Int(m_seedPlayer["id"], 100000), others.Select(o => J.Int(o["id"])).DefaultIfEmpty(0).Max()) + 1;
		}

		public static PlayerStore Load(string seedPath)
		{
			return new PlayerStore((JsonObject)JsonNode.Parse(File.ReadAllText(seedPath)));
		}

		/// <summary>Seed times may be written "now", "now-30h", "now+7d" (d, h, m, s); they become
		/// yyyyMMddHHmmss (UTC) when the seed is copied.</summary>
		public static JsonNode ResolveTimes(JsonNode node)
		{
			if (node is JsonObject o)
			{
				foreach (string key in o.Select(kv => kv.Key).ToList())
					o[key] = ResolveTimes(o[key]);
			}
			else if (node is JsonArray a)
			{
				for (int i = 0; i < a.Count; i++)
					a[i] = ResolveTimes(a[i]);
			}
			else if (node is JsonValue v && v.GetValueKind() == JsonValueKind.String)
			{
				Match m = Regex.Match(v.GetValue<string>(), @"^now(?:([+-]\d+)([dhms]))?$");
				if (m.Success)
				{
					DateTime t = DateTime.UtcNow;
					if (m.Groups[1].Success)
					{
						int n = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
						t = m.Groups[2].Value == "d" ? t.AddDays(n) : m.Groups[2].Value == "h" ? t.AddHours(n)
							: m.Groups[2].Value == "m" ? t.AddMinutes(n) : t.AddSeconds(n);
					}
					return JsonValue.Create(J.Time(t));
				}
				return v.DeepClone();
			}
			return node == null ? null : node.DeepClone();
		}

		/// <summary>The player of (userType, userId), made from the seed player when new; a fresh
		/// session token comes out.</summary>
		public JsonObject Login(string userType, string userId, out string token)
		{
			string account = userType + ":" + userId;
			int id;
			if (!m_accounts.TryGetValue(account, out id))
			{
				JsonObject p = (JsonObject)ResolveTimes(m_seedPlayer.DeepClone());
				id = m_nextPlayerId++;
				p["id"] = id;
				p["_userType"] = userType;
				p["_userId"] = userId;
				players[id] = p;
				m_accounts[account] = id;
			}
			token = Guid.NewGuid().ToString("N");
			m_sessions[token] = id;
			return players[id];
		}

		public JsonObject BySession(string token)
		{
			int id;
			return token != null && m_sessions.TryGetValue(token, out id) ? players[id] : null;
		}

		/// <summary>Puts back a player as it was (a refused request changes nothing).</summary>
		public void Restore(JsonObject before) { players[J.Int(before["id"])] = before; }

		/// <summary>Seed users and players.</summary>
		public IEnumerable<JsonObject> Everyone() { return others.Concat(players.Values); }

		public JsonObject FindUser(int id)
		{
			JsonObject p;
			return players.TryGetValue(id, out p) ? p : others.FirstOrDefault(o => J.Int(o["id"]) == id);
		}

		public static bool IsSummon(int unitId) { return unitId >= 4001 && unitId <= 5000; }

		// ---------------------------------------------------------------- a player's goods

		/// <summary>The next id for an owned unit, item, rune or hero of this player; spent ones' ids are not
		/// used again.</summary>
		public static int NextOwnedId(JsonObject p)
		{
			int id = Math.Max(J.Int(p["_lastOwnedId"]), new[] { "hasUnits", "hasItems", "hasRunes", "hasHeros" }
				.SelectMany(k => J.Arr(p, k).OfType<JsonObject>()).Select(e => J.Int(e["id"])).DefaultIfEmpty(0).Max()) + 1;
			p["_lastOwnedId"] = id;
			return id;
		}

		/// <summary>Stars refill as the game counts them (Wealth.star): one each wealth.chargeTime minutes
		/// (15 when absent) while below StarMax, from the time the count fell below it (_nextStar, Unix ms).
		/// remainTimeStar is the milliseconds to the next one (a whole charge when full).</summary>
		public static void RefillStars(JsonObject p)
		{
			JsonObject w = J.Obj(p, "wealth");
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), charge = J.Int(w["chargeTime"], 15) * 60000L;
			long next = p["_nextStar"] != null ? (long)J.Num(p["_nextStar"]) : now + charge;
			int star = J.Int(w["star"]);
			for (; star < StarMax && next <= now; next += charge)
				star++;
			w["star"] = star;
			w["remainTimeStar"] = star < StarMax ? next - now : charge;
			if (star < StarMax)
				p["_nextStar"] = next;
			else
				p.Remove("_nextStar");
		}

		public static void AddRecord(JsonObject p, string key, int n)
		{
			JsonObject r = J.Obj(J.Obj(p, "userRecord"), key);
			r["total"] = J.Int(r["total"]) + n;
			r["daily"] = J.Int(r["daily"]) + n;
		}

		static string WealthKey(string name)
		{
			switch (name)
			{
				case "star": case "friendPoint": case "pvpShopPoint": case "pvpTicket": return name;
				case "fightTicket": return "guildWarTicket";
			}
			return null;
		}

		public static int Balance(JsonObject p, string priceType)
		{
			JsonObject w = J.Obj(p, "wealth");
			if (priceType == "gold") return J.Int(w["freeGold"]) + J.Int(w["gold"]);
			if (priceType == "stone") return J.Int(w["freeStone"]) + J.Int(w["stone"]);
			string key = WealthKey(priceType);
			return key == null ? 0 : J.Int(w[key]);
		}

		/// <summary>Takes a price; gold and stone come from the free part first.</summary>
		public static void Pay(JsonObject p, string priceType, int price)
		{
			if (price <= 0)
				return;
			if (priceType != "gold" && priceType != "stone" && WealthKey(priceType) == null)
				throw new RefuseException("price type " + priceType + " can't be paid here");
			int has = Balance(p, priceType);
			if (has < price)
				throw new RefuseException("not enough " + priceType + ": " + has + " of " + price);
			JsonObject w = J.Obj(p, "wealth");
			if (priceType == "gold" || priceType == "stone")
			{
				string free = priceType == "gold" ? "freeGold" : "freeStone";
				int fromFree = Math.Min(J.Int(w[free]), price);
				w[free] = J.Int(w[free]) - fromFree;
				w[priceType] = J.Int(w[priceType]) - (price - fromFree);
			}
			else
			{
				string key = WealthKey(priceType);
				w[key] = J.Int(w[key]) - price;
			}
			w["lastUpdated"] = J.Time(DateTime.UtcNow);
		}

		/// <summary>Gives one take: an amount of a currency (takeNumber), or takeNumber of the unit, item,
		/// rune or hero takeId, or the draws of the slot machine takeId (else takeNumber). Store-paid gold
		/// and stone go to the paid part. The answer is {takeType, takeId, takeNumber, friendPointOver}
		/// with takeUnits / takeRunes for draws.</summary>
		public static JsonObject Give(JsonObject p, string takeType, int takeId, int takeNumber, bool paid = false)
		{
			JsonObject take = new JsonObject { ["takeType"] = takeType, ["takeId"] = takeId, ["takeNumber"] = takeNumber, ["friendPointOver"] = false };
			JsonObject w = J.Obj(p, "wealth");
			int count = Math.Max(1, takeNumber);
			switch (takeType)
			{
				case "gold":
					w[paid ? "gold" : "freeGold"] = J.Int(w[paid ? "gold" : "freeGold"]) + takeNumber;
					AddRecord(p, "obtainGold", takeNumber);
					break;
				case "stone":
					w[paid ? "stone" : "freeStone"] = J.Int(w[paid ? "stone" : "freeStone"]) + takeNumber;
					break;
				case "star": case "pvpShopPoint": case "pvpTicket":
					w[takeType] = J.Int(w[takeType]) + takeNumber;
					break;
				case "friendPoint":
					int fp = J.Int(w["friendPoint"]) + takeNumber;
					take["friendPointOver"] = fp > MaxFriendPoint;
					w["friendPoint"] = Math.Min(fp, MaxFriendPoint);
					break;
				case "unit":
					if (!ServerTables.Knows("units", takeId))
						throw new RefuseException("unknown unit " + takeId);
					for (int i = 0; i < count; i++)
						NewUnit(p, takeId);
					break;
				case "rune":
					if (!ServerTables.Knows("runes", takeId))
						throw new RefuseException("unknown rune " + takeId);
					for (int i = 0; i < count; i++)
						NewRune(p, takeId);
					break;
				case "hero":
					if (!ServerTables.Knows("heroes", takeId))
						throw new RefuseException("unknown hero " + takeId);
					// A hero is had once.
					if (J.ById(J.Arr(p, "hasHeros"), takeId, "heroId") == null)
						J.Arr(p, "hasHeros").Add(new JsonObject { ["id"] = NextOwnedId(p), ["heroId"] = takeId, ["level"] = 1 });
					break;
				case "item":
					if (!ServerTables.Knows("items", takeId))
						throw new RefuseException("unknown item " + takeId);
					JsonObject item = J.ById(J.Arr(p, "hasItems"), takeId, "itemId");
					if (item == null)
						J.Arr(p, "hasItems").Add(new JsonObject { ["id"] = NextOwnedId(p), ["itemId"] = takeId, ["count"] = count });
					else
						item["count"] = J.Int(item["count"]) + count;
					break;
				case "chip":
					take["takeUnits"] = Draw(p, "slotMachines", "units", takeId, takeNumber);
					break;
				case "runeChip":
					take["takeRunes"] = Draw(p, "runeSlotMachines", "runes", takeId, takeNumber);
					break;
				case "none":
					break;
				default:
					throw new RefuseException("unknown take type " + takeType);
			}
			if (takeType == "gold" || takeType == "stone" || takeType == "star" || takeType == "pvpShopPoint" || takeType == "pvpTicket" || takeType == "friendPoint")
				w["lastUpdated"] = J.Time(DateTime.UtcNow);
			return take;
		}

		/// <summary>One value of a product, package or mission: an amount of a currency, or the table id
		/// of one unit, item, rune or hero, or the slot machine of a chip.</summary>
		public static JsonObject GiveValue(JsonObject p, string takeType, int value, bool paid = false)
		{
			switch (takeType)
			{
				case "unit": case "item": case "rune": case "hero": return Give(p, takeType, value, 1, paid);
				case "chip": case "runeChip": return Give(p, takeType, value, value, paid);
			}
			return Give(p, takeType, 0, value, paid);
		}

		/// <summary>Gives one unit, rune or hero of that table id; answers the new owned object (null for a
		/// hero already had).</summary>
		public static JsonObject GiveOne(JsonObject p, string takeType, int id)
		{
			JsonArray list = J.Arr(p, takeType == "unit" ? "hasUnits" : takeType == "rune" ? "hasRunes" : "hasHeros");
			int had = list.Count;
			Give(p, takeType, id, 1);
			return list.Count > had ? (JsonObject)J.Clone(list[list.Count - 1]) : null;
		}

		static JsonObject NewUnit(JsonObject p, int unitId)
		{
			JsonObject u = new JsonObject { ["id"] = NextOwnedId(p), ["unitId"] = unitId, ["level"] = 1, ["exp"] = 0 };
			J.Arr(p, "hasUnits").Add(u);
			JsonArray collects = J.Arr(p, "unitCollects");
			if (!collects.Any(c => J.Int(c) == unitId))
				collects.Add(unitId);
			return u;
		}

		static JsonObject NewRune(JsonObject p, int runeId)
		{
			JsonObject r = new JsonObject { ["id"] = NextOwnedId(p), ["runeId"] = runeId, ["level"] = 1 };
			J.Arr(p, "hasRunes").Add(r);
			JsonArray collects = J.Arr(p, "runeCollects");
			if (!collects.Any(c => J.Int(c) == runeId))
				collects.Add(runeId);
			return r;
		}

		/// <summary>Draws from the slot machine `machineId` (else `fallbackId`): `count` of the row
		/// (else 1) picks, each uniform over its unit or rune list. Answers the new owned objects, each
		/// with its unitId or runeId.</summary>
		static JsonArray Draw(JsonObject p, string table, string listKey, int machineId, int fallbackId)
		{
			JsonObject row = ServerTables.Row(table, machineId) ?? ServerTables.Row(table, fallbackId);
			if (row == null)
				throw new RefuseException("unknown slot machine " + machineId);
			List<int> pool = (row[listKey] as JsonArray ?? new JsonArray()).Select(n => J.Int(n)).ToList();
			if (pool.Count == 0)
				throw new RefuseException("slot machine " + J.Int(row["id"]) + " holds nothing");
			int draws = Math.Max(1, J.Int(row["count"], 1));
			JsonArray got = new JsonArray();
			for (int i = 0; i < draws; i++)
			{
				int pick = pool[Random.Shared.Next(pool.Count)];
				got.Add(J.Clone(listKey == "units" ? NewUnit(p, pick) : NewRune(p, pick)));
			}
			AddRecord(p, "drawCount", draws);
			return got;
		}

		/// <summary>A new mail in p's mailbox.</summary>
		public static JsonObject AddMessage(JsonObject p, int senderId, string text, string takeType, int takeId, int takeNumber)
		{
			JsonArray mails = J.Arr(p, "messages");
			DateTime now = DateTime.UtcNow;
			// Mail ids are never reused, claimed mails included.
			int id = Math.Max(J.Int(p["_lastMessageId"]), mails.OfType<JsonObject>().Select(e => J.Int(e["id"])).DefaultIfEmpty(0).Max()) + 1;
			p["_lastMessageId"] = id;
			JsonObject m = new JsonObject
			{
				["id"] = id,
				["text"] = text,
				["textEng"] = text,
				["senderId"] = senderId,
				["takeType"] = takeType,
				["takeId"] = takeId,
				["takeNumber"] = takeNumber,
				["dateCreated"] = J.Time(now),
				["dateEnd"] = J.Time(now.AddDays(7)),
			};
			mails.Add(m);
			return m;
		}

		// ---------------------------------------------------------------- views (entities)

		static readonly string[] s_friendStar = { "id", "name", "level", "profileURL", "lastFriendShip", "lastHelperCall" };
		static readonly HashSet<string> s_public = new HashSet<string> { "id", "name", "level", "exp", "profileURL", "pvpScore", "pvp",
			"stage", "pvpSlot", "unitSlot", "hasUnits", "hasHeros", "userStage", "lastFriendShip", "lastHelperCall" };

		/// <summary>Keeps the fields asked of a node: null or "*" keeps all, a name keeps that key, a
		/// nested request {name, fields} keeps that key cut down in turn; an array is cut element-wise.</summary>
		public static JsonNode Project(JsonNode node, JsonArray fields)
		{
			if (node == null || fields == null || fields.Count == 0 || node is JsonValue)
				return J.Clone(node);
			if (node is JsonArray a)
				return new JsonArray(a.Select(e => Project(e, fields)).ToArray());
			JsonObject o = (JsonObject)node;
			JsonObject r = new JsonObject();
			foreach (JsonNode f in fields)
			{
				if (J.Str(f) == "*")
				{
					foreach (KeyValuePair<string, JsonNode> kv in o)
						if (!kv.Key.StartsWith("_"))
							r[kv.Key] = J.Clone(kv.Value);
				}
				else if (f is JsonObject req)
				{
					string name = J.Str(req["name"]);
					if (name != null && o.ContainsKey(name))
						r[name] = Project(o[name], req["fields"] as JsonArray);
				}
				else if (J.Str(f) != null && o.ContainsKey(J.Str(f)))
					r[J.Str(f)] = J.Clone(o[J.Str(f)]);
			}
			return r;
		}

		/// <summary>(name, nested fields) of each requested field; "*" gives the star names.</summary>
		static IEnumerable<Tuple<string, JsonArray>> Fields(JsonArray fields, IEnumerable<string> star)
		{
			foreach (JsonNode f in fields ?? new JsonArray("*"))
			{
				if (f is JsonObject req)
					yield return Tuple.Create(J.Str(req["name"]), req["fields"] as JsonArray);
				else if (J.Str(f) == "*")
					foreach (string s in star)
						yield return Tuple.Create(s, (JsonArray)null);
				else if (J.Str(f) != null)
					yield return Tuple.Create(J.Str(f), (JsonArray)null);
			}
		}

		/// <summary>unitSlot with each slot's hasUnit the owned unit.</summary>
		static JsonObject UnitSlotView(JsonObject p)
		{
			JsonObject v = (JsonObject)J.Clone(p["unitSlot"] as JsonObject ?? new JsonObject());
			JsonArray units = J.Arr(p, "hasUnits");
			foreach (JsonObject s in J.Arr(v, "slots").OfType<JsonObject>())
			{
				JsonObject unit = s["hasUnit"] is JsonObject h ? J.ById(units, J.Int(h["id"])) : null;
				if (unit != null) s["hasUnit"] = J.Clone(unit); else s.Remove("hasUnit");
			}
			return v;
		}

		/// <summary>pvpSlot with each slot the owned unit or item (a seed user keeps its own).</summary>
		static JsonObject PvpSlotView(JsonObject p)
		{
			JsonObject v = (JsonObject)J.Clone(p["pvpSlot"] as JsonObject ?? new JsonObject { ["slotInfos"] = new JsonArray() });
			foreach (JsonObject s in J.Arr(v, "slotInfos").OfType<JsonObject>())
			{
				int id = J.Int((s["slot"] as JsonObject)?["id"]);
				JsonObject owned = J.ById(J.Arr(p, J.Int(s["slotType"]) == 1 ? "hasItems" : "hasUnits"), id);
				if (owned != null)
					s["slot"] = J.Clone(owned);
			}
			return v;
		}

		/// <summary>One field of the signed-in player.</summary>
		public JsonNode UserField(JsonObject me, string name, JsonArray fields)
		{
			switch (name)
			{
				case "friends":
					JsonArray list = new JsonArray();
					foreach (JsonObject f in J.Arr(me, "friends").OfType<JsonObject>())
					{
						JsonObject other = FindUser(J.Int(f["id"]));
						if (other != null)
							list.Add(OtherView(me, other, fields ?? Fixed("*", "userStage"))); // with the stage each has reached
					}
					return list;
				case "userStage":
					return Project(new JsonObject { ["clearStageId"] = J.Int((me["stage"] as JsonObject)?["clearStageId"]) }, fields);
				case "unitSlot":
					return Project(UnitSlotView(me), fields);
				case "pvpSlot":
					return Project(PvpSlotView(me), fields);
				case "heroSlot": // the owned hero, carrying its owned runes
					JsonObject slot = me["heroSlot"] as JsonObject;
					JsonObject hero = slot == null ? null : (JsonObject)J.Clone(J.ById(J.Arr(me, "hasHeros"), J.Int(slot["id"])));
					if (hero != null)
						hero["equipRune"] = new JsonArray(J.Arr(slot, "equipRune").Select(r => J.Clone(J.ById(J.Arr(me, "hasRunes"), J.Int(r?["id"])))).Where(r => r != null).ToArray());
					return Project(hero, fields);
				case "hasSummons": // the game keeps summon units apart (its PVP deck finds them there)
					return Project(new JsonArray(J.Arr(me, "hasUnits").OfType<JsonObject>().Where(u => IsSummon(J.Int(u["unitId"]))).Select(J.Clone).ToArray()), fields);
			}
			return name == null || name.StartsWith("_") || !me.ContainsKey(name) ? null : Project(me[name], fields);
		}

		public JsonObject UserView(JsonObject me, JsonArray fields)
		{
			JsonObject r = new JsonObject();
			foreach (Tuple<string, JsonArray> f in Fields(fields, me.Select(kv => kv.Key).Where(k => !k.StartsWith("_")).Append("hasSummons").ToList()))
			{
				JsonNode v = UserField(me, f.Item1, f.Item2);
				if (v != null)
					r[f.Item1] = v;
			}
			return r;
		}

		/// <summary>Another user as the signed-in player sees it: public fields, and lastFriendShip /
		/// lastHelperCall from me's friend entry. "*" = id, name, level, profileURL, lastFriendShip, lastHelperCall.</summary>
		public JsonObject OtherView(JsonObject me, JsonObject other, JsonArray fields)
		{
			JsonObject r = new JsonObject();
			JsonObject relation = J.ById(J.Arr(me, "friends"), J.Int(other["id"]));
			foreach (Tuple<string, JsonArray> f in Fields(fields, s_friendStar))
			{
				JsonNode v;
				switch (f.Item1)
				{
					case "lastFriendShip": case "lastHelperCall": v = relation == null ? null : J.Clone(relation[f.Item1]); break;
					case "userStage": v = Project(new JsonObject { ["clearStageId"] = J.Int((other["stage"] as JsonObject)?["clearStageId"]) }, f.Item2); break;
					case "pvpSlot": v = Project(PvpSlotView(other), f.Item2); break;
					case "unitSlot": v = Project(UnitSlotView(other), f.Item2); break;
					case "heroSlot": v = UserField(other, "heroSlot", f.Item2); break;
					default: v = f.Item1 != null && s_public.Contains(f.Item1) ? Project(other[f.Item1], f.Item2) : null; break;
				}
				if (v != null)
					r[f.Item1] = v;
			}
			return r;
		}

		static JsonArray Fixed(params string[] names) { return new JsonArray(names.Select(n => (JsonNode)n).ToArray()); }

		public JsonObject ListView(JsonObject me, JsonObject other)
		{
			return OtherView(me, other, Fixed("*", "pvpScore", "userStage"));
		}

		public JsonObject EnemyView(JsonObject me, JsonObject other)
		{
			return OtherView(me, other, Fixed("id", "name", "level", "profileURL", "pvpScore", "pvpSlot"));
		}

		/// <summary>Everyone by pvpScore, best first, with rank 1..n.</summary>
		public JsonArray Ranking(JsonObject me, JsonArray fields)
		{
			JsonArray list = new JsonArray();
			int rank = 0;
			foreach (JsonObject u in Everyone().OrderByDescending(u => J.Int(u["pvpScore"])).ThenBy(u => J.Int(u["id"])))
			{
				JsonObject row = OtherView(me, u, Fixed("id", "name", "level", "profileURL", "pvpScore"));
				row["rank"] = ++rank;
				list.Add(Project(row, fields));
			}
			return list;
		}

		/// <summary>The "entities" of a reply: one key per requested name.</summary>
		public JsonObject Entities(JsonObject me, JsonNode requests)
		{
			JsonObject r = new JsonObject();
			foreach (JsonObject req in (requests as JsonArray ?? new JsonArray()).OfType<JsonObject>())
			{
				string name = J.Str(req["name"]);
				int id = J.Int(req["id"], -1);
				JsonArray fields = req["fields"] as JsonArray;
				JsonNode v = null;
				switch (name)
				{
					case "user":
					case "friend":
						JsonObject other = name == "user" && (id == -1 || id == J.Int(me["id"])) ? null : FindUser(id);
						v = other == null ? (name == "user" ? UserView(me, fields) : null) : OtherView(me, other, fields);
						break;
					case "pvpTotalRanking":
						v = Ranking(me, fields);
						break;
					case "pvpProducts":
						v = Project(ServerTables.Get("pvpProducts"), fields);
						break;
					default:
						v = UserField(me, name, fields);
						break;
				}
				if (v != null)
					r[name] = v;
			}
			return r;
		}
	}
}
