// Stand-in for the game's server: what each request path does to the signed-in player. A handler
// checks, then changes the player and fills in its reply fields; a RefuseException undoes the change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStub
{
	public static class Handlers
	{
		public delegate void Handler(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply);

		/// <summary>Paths of Config (src/Config.cs) but URL_LOGIN, which GameServer answers itself.</summary>
		public static readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>
		{
			{ "/entity", (s, me, body, reply) => { } },
			{ "/product/buy", ProductBuy },
			{ "/pvp/product/buy", PvpProductBuy },
			{ "/product/delivery", ProductDelivery },
			{ "/product/coupon", ProductCoupon },
			{ "/slot/change", SlotChange },
			{ "/pvp/slot/change", PvpSlotChange },
			{ "/mission/accept", MissionAccept },
			{ "/message/accept", MessageAccept },
			{ "/message/accept/chip", (s, me, body, reply) => MessageAcceptDraw(me, body, reply, "chip") },
			{ "/message/accept/runechip", (s, me, body, reply) => MessageAcceptDraw(me, body, reply, "runeChip") },
			{ "/message/accept/all", MessageAcceptAll },
			{ "/message/friend", MessageFriend },
			{ "/pvp/enemy", PvpEnemy },
			{ "/friend/suggest", FriendSuggest },
			{ "/friend/social", FriendSocial },
			{ "/friend/find", FriendFind },
			{ "/user/birthday", UserBirthday },
			{ "/rune/draw", (s, me, body, reply) => SlotDraw(me, body, reply, "chipId", "runeSlotMachines", "runeChip", "takeRunes") },
			{ "/unit/draw", (s, me, body, reply) => SlotDraw(me, body, reply, "chip", "slotMachines", "chip", "takeUnits") },
			{ "/unit/sell", UnitSell },
			{ "/unit/levelup", UnitLevelUp },
			{ "/unit/combine", UnitCombine },
			{ "/game/start", GameStart },
			{ "/game/end", GameEnd },
			{ "/pvp/start", PvpStart },
			{ "/pvp/end", PvpEnd },
			{ "/tactic/levelup", TacticLevelUp },
		};

		static JsonNode Need(JsonObject body, string key)
		{
			JsonNode n = body[key];
			if (n == null)
				throw new RefuseException(key + " is missing");
			return n;
		}

		// ---------------------------------------------------------------- shop

		static void ProductBuy(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int id = J.Int(Need(body, "productId"));
			JsonObject row = ServerTables.Row("products", id);
			if (row == null)
				throw new RefuseException("unknown product " + id);
			if (Names.Wealth(row["priceType"]) == "market")
				throw new RefuseException("product " + id + " is sold in the store");
			Buy(me, row, false);
			reply["productId"] = id;
		}

		static void PvpProductBuy(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int id = J.Int(Need(body, "pvpProductId"));
			JsonObject row = ServerTables.Row("pvpProducts", id);
			if (row == null)
				throw new RefuseException("unknown PVP product " + id);
			Buy(me, row, false, "pvpShopPoint");
			reply["pvpProductId"] = id;
		}

		/// <summary>A store purchase: the receipt and token come from the store (BillingManager), for the
		/// product's SKU; each receipt delivers once.</summary>
		static void ProductDelivery(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int id = J.Int(Need(body, "productId"));
			string receipt = J.Str(body["receipt"], "");
			string token = J.Str(body["token"], "");
			if (receipt.Length == 0 || token.Length == 0)
				throw new RefuseException("no receipt or token");
			JsonObject row = ServerTables.Row("products", id);
			if (row == null)
				throw new RefuseException("unknown product " + id);
			if (Names.Wealth(row["priceType"]) != "market")
				throw new RefuseException("product " + id + " is not a store product");
			// Only a purchase the billing stand-in made for the product's SKU is paid.
			if (!BillingManager.pendingPurchases.Any(p => (string)p.Attribute("receipt") == receipt && (string)p.Attribute("token") == token
				&& (string)p.Attribute("sku") == J.Str(row["SKU"])))
				throw new RefuseException("no store purchase of product " + id + " has this receipt");
			JsonArray receipts = J.Arr(me, "_receipts");
			if (receipts.Any(r => J.Str(r) == receipt))
				throw new RefuseException("receipt already delivered");
			receipts.Add(receipt);
			Buy(me, row, true);
			reply["productId"] = id;
		}

		/// <summary>Checks the limits, takes the price (unless paid in the store), gives the goods (twice
		/// while a doubleBonus event lists the product unpaid) and counts purchaseHistory.</summary>
		static void Buy(JsonObject me, JsonObject row, bool paidInStore, string defaultPriceType = null)
		{
			int id = J.Int(row["id"]);
			string productType = Names.Product(row["productType"]);
			string priceType = row["priceType"] == null && defaultPriceType != null ? defaultPriceType : Names.Wealth(row["priceType"]);
			int quantity = J.Int(row["quantity"]);
			JsonObject history = J.ById(J.Arr(me, "purchaseHistory"), id);
			if (quantity > 0 && history != null && J.Int(history["buyCount"]) >= quantity)
				throw new RefuseException("product " + id + " is sold out");
			JsonObject sub = J.Obj(me, "userSubscription");
			if (productType == "Subscription" && J.Bool(sub["active"]) && J.ParseTime(sub["endTime"]) > DateTime.UtcNow)
				throw new RefuseException("a subscription is already active");
			JsonObject unitSlot = J.Obj(me, "unitSlot");
			if (productType == "Slot" && J.Int(unitSlot["slotNumber"], 5) >= PlayerStore.MaxUnitSlots)
				throw new RefuseException("every unit slot is open");
			// A running event that lists the product unpaid: doubleBonus doubles the goods, packageOpen
			// puts an event package on sale once.
			DateTime now = DateTime.UtcNow;
			Func<string, JsonObject> openEvent = type => J.Arr(me, "events").OfType<JsonObject>().FirstOrDefault(e => J.Str(e["type"]) == type
				&& J.ParseTime(e["startTime"]) <= now && now < J.ParseTime(e["endTime"])
				&& J.Arr(e, "datas").Any(d => J.Int(d) == id) && !J.Arr(e, "paid").Any(d => J.Int(d) == id));
			JsonObject package = openEvent("packageOpen");
			if (J.Bool(row["eventProduct"]) && package == null)
				throw new RefuseException("package " + id + " is not on sale");
			if (!paidInStore)
				PlayerStore.Pay(me, priceType, J.Int(row["price"]));

			int times = 1;
			JsonObject bonus = openEvent("doubleBonus");
			if (bonus != null)
			{
				J.Arr(bonus, "paid").Add(id);
				times = 2;
			}
			if (package != null)
				J.Arr(package, "paid").Add(id);
			for (int i = 0; i < times; i++)
				GiveProduct(me, row, productType, paidInStore);

			if (history == null)
				J.Arr(me, "purchaseHistory").Add(history = new JsonObject { ["id"] = id, ["buyCount"] = 0 });
			history["buyCount"] = J.Int(history["buyCount"]) + 1;
		}

		static void GiveProduct(JsonObject me, JsonObject row, string productType, bool paid)
		{
			string takeType = Names.Take(row["takeType"]);
			int takePrice = J.Int(row["takePrice"]);
			string data = J.Str(row["data"], "");
			switch (productType)
			{
				case "Slot":
					JsonObject unitSlot = J.Obj(me, "unitSlot");
					unitSlot["slotNumber"] = Math.Min(PlayerStore.MaxUnitSlots, J.Int(unitSlot["slotNumber"], 5) + Math.Max(1, takePrice));
					return;
				case "Subscription":
					JsonObject sub = J.Obj(me, "userSubscription");
					DateTime from = J.ParseTime(sub["endTime"]) > DateTime.UtcNow ? J.ParseTime(sub["endTime"]) : DateTime.UtcNow;
					sub["active"] = true;
					sub["endTime"] = J.Time(from.AddDays(30));
					break;
				case "Helper":
					// The game holds the helper itself (EquipSlot.helperSlot) for one stage: the price is all.
					return;
				case "Package":
					// "unit/3/rune/8001/gold/500": type and value pairs.
					string[] parts = data.Split('/', StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length >= 2)
					{
						for (int i = 0; i + 1 < parts.Length; i += 2)
						{
							int value;
							if (!int.TryParse(parts[i + 1], out value))
								throw new RefuseException("package data unreadable: " + data);
							PlayerStore.GiveValue(me, parts[i], value, paid);
						}
						return;
					}
					break;
			}
			if (takeType != "none")
				PlayerStore.GiveValue(me, takeType, takePrice, paid);
		}

		/// <summary>A coupon code (seed.json "coupons") sends its reward as a mail, once per player.</summary>
		static void ProductCoupon(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			string code = (J.Str(Need(body, "number")) ?? "").Trim();
			KeyValuePair<string, JsonNode> coupon = s.coupons.FirstOrDefault(kv => string.Equals(kv.Key, code, StringComparison.OrdinalIgnoreCase));
			if (code.Length == 0 || !(coupon.Value is JsonObject reward))
				throw new RefuseException("unknown coupon");
			JsonArray used = J.Arr(me, "_usedCoupons");
			if (used.Any(u => J.Str(u) == coupon.Key))
				throw new RefuseException("coupon already used");
			used.Add(coupon.Key);
			JsonObject mail = PlayerStore.AddMessage(me, -1, J.Str(reward["text"], "Coupon " + coupon.Key), Names.Take(reward["takeType"]),
				J.Int(reward["takeId"]), J.Int(reward["takeNumber"]));
			reply["messageId"] = mail["id"].DeepClone();
		}

		// ---------------------------------------------------------------- slots

		/// <summary>Sets the listed unit slots: hasUnitId puts that owned unit there, none empties it.</summary>
		static void SlotChange(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			JsonArray changes = Need(body, "slots") as JsonArray ?? throw new RefuseException("slots is not a list");
			JsonObject unitSlot = J.Obj(me, "unitSlot");
			int slotNumber = J.Int(unitSlot["slotNumber"], 5);
			JsonArray units = J.Arr(me, "hasUnits");
			SortedDictionary<int, int> equipped = new SortedDictionary<int, int>();
			foreach (JsonObject slot in J.Arr(unitSlot, "slots").OfType<JsonObject>())
				if (slot["hasUnit"] is JsonObject h)
					equipped[J.Int(slot["orderNumber"])] = J.Int(h["id"]);

			foreach (JsonObject change in changes.OfType<JsonObject>())
			{
				int order = J.Int(change["orderNumber"], -1);
				if (order < 0 || order >= slotNumber)
					throw new RefuseException("slot " + order + " is locked");
				if (change["hasUnitId"] == null)
				{
					equipped.Remove(order);
					continue;
				}
				int unitId = J.Int(change["hasUnitId"]);
				JsonObject unit = J.ById(units, unitId);
				if (unit == null)
					throw new RefuseException("unknown unit " + unitId);
				if (PlayerStore.IsSummon(J.Int(unit["unitId"])))
					throw new RefuseException("a summon unit can't take a team slot");
				equipped[order] = unitId;
			}
			List<int> kinds = equipped.Values.Select(u => J.Int(J.ById(units, u)["unitId"])).ToList();
			if (equipped.Values.Distinct().Count() != equipped.Count || kinds.Distinct().Count() != kinds.Count)
				throw new RefuseException("the same unit is in two slots");

			JsonArray slots = new JsonArray();
			foreach (KeyValuePair<int, int> kv in equipped)
				slots.Add(new JsonObject { ["orderNumber"] = kv.Key, ["hasUnit"] = new JsonObject { ["id"] = kv.Value } });
			unitSlot["slots"] = slots;
		}

		/// <summary>Replaces the PVP deck: each entry an owned unit (0), item (1) or summon unit (2) by
		/// its owned id, with its appear time; a deck needs a unit.</summary>
		static void PvpSlotChange(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			JsonArray entries = Need(body, "pvpslots") as JsonArray ?? throw new RefuseException("pvpslots is not a list");
			JsonArray infos = new JsonArray();
			HashSet<string> seen = new HashSet<string>();
			foreach (JsonObject e in entries.OfType<JsonObject>())
			{
				int type = J.Int(e["slotType"], -1);
				int id = J.Int(e["slot"], -1);
				double appear = J.Num(e["appearTime"], 0);
				if (appear < 0)
					throw new RefuseException("appear time below 0");
				JsonObject slot;
				if (type == 1)
				{
					JsonArray items = J.Arr(me, "hasItems");
					JsonObject item = J.ById(items, id) ?? J.ById(items, id, "itemId");
					if (item == null || J.Int(item["count"]) < 1)
						throw new RefuseException("unknown item " + id);
					slot = new JsonObject { ["id"] = item["id"].DeepClone(), ["itemId"] = item["itemId"].DeepClone() };
				}
				else if (type == 0 || type == 2)
				{
					JsonObject unit = J.ById(J.Arr(me, "hasUnits"), id);
					if (unit == null || PlayerStore.IsSummon(J.Int(unit["unitId"])) != (type == 2))
						throw new RefuseException("unknown " + (type == 2 ? "summon " : "") + "unit " + id);
					slot = new JsonObject { ["id"] = id };
				}
				else
					throw new RefuseException("unknown slot type " + type);
				if (!seen.Add(type + ":" + J.Int(slot["id"])))
					throw new RefuseException("slot " + id + " is in the deck twice");
				infos.Add(new JsonObject { ["id"] = infos.Count + 1, ["appearTime"] = appear, ["slotType"] = type, ["slot"] = slot });
			}
			if (!infos.OfType<JsonObject>().Any(i => J.Int(i["slotType"]) == 0))
				throw new RefuseException("a PVP deck needs a unit");
			JsonObject pvpSlot = J.Obj(me, "pvpSlot");
			if (pvpSlot["id"] == null)
				pvpSlot["id"] = 1;
			pvpSlot["slotInfos"] = infos;
		}

		// ---------------------------------------------------------------- missions and mail

		static void MissionAccept(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int id = J.Int(Need(body, "missionId"));
			JsonObject mission = J.ById(J.Arr(me, "hasMissions"), id);
			if (mission == null)
				throw new RefuseException("unknown mission " + id);
			if (J.Bool(mission["acceptReward"]))
				throw new RefuseException("mission reward already taken");
			string type = J.Str(mission["type"], "playCount");
			// The game's MissionType spells reinforceCount "reinfoceCount".
			string record = type == "reinfoceCount" ? "reinforceCount" : type;
			int progress = J.Int((J.Obj(me, "userRecord")[record] as JsonObject)?[J.Int(mission["term"]) == 0 ? "total" : "daily"]);
			int target = J.Int(mission["target"]);
			if (progress < target)
				throw new RefuseException("mission not cleared: " + progress + " of " + target);
			string takeType = Names.Take(mission["takeType"] ?? "gold");
			int takeValue = J.Int(mission["takeValue"]);
			PlayerStore.GiveValue(me, takeType, takeValue);
			mission["acceptReward"] = true;
			mission["lastUpdated"] = J.Time(DateTime.UtcNow);
			reply["takeType"] = takeType;
			reply["takeValue"] = takeValue;
		}

		static JsonObject Mail(JsonObject me, JsonObject body)
		{
			int id = J.Int(Need(body, "messageId"));
			JsonObject mail = J.ById(J.Arr(me, "messages"), id);
			if (mail == null)
				throw new RefuseException("unknown mail " + id);
			if (J.ParseTime(mail["dateEnd"]) != DateTime.MinValue && J.ParseTime(mail["dateEnd"]) < DateTime.UtcNow)
				throw new RefuseException("mail " + id + " has expired");
			return mail;
		}

		/// <summary>Grants a mail and removes it; friend points stop at the cap (friendPointOver).</summary>
		static JsonObject Claim(JsonObject me, JsonObject mail)
		{
			JsonObject take = PlayerStore.Give(me, Names.Take(mail["takeType"]), J.Int(mail["takeId"]), J.Int(mail["takeNumber"]));
			Drop(me, mail);
			return take;
		}

		/// <summary>Removes a mail; its id is not used again.</summary>
		static void Drop(JsonObject me, JsonObject mail)
		{
			J.Arr(me, "messages").Remove(mail);
			me["_lastMessageId"] = Math.Max(J.Int(me["_lastMessageId"]), J.Int(mail["id"]));
		}

		/// <summary>True when the mail was given for an event (its eventId) that is over or gone.</summary>
		static bool EventOver(JsonObject me, JsonObject mail)
		{
			JsonObject e = J.ById(J.Arr(me, "events"), J.Int(mail["eventId"]));
			return mail["eventId"] != null && (e == null || J.ParseTime(e["endTime"]) <= DateTime.UtcNow);
		}

		static void MessageAccept(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			JsonObject mail = Mail(me, body);
			string takeType = Names.Take(mail["takeType"]);
			if (takeType == "chip" || takeType == "runeChip")
				throw new RefuseException("a " + takeType + " mail is taken through its own path");
			foreach (KeyValuePair<string, JsonNode> kv in Claim(me, mail))
				reply[kv.Key] = J.Clone(kv.Value);
		}

		static void MessageAcceptDraw(JsonObject me, JsonObject body, JsonObject reply, string takeType)
		{
			JsonObject mail = Mail(me, body);
			if (Names.Take(mail["takeType"]) != takeType)
				throw new RefuseException("mail " + J.Int(mail["id"]) + " is not a " + takeType + " mail");
			// A draw of an event that is over is not given: the mail goes.
			bool over = EventOver(me, mail);
			reply["invalidEvent"] = over;
			if (over)
			{
				Drop(me, mail);
				return;
			}
			JsonObject take = Claim(me, mail);
			string key = takeType == "chip" ? "takeUnits" : "takeRunes";
			reply[key] = J.Clone(take[key]);
		}

		static void MessageAcceptAll(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			JsonArray takes = new JsonArray();
			foreach (JsonObject mail in J.Arr(me, "messages").OfType<JsonObject>().ToList())
			{
				DateTime end = J.ParseTime(mail["dateEnd"]);
				if (EventOver(me, mail))
					Drop(me, mail);
				else if (end == DateTime.MinValue || end >= DateTime.UtcNow)
					takes.Add(Claim(me, mail));
			}
			reply["takes"] = takes;
		}

		/// <summary>Sends friendship points to one friend (friendId an int; refused in its cooldown) or
		/// to each friend of a list whose cooldown is over. The sender earns FriendPointGift a friend, up
		/// to MaxFriendPoint; a friend who is a player gets a friendPoint mail.</summary>
		static void MessageFriend(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			JsonNode arg = Need(body, "friendId");
			bool single = !(arg is JsonArray);
			List<int> ids = single ? new List<int> { J.Int(arg) } : ((JsonArray)arg).Select(n => J.Int(n)).Distinct().ToList();
			DateTime now = DateTime.UtcNow;
			List<JsonObject> sendTo = new List<JsonObject>();
			foreach (int id in ids)
			{
				JsonObject relation = J.ById(J.Arr(me, "friends"), id);
				if (relation == null)
				{
					if (single) throw new RefuseException("user " + id + " is not a friend");
					continue;
				}
				DateTime last = J.ParseTime(relation["lastFriendShip"]);
				if (now - last < PlayerStore.FriendPointCooldown)
				{
					if (single) throw new RefuseException("friendship points were sent to " + id + " less than "
						+ PlayerStore.FriendPointCooldown.TotalHours + " hours ago");
					continue;
				}
				sendTo.Add(relation);
			}
			bool over = false;
			JsonArray sent = new JsonArray();
			foreach (JsonObject relation in sendTo)
			{
				int id = J.Int(relation["id"]);
				relation["lastFriendShip"] = J.Time(now);
				over |= J.Bool(PlayerStore.Give(me, "friendPoint", 0, PlayerStore.FriendPointGift)["friendPointOver"]);
				JsonObject friend;
				if (s.players.TryGetValue(id, out friend))
					PlayerStore.AddMessage(friend, J.Int(me["id"]), J.Str(me["name"], "A friend") + " sent friendship points",
						"friendPoint", 0, PlayerStore.FriendPointGift);
				sent.Add(id);
			}
			reply["friendPointOver"] = over;
			reply["sent"] = sent;
		}

		// ---------------------------------------------------------------- other users

		/// <summary>Up to 3 other users nearest the player's pvpScore.</summary>
		static void PvpEnemy(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int score = J.Int(me["pvpScore"]);
			reply["enemies"] = new JsonArray(s.Everyone().Where(u => u != me && (u["pvpSlot"] as JsonObject)?["slotInfos"] is JsonArray a && a.Count > 0)
				.OrderBy(u => Math.Abs(J.Int(u["pvpScore"]) - score)).ThenBy(u => J.Int(u["id"])).Take(3)
				.Select(u => (JsonNode)s.EnemyView(me, u)).ToArray());
		}

		static bool IsFriend(JsonObject me, JsonObject u) { return J.ById(J.Arr(me, "friends"), J.Int(u["id"])) != null; }

		/// <summary>Up to 5 users who aren't friends, nearest the player's level first.</summary>
		static void FriendSuggest(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int level = J.Int(me["level"]);
			reply["users"] = new JsonArray(s.Everyone().Where(u => u != me && !IsFriend(me, u))
				.OrderBy(u => Math.Abs(J.Int(u["level"]) - level)).ThenBy(u => J.Int(u["id"])).Take(5)
				.Select(u => (JsonNode)s.ListView(me, u)).ToArray());
		}

		/// <summary>Users whose social id (or user id) is in `friends`.</summary>
		static void FriendSocial(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			HashSet<string> ids = new HashSet<string>((Need(body, "friends") as JsonArray ?? new JsonArray()).Select(n => J.Str(n)));
			reply["users"] = new JsonArray(s.Everyone().Where(u => u != me
					&& (ids.Contains(J.Str(u["socialId"], "\0")) || ids.Contains(J.Str(u["_userId"], "\0")) || ids.Contains(J.Str(u["id"]))))
				.Select(u => (JsonNode)s.ListView(me, u)).ToArray());
		}

		/// <summary>Users whose name holds `name` (any case).</summary>
		static void FriendFind(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			string name = (J.Str(Need(body, "name")) ?? "").Trim();
			if (name.Length == 0)
				throw new RefuseException("no name to find");
			reply["users"] = new JsonArray(s.Everyone().Where(u => u != me && J.Str(u["name"], "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				.OrderBy(u => J.Int(u["id"])).Select(u => (JsonNode)s.ListView(me, u)).ToArray());
		}

		// ---------------------------------------------------------------- units

		static JsonObject OwnedUnit(JsonObject me, JsonObject body, string key)
		{
			int id = J.Int(Need(body, key));
			return J.ById(J.Arr(me, "hasUnits"), id) ?? throw new RefuseException("unknown unit " + id);
		}

		static int Grade(JsonObject unit) { return J.Int(ServerTables.Row("units", J.Int(unit["unitId"]))?["grade"], 1); }

		/// <summary>Removes a unit that is spent; one in a unit slot or the PVP deck is refused.</summary>
		static void Spend(JsonObject me, JsonObject unit)
		{
			int id = J.Int(unit["id"]);
			JsonArray slots = (me["unitSlot"] as JsonObject)?["slots"] as JsonArray ?? new JsonArray();
			JsonArray deck = (me["pvpSlot"] as JsonObject)?["slotInfos"] as JsonArray ?? new JsonArray();
			if (slots.OfType<JsonObject>().Any(e => J.Int((e["hasUnit"] as JsonObject)?["id"], -1) == id)
				|| deck.OfType<JsonObject>().Any(e => J.Int(e["slotType"]) != 1 && J.Int((e["slot"] as JsonObject)?["id"], -1) == id))
				throw new RefuseException("unit " + id + " is in a slot");
			J.Arr(me, "hasUnits").Remove(unit);
		}

		/// <summary>Sells a unit for SellGold a grade and level.</summary>
		static void UnitSell(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			JsonObject unit = OwnedUnit(me, body, "hasUnitId");
			Spend(me, unit);
			PlayerStore.Give(me, "gold", 0, PlayerStore.SellGold * Grade(unit) * J.Int(unit["level"], 1));
		}

		/// <summary>Feeds the material unit to the unit: MaterialExp a grade and level of the material;
		/// each level takes LevelExp times the level, up to ten levels a grade (Unit.maxLevel).</summary>
		static void UnitLevelUp(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			JsonObject unit = OwnedUnit(me, body, "hasUnitId");
			JsonObject material = OwnedUnit(me, body, "materialUnitId");
			int level = J.Int(unit["level"], 1), max = Grade(unit) * 10;
			if (material == unit)
				throw new RefuseException("a unit can't feed itself");
			if (level >= max)
				throw new RefuseException("unit " + J.Int(unit["id"]) + " is at its top level");
			Spend(me, material);
			int exp = J.Int(unit["exp"]) + PlayerStore.MaterialExp * Grade(material) * J.Int(material["level"], 1);
			for (; level < max && exp >= level * PlayerStore.LevelExp; level++)
				exp -= level * PlayerStore.LevelExp;
			unit["level"] = level;
			unit["exp"] = level < max ? exp : 0;
			PlayerStore.AddRecord(me, "reinforceCount", 1);
		}

		/// <summary>Fuses two units into a player unit (units.json) of the next grade, answered as takeUnit.</summary>
		static void UnitCombine(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			JsonObject unit = OwnedUnit(me, body, "hasUnitId");
			JsonObject material = OwnedUnit(me, body, "materialUnitId");
			if (material == unit)
				throw new RefuseException("a unit can't fuse with itself");
			int grade = Grade(unit) + 1;
			// Player units are the ids up to 1000 (Unit.unitGroup).
			List<int> next = ServerTables.Get("units").OfType<JsonObject>().Where(r => J.Int(r["grade"]) == grade && J.Int(r["id"]) <= 1000)
				.Select(r => J.Int(r["id"])).ToList();
			if (next.Count == 0)
				throw new RefuseException("no unit of grade " + grade);
			Spend(me, unit);
			Spend(me, material);
			reply["takeUnit"] = PlayerStore.GiveOne(me, "unit", next[Random.Shared.Next(next.Count)]);
		}

		// ---------------------------------------------------------------- stages and PVP

		/// <summary>Starts a stage for a star: a world stage opens once the one before it is cleared
		/// (Stage.isLock). The friend helper (helperId) and summon unit (summonId) taken are stamped.</summary>
		static void GameStart(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int id = J.Int(Need(body, "stageId"));
			JsonObject row = ServerTables.Row("stages", id) ?? throw new RefuseException("unknown stage " + id);
			string type = J.Str(row["stageType"], "World");
			if (type == "PVP")
				throw new RefuseException("a PVP stage starts through /pvp/start");
			if (type == "World" && id > J.Int(J.Obj(me, "stage")["clearStageId"]) + 1)
				throw new RefuseException("stage " + id + " is locked");
			PlayerStore.Pay(me, "star", 1);
			me["_stageId"] = id;
			// The friend helper and the summon unit taken: when each was last called.
			JsonObject friend = J.ById(J.Arr(me, "friends"), J.Int(body["helperId"], -1));
			if (friend != null)
				friend["lastHelperCall"] = J.Time(DateTime.UtcNow);
			JsonObject summon = J.ById(J.Arr(me, "hasUnits"), J.Int(body["summonId"], -1));
			if (summon != null && PlayerStore.IsSummon(J.Int(summon["unitId"])))
				summon["lastUsed"] = J.Time(DateTime.UtcNow);
		}

		/// <summary>Ends the started stage: the items used (one held each, else bought for its gold price)
		/// and the records; a win gives rewardMoney, the rewardUnit ids, the reward slot drawn (drew) and
		/// an npc that lived (once a stage), answered as takeUnit / takeHero / takeRune, scores the stage
		/// and clears the next world stage.</summary>
		static void GameEnd(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int id = J.Int(Need(body, "stageId"));
			JsonObject row = ServerTables.Row("stages", id);
			if (row == null || J.Int(me["_stageId"], -1) != id)
				throw new RefuseException("no game of stage " + id + " was started");
			me.Remove("_stageId");
			foreach (int itemId in (body["useItems"] as JsonArray ?? new JsonArray()).Select(n => J.Int(n)))
			{
				JsonObject item = J.ById(J.Arr(me, "hasItems"), itemId, "itemId");
				if (item != null && J.Int(item["count"]) > 0)
					item["count"] = J.Int(item["count"]) - 1;
				else
				{
					PlayerStore.Pay(me, "gold", J.Int((ServerTables.Row("items", itemId) ?? throw new RefuseException("unknown item " + itemId))["price"]));
					PlayerStore.AddRecord(me, "buyItemCount", 1);
				}
			}
			bool win = J.Bool(body["isWin"]);
			PlayerStore.AddRecord(me, "playCount", 1);
			PlayerStore.AddRecord(me, win ? "winCount" : "loseCount", 1);
			PlayerStore.AddRecord(me, "captureCount", Math.Max(0, J.Int(body["captureCount"])));
			if (!win)
				return;
			List<int> rewards = (row["rewardUnit"] as JsonArray ?? new JsonArray()).Select(n => J.Int(n)).ToList();
			// The round's reward slots as the game lists them (UIMessageID.SendResult): each reward
			// (a hero only while not had), rewardMoney gold, three times that and 3 stones; one is drawn.
			int money = J.Int(row["rewardMoney"]);
			List<Tuple<string, int>> slots = rewards.Where(r => r < 5001 || r >= 8001 || J.ById(J.Arr(me, "hasHeros"), r, "heroId") == null)
				.Select(r => Tuple.Create(r < 5001 ? "unit" : r < 8001 ? "hero" : "rune", r))
				.Concat(new[] { Tuple.Create("gold", money), Tuple.Create("gold", money * 3), Tuple.Create("stone", 3) }).ToList();
			Tuple<string, int> drew = slots[Random.Shared.Next(slots.Count)];
			reply["drew"] = new JsonObject { ["success"] = true, ["type"] = drew.Item1, ["id"] = drew.Item2 };
			PlayerStore.Give(me, "gold", 0, money);
			JsonObject stage = J.Obj(me, "stage");
			// The score (the map's stars): 1 for the win, 1 more if no item was used, 1 more if the npc
			// lived or the stage has none; the best stays.
			int score = 1 + (J.Arr(body, "useItems").Count == 0 ? 1 : 0) + (J.Bool(body["isNpcLive"]) || J.Int(row["appearNpcUnit"]) <= 0 ? 1 : 0);
			JsonObject scored = J.ById(J.Arr(stage, "scores"), id);
			if (scored == null)
				J.Arr(stage, "scores").Add(new JsonObject { ["id"] = id, ["score"] = score });
			else
				scored["score"] = Math.Max(score, J.Int(scored["score"]));
			int npc = J.Int(row["appearNpcUnit"]);
			if (J.Bool(body["isNpcLive"]) && npc > 0 && !J.Arr(stage, "gmSuccessStageIds").Any(n => J.Int(n) == id))
			{
				rewards.Add(npc);
				J.Arr(stage, "gmSuccessStageIds").Add(id);
			}
			if (drew.Item1 == "gold" || drew.Item1 == "stone")
				PlayerStore.Give(me, drew.Item1, 0, drew.Item2);
			else
				rewards.Add(drew.Item2);
			foreach (int reward in rewards)
			{
				// The game's ranges: units below 5001, heroes below 8001, then runes.
				string kind = reward < 5001 ? "unit" : reward < 8001 ? "hero" : "rune";
				JsonObject got = PlayerStore.GiveOne(me, kind, reward);
				if (got != null)
					J.Arr(reply, kind == "unit" ? "takeUnit" : kind == "hero" ? "takeHero" : "takeRune").Add(got);
			}
			if (J.Str(row["stageType"], "World") == "World" && id == J.Int(stage["clearStageId"]) + 1)
			{
				stage["clearStageId"] = id;
				stage["currentStageId"] = id + 1;
			}
			// An EFC round won opens the one after it (the rounds in table order, as UserStage counts them).
			if (J.Str(row["stageType"]) == "EFC")
			{
				int round = ServerTables.Get("stages").OfType<JsonObject>().Where(r => J.Str(r["stageType"]) == "EFC").ToList().FindIndex(r => J.Int(r["id"]) == id);
				stage["efcRound"] = Math.Max(J.Int(stage["efcRound"]), round + 1);
			}
		}

		/// <summary>Starts a match against another user for a PVP ticket.</summary>
		static void PvpStart(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			int id = J.Int(Need(body, "enemyId"));
			if (id == J.Int(me["id"]) || s.FindUser(id) == null)
				throw new RefuseException("unknown enemy " + id);
			PlayerStore.Pay(me, "pvpTicket", 1);
			me["_enemyId"] = id;
		}

		/// <summary>Ends the started match: while the season ("pvp") runs, a win or a loss moves pvpScore;
		/// a win gives PVP shop points.</summary>
		static void PvpEnd(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			string result = J.Str(Need(body, "result"));
			int id = J.Int(Need(body, "enemyId"));
			int score = result == "Win" ? PlayerStore.PvpWinScore : result == "Lose" ? -PlayerStore.PvpLoseScore
				: result == "Draw" ? 0 : throw new RefuseException("unknown result " + result);
			if (J.Int(me["_enemyId"], -1) != id)
				throw new RefuseException("no match against " + id + " was started");
			me.Remove("_enemyId");
			JsonObject season = me["pvp"] as JsonObject;
			DateTime now = DateTime.UtcNow;
			if (season != null && J.ParseTime(season["startTime"]) <= now && now < J.ParseTime(season["endTime"]))
				me["pvpScore"] = Math.Max(0, J.Int(me["pvpScore"]) + score);
			PlayerStore.AddRecord(me, "captureCount", Math.Max(0, J.Int(body["captureCount"])));
			if (result == "Win")
				PlayerStore.Give(me, "pvpShopPoint", 0, PlayerStore.PvpWinShopPoint);
		}

		// ---------------------------------------------------------------- player

		/// <summary>Keeps the birthday, a real date as yyyymmdd.</summary>
		static void UserBirthday(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			string birthday = J.Int(Need(body, "birthday")).ToString();
			DateTime date;
			if (!DateTime.TryParseExact(birthday, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				throw new RefuseException("birthday " + birthday + " is not a date");
			me["birthday"] = birthday;
		}

		/// <summary>Draws from the slot machine (of the table) that body[chipKey] names, for its price. An event
		/// draw (isEvent) while no SlotMachineRateUP or specialSlotMachine event for the chip runs answers
		/// invalidEvent, unpaid.</summary>
		static void SlotDraw(JsonObject me, JsonObject body, JsonObject reply, string chipKey, string table, string takeType, string takeKey)
		{
			int chip = J.Int(Need(body, chipKey));
			JsonObject row = ServerTables.Row(table, chip) ?? throw new RefuseException("unknown " + takeType + " " + chip);
			DateTime now = DateTime.UtcNow;
			bool onEvent = J.Arr(me, "events").OfType<JsonObject>().Any(e => (J.Str(e["type"]) == "SlotMachineRateUP" || J.Str(e["type"]) == "specialSlotMachine")
				&& J.Int(e["value"]) == chip && J.ParseTime(e["startTime"]) <= now && now < J.ParseTime(e["endTime"]));
			reply["invalidEvent"] = J.Bool(body["isEvent"]) && !onEvent;
			if (J.Bool(reply["invalidEvent"]))
				return;
			// A sale of the chip that has not ended (slotMachineSales, endTime in ms) sets the price.
			JsonObject sale = J.Arr(me, "slotMachineSales").OfType<JsonObject>().FirstOrDefault(x => J.Int(x["slotMachineId"]) == chip
				&& J.Num(x["endTime"]) > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			PlayerStore.Pay(me, Names.Wealth(row["priceType"]), sale != null ? J.Int(sale["price"]) : J.Int(row["priceValue"]));
			reply[takeKey] = PlayerStore.Give(me, takeType, chip, 1)[takeKey].DeepClone();
		}

		/// <summary>Raises a tactic a level for the gold gameStatus "tacticsPrice" lists for its level.</summary>
		static void TacticLevelUp(PlayerStore s, JsonObject me, JsonObject body, JsonObject reply)
		{
			string type = J.Str(Need(body, "tacticsType"));
			JsonArray prices = (ServerTables.Get("gameStatus").FirstOrDefault() as JsonObject)?["tacticsPrice"] as JsonArray ?? new JsonArray();
			JsonObject tactics = J.Obj(me, "tactics");
			int level = J.Int(tactics[type]);
			if (level >= prices.Count)
				throw new RefuseException("tactic " + type + " is at its top level");
			PlayerStore.Pay(me, "gold", J.Int(prices[level]));
			tactics[type] = level + 1;
		}
	}
}
