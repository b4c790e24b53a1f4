/*
 * Keeps one player's loadout (six unit slots, three item slots, a summon and a helper), fills it
 * from server JSON through Init and Update, and sends slot changes and slot purchases to the
 * server. The JSON-only Init and Update build a new Unit object for each slotted unit. The
 * overloads taking hasUnits instead place the caller's existing Unit instances, so the slot array
 * and that dictionary share objects. Item equips are written through to PlayerPrefsManager as they
 * happen, and while Synopsys.showSynopsys is set the item, summon and helper getters return fixed
 * placeholder values instead of the stored ones. BuySlot picks the slot product and sends it
 * either through store billing and DeliveryProduct or through a local currency check and
 * BuyProduct, refreshing the lobby when the server reports success.
 */
using UnityEngine;
using System;
using System.Xml.Linq;
using System.Collections.Generic;

public class EquipSlot : Entity {
	private Unit m_summonSlot;
	private Entity m_helperSlot;

	public int slotNumber { get; protected set; }
	/// <summary>
	/// The array always has six entries, regardless of slotNumber, and an empty slot is null. The
	/// unitSlots getter returns this same array, so a caller that writes into it changes this
	/// loadout directly.
	/// </summary>
	private Unit[] m_unitSlots = new Unit[6];
	public Unit[] unitSlots
	{
		get { return m_unitSlots; }
	}

	/// <summary>
	/// Three item slots indexed 0..2; a null entry is an empty slot.
	/// </summary>
	private Item[] m_itemSlots = new Item[3];
	/// <summary>
	/// itemSlots returns these placeholder items while Synopsys.showSynopsys is set, but EquipItem
	/// and the item lookups below still read and write m_itemSlots.
	/// </summary>
	private Item[] m_dummyItemSlots = new Item[]
	{
		new Item(-1, 1, 1),
		new Item(-1, 2, 1),
		new Item(-1, 6, 1),
	};
	public Item[] itemSlots
	{
		get { return Synopsys.showSynopsys ? m_dummyItemSlots : m_itemSlots; }
	}

	/// <summary>
	/// With no data, every slot stays empty and id and slotNumber keep their defaults.
	/// </summary>
	public EquipSlot(JSONObject data = null) : base(null)
	{
		if (data != null)
		{
			Init(data);
		}
	}

	public EquipSlot(JSONObject data, Dictionary<int, Unit> hasUnits) : base(null)
	{
		if (data != null)
		{
			Init(data, hasUnits);
		}
	}

	/// <summary>
	/// Counts null entries across all six unit slots, not just the first slotNumber of them; e.g.
	/// two equipped units give 4.
	/// </summary>
	public int GetEmptyUnitSlotCnt()
	{
		int slotCnt = 0;

		for (int i = 0; i < m_unitSlots.Length; i++)
		{
			if (m_unitSlots[i] == null)
			{
				slotCnt++;
			}
		}

		return slotCnt;
	}

	/// <summary>
	/// True only when all six unit slots are null.
	/// </summary>
	public bool isUnitSlotEmpty()
	{
		return (GetEmptyUnitSlotCnt() == m_unitSlots.Length);
	}

	/// <summary>
	/// Matches by reference, so a different Unit object with the same unitID is not found;
	/// CheckSameUnitEquip matches by unitID instead.
	/// </summary>
	public bool CheckUnitEquip(Unit unit)
	{
		for (int i = 0; i < m_unitSlots.Length; i++)
		{
			if (m_unitSlots[i] == unit)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the unit in the lowest-indexed occupied slot, or null when all six are empty.
	/// </summary>
	public Unit GetProfilUnit()
	{
		for (int i = 0; i < m_unitSlots.Length; i++)
		{
			if (m_unitSlots[i] != null)
				return m_unitSlots[i];
		}
		return null;
	}

	/// <summary>
	/// Matches on unitID rather than reference, so another Unit object with the same unitID counts
	/// as equipped; a null unit always gives false.
	/// </summary>
	public bool CheckSameUnitEquip(Unit unit)
	{
		if (unit == null)
			return false;
		for (int i = 0; i < m_unitSlots.Length; i++)
		{
			if (m_unitSlots[i] && m_unitSlots[i].unitID == unit.unitID)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Reference match; returns the first matching index, or -1.
	/// </summary>
	public int GetUnitEquipSlotIndex(Unit unit)
	{
		for (int i = 0; i < m_unitSlots.Length; i++)
		{
			if (m_unitSlots[i] == unit)
				return i;
		}
		return -1;
	}
	/// <summary>
	/// Matches on id, not unitID, and skips empty slots; returns -1 when no slot holds it.
	/// </summary>
	public int GetUnitEquipSlotIndex(int id)
	{
		for (int i = 0; i < m_unitSlots.Length; i++)
		{
			if (m_unitSlots[i] && m_unitSlots[i].id == id)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// An out-of-range index gives null instead of throwing, which is the same result as an empty
	/// slot.
	/// </summary>
	public Unit GetEquipUnit(int slotIndex)
	{
		if (m_unitSlots.Length <= slotIndex || slotIndex < 0)
			return null;
		else
			return m_unitSlots[slotIndex];
	}

	/// <summary>
	/// -1 covers both an out-of-range index and an empty slot, so callers cannot tell the two
	/// apart.
	/// </summary>
	public int GetEquipUnitId(int slotIndex)
	{
		if (m_unitSlots.Length <= slotIndex || slotIndex < 0)
			return -1;
		else if (m_unitSlots[slotIndex] == null)
			return -1;
		else
			return m_unitSlots[slotIndex].unitID;
	}

	#region item

	/// <summary>
	/// Sets the in-memory slot and persists the item id under the slot index, or -1 when clearing.
	/// An index outside 0..2 is ignored and nothing is persisted.
	/// </summary>
	public void EquipItem(int slotNum, Item item)
	{
		if (slotNum < 0 || slotNum >= m_itemSlots.Length)
			return;

		m_itemSlots[slotNum] = item;

		if (item != null) {
			PlayerPrefsManager.SetEquipItemId (slotNum, item.itemId);
		} else {
			PlayerPrefsManager.SetEquipItemId (slotNum, -1);
		}
	}

	/// <summary>
	/// Returns the first null item slot, or -1 when all three are filled.
	/// </summary>
	public int GetEmptyItemSlotIndex()
	{
		for (int i = 0; i < m_itemSlots.Length; i++)
		{
			if (m_itemSlots[i] == null)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Matches either the same Item object or any equipped Item with the same itemId.
	/// </summary>
	public bool CheckItemEquip(Item item)
	{
		for (int i = 0; i < m_itemSlots.Length; i++)
		{
			if (m_itemSlots[i] == item)
				return true;
			else if (m_itemSlots[i] != null && m_itemSlots[i].itemId == item.itemId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Matches by itemId only, skipping empty slots.
	/// </summary>
	public int GetItemEquipSlotIndex(Item item)
	{
		for (int i = 0; i < m_itemSlots.Length; i++)
		{
			if (m_itemSlots[i] != null && m_itemSlots[i].itemId == item.itemId)
			{
				return i;
			}
		}
		return -1;
	}

	public bool CheckItemEquip(int itemId)
	{
		for (int i = 0; i < m_itemSlots.Length; i++)
		{
			if (m_itemSlots[i] && m_itemSlots[i].itemId == itemId)
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region summon

	/// <summary>
	/// While Synopsys.showSynopsys is set, each read constructs a new placeholder Unit, so two
	/// reads never return the same object.
	/// </summary>
	public Unit summonSlot
	{
		get { return Synopsys.showSynopsys ? new Unit(-1, 4001, 50, 0, 0) : m_summonSlot; }
	}

	public void EquipSummon(Unit unit)
	{
		m_summonSlot = unit;
	}

	#endregion

	#region helper

	/// <summary>
	/// Reads as null while Synopsys.showSynopsys is set, even when a helper is equipped.
	/// </summary>
	public Entity helperSlot
	{
		get { return Synopsys.showSynopsys ? null : m_helperSlot; }
	}

	public void EquipHelper(Entity entity)
	{
		m_helperSlot = entity;
	}

	#endregion

	
	/// <summary>
	/// Rebuilds the unit slots from scratch. All six are cleared whether or not "slots" is present.
	/// Then each entry with a "hasUnit" object gets a new Unit at its "orderNumber", which must lie
	/// in 0..5. For example, a list whose only entry has orderNumber 2 and a hasUnit yields a unit
	/// at index 2 only.
	/// </summary>
	public override void Init(JSONObject data)
	{

		this.id = data.GetInt("id", -1);
		this.slotNumber = data.GetInt("slotNumber", 5);			//기본은 5칸
		if (data.Get("slots") != null)
		{
			for (int i = 0; i < unitSlots.Length; i++)
			{
				unitSlots[i] = null;
			}
			List<JSONObject> uSlots = data.GetJSONList("slots");
			
			for (int i = 0; i < uSlots.Count; i++)
			{
				if (i < uSlots.Count)
				{
					JSONObject hasUnit = uSlots[i].GetJSONObject("hasUnit");
					if (hasUnit != null)
					{
						unitSlots[uSlots[i].GetInt("orderNumber")] = new Unit(hasUnit);
					}
				}
			}
		}
		else 
		{
			for (int i = 0; i < unitSlots.Length; i++)
			{
				this.unitSlots[i] = null;
			}
		}
	}

	/// <summary>
	/// Partial update: only keys present in data are applied. A present "slots" list replaces the
	/// whole unit layout with newly built Unit objects, while an absent one keeps the current
	/// slots.
	/// </summary>
	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null)
		{
			this.id = data.GetInt("id");
		}

		if (data.Get("slotNumber") != null)
		{
			this.slotNumber = data.GetInt("slotNumber", 5);			
		}

		if (data.Get("slots") != null)
		{
			for (int i = 0; i < unitSlots.Length; i++)
			{
				unitSlots[i] = null;
			}


			List<JSONObject> uSlots = data.GetJSONList("slots");
			for (int i = 0; i < uSlots.Count; i++)
			{
				if (i < uSlots.Count)
				{					
					JSONObject hasUnit = uSlots[i].GetJSONObject("hasUnit");
					if (hasUnit != null)
					{
						unitSlots[uSlots[i].GetInt("orderNumber")] = new Unit(hasUnit);
					}
				}
			}
		}
	}

	/// <summary>
	/// Unlike Init(JSONObject), this reuses the Unit in hasUnits keyed by the hasUnit id, and
	/// leaves a slot empty when that id is not in the dictionary. Only the first six list entries
	/// are read, and when "slots" is absent the existing slots are left untouched.
	/// </summary>
	public void Init(JSONObject data,  Dictionary<int, Unit> hasUnits)
	{
		this.id = data.GetInt("id", -1);
		this.slotNumber = data.GetInt("slotNumber", 5);			//기본은 5칸
		if (data.Get("slots") != null)
		{
			for (int i = 0; i < unitSlots.Length; i++)
			{
				this.unitSlots[i] = null;
			}
			List<JSONObject> uSlots = data.GetJSONList("slots");

			for (int i = 0; i < unitSlots.Length; i++)
			{
				if (i < uSlots.Count)
				{

					JSONObject hasUnit = uSlots[i].GetJSONObject("hasUnit");
					if (hasUnit != null && hasUnits.ContainsKey(hasUnit.GetInt("id")))
					{
						this.unitSlots[uSlots[i].GetInt("orderNumber")] = hasUnits[hasUnit.GetInt("id")];
					}
				}
			}
		}
	}

	/// <summary>
	/// Before placing a known unit, it applies the hasUnit JSON to the shared instance in hasUnits,
	/// so every holder of that Unit sees the refreshed data. Units missing from the dictionary
	/// leave their slot empty.
	/// </summary>
	public void Update(JSONObject data, Dictionary<int, Unit> hasUnits)
	{
		if (data.Get("id") != null)
		{
			this.id = data.GetInt("id");
		}

		if (data.Get("slotNumber") != null)
		{
			this.slotNumber = data.GetInt("slotNumber", 5);			
		}

		if (data.Get("slots") != null)
		{
			for (int i = 0; i < unitSlots.Length; i++)
			{
				this.unitSlots[i] = null;
			}
			List<JSONObject> uSlots = data.GetJSONList("slots");

			for (int i = 0; i < unitSlots.Length; i++)
			{
				if (i < uSlots.Count)
				{					
					JSONObject hasUnit = uSlots[i].GetJSONObject("hasUnit");
					if (hasUnit != null && hasUnits.ContainsKey(hasUnit.GetInt("id")))
					{
						hasUnits[hasUnit.GetInt("id")].Update(hasUnit);
						this.unitSlots[uSlots[i].GetInt("orderNumber")] = hasUnits[hasUnit.GetInt("id")];
					}
				}
			}
		}
	}

	/// <summary>
	/// slotIds and units are paired by index, so units must have at least as many entries as
	/// slotIds, and a null unit sends only its orderNumber with no hasUnitId. The request also asks
	/// for the user's id and unitSlot fields back, and callBack receives every response whatever
	/// its HTTP status.
	/// </summary>
	public static void EquipUnit(List<int> slotIds, List<Unit> units, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> slotChangeList = new List<Dictionary<string, object>>();
		for (int i = 0; i < slotIds.Count; i++)
		{
			Dictionary<string, object> slotChange = new Dictionary<string, object>();
			slotChange.Add("orderNumber", slotIds[i]);
			if (units[i] != null)
			{
				slotChange.Add("hasUnitId", units[i].id);
			}
			slotChangeList.Add(slotChange);
		}

		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "unitSlot" }));

		JSON.post(Config.URL_SLOT_CHANGE,
			new Dictionary<string, object>
			{
				{ "slots", slotChangeList },
				{ "entities", entities },
			},
			delegate (HttpManager.HttpStatus httpStatus, JSONObject data)
			{
				if (callBack != null)
				{
					callBack(httpStatus, data);
				}
			},
			Aes.Type.Default,
			true
			);
	}

	/// <summary>
	/// Takes the first product of type Slot in ProductTable, then branches on how it is priced.
	/// </summary>
	public static void BuySlot()
	{
		ProductData productData = null;

		for (int i = 0; i < ProductTable.itemDataList.Count; i++)
		{
			productData = ProductTable.itemDataList[i];
			if (productData.productType == ProductData.ProductType.Slot)
				break;
		}

		// Store purchase: billing runs first, and only a successful purchase goes to BuyProduct
		// with its purchaseInfo, which routes it on to DeliveryProduct.
		if (productData.priceType == Wealth.WealthType.market)
		{
			BillingManager.BuyItem(productData.SKU,
				delegate (bool buySuccess, XElement purchaseInfo)
				{
					if (buySuccess)
					{
						BuyProduct(productData.id, false, purchaseInfo,
							delegate (HttpManager.HttpStatus httpStatus, JSONObject result)
							{
								if (httpStatus == HttpManager.HttpStatus.Ok)
								{
									bool success = result.GetBoolean("success");
									int status = result.GetInt("status");

									if (success)
									{
										SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
										LobbyUIManager.Instance.Refresh();
									}
									else
									{
										string errorMsg = string.Empty;

										{
											// The server error can arrive as an object or as a
											// list. For a list only the first message is shown,
											// and an empty list leaves the message empty.
											if (result.GetJSONObject("error") != null)
												errorMsg = result.GetJSONObject("error").GetString("message");
											else if (result.GetJSONList("error") != null)
											{
												List<JSONObject> jsonErrorList = result.GetJSONList("error");
												if (jsonErrorList.Count > 0)
													errorMsg = jsonErrorList[0].GetString("message");
											}
										}

										InfoPopup.ShowWarningPopup(errorMsg, true, NGUIText.Alignment.Left, UIWidget.Pivot.TopLeft);
									}
								}
							});
					}
				});
		}
		else 
		{
			//총 재화를 구한다.
			int hasPrice = User.myInfo.wealth.stone;
			// Selects the wallet balance matching the price type; types not listed keep the stone
			// balance set above.
			switch (productData.priceType)
			{
			case Wealth.WealthType.gold:
				hasPrice = User.myInfo.wealth.gold;
				break;

			case Wealth.WealthType.stone:
				hasPrice = User.myInfo.wealth.stone;
				break;

			case Wealth.WealthType.friendPoint:
				hasPrice = User.myInfo.wealth.friendPoint;
				break;
			}

			//재화가 부족한지 체크
			if (hasPrice < productData.price)
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
				// The text key is built from the price type name; e.g. gold gives
				// "Shortagegold_GotoShop".
				EarthKeeperPopupUI.ShowYesNoPopup(LangPack.Get("Shortage" + productData.priceType.ToString() + "_GotoShop"), 
					delegate()
					{
						// Casts the wealth type to a product type by numeric value, so the two
						// enums must use matching numbers for the shop to open on the right
						// currency.
						EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, (ProductData.ProductType)productData.priceType);
					}, null, LobbyUIManager.Instance.uiCamera.transform.transform);
			}
			else
			{
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
				// The balance is checked only locally; the server response decides whether the
				// purchase went through.
				BuyProduct(productData.id,
					delegate (HttpManager.HttpStatus httpStatus, JSONObject result)
					{
						if (httpStatus == HttpManager.HttpStatus.Ok)
						{
							bool success = result.GetBoolean("success");
							int status = result.GetInt("status");

							if (success)
							{
								SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
								LobbyUIManager.Instance.Refresh();
							}
							else
							{
								string errorMsg = string.Empty;

								if (result.GetJSONObject("error") != null)
									errorMsg = result.GetJSONObject("error").GetString("message");
								else if (result.GetJSONList("error") != null)
								{
									List<JSONObject> jsonErrorList = result.GetJSONList("error");
									if (jsonErrorList.Count > 0)
										errorMsg = jsonErrorList[0].GetString("message");
								}

								InfoPopup.ShowWarningPopup(errorMsg, true, NGUIText.Alignment.Left, UIWidget.Pivot.TopLeft);
							}
						}
					});
			}
		}
	}

	// Product Buy Call
	public static void BuyProduct(int productId, bool fromeCrm, XElement purchaseInfo, JSON.CallbackJSON callBack)
	{
		// A null purchaseInfo means an in-game currency purchase, and a store receipt goes to
		// DeliveryProduct.
		if (purchaseInfo == null)
			BuyProduct(productId, callBack);
		else
			DeliveryProduct(productId, fromeCrm, purchaseInfo, callBack);
	}

	/// <summary>
	/// On an Ok response it sends a productGold log built from the product's table data, then
	/// passes the response to callBack. On any other status it shows a retry popup that reissues
	/// the same request. Cancelling does nothing, and callBack is not called for that attempt.
	/// </summary>
	public static void BuyProduct(int productId, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "unitSlot" }));

		JSON.post(Config.URL_PRODUCT_BUY, 
			new Dictionary<string, object> 
			{
				{ "productId", productId},
				{ "entities", entities },
			},
			delegate(HttpManager.HttpStatus httpStatus, JSONObject data)
			{
				if (httpStatus == HttpManager.HttpStatus.Ok)
				{
					bool success = data.GetBoolean("success");
					int status = data.GetInt("status");
					// Looked up by productId when the response arrives, so the product must exist
					// in ProductTable.
					ProductData product = ProductTable.GetProductData(productId);

					SendLog.LogType sendType = SendLog.LogType.productGold;
					Dictionary<string, string> log = new Dictionary<string, string>();
					log.Add("productID", product.id.ToString());
					log.Add("productType", product.productType.ToString());
					log.Add("productTake", product.takePrice.ToString());
					log.Add("priceType", product.priceType.ToString());
					log.Add("price", product.price.ToString());
					SendLog.Send(sendType, log);

					if (callBack != null)
					{
						callBack(httpStatus, data);
					}
				}
				else
				{
                    ConnectErrorPopup.ShowRetryPopup(() => BuyProduct(productId, callBack), () => { });
				}
			}
			, Aes.Type.Default, true
		);
	}

	public static void DeliveryProduct(int productId, bool fromCRM, XElement purchaseInfo, JSON.CallbackJSON callBack)
	{
		// Both the token and receipt attributes must be present on purchaseInfo.
		string token = purchaseInfo.Attribute("token").Value;
		string receipt = purchaseInfo.Attribute("receipt").Value;
		string store = string.Empty;
		// The store name follows the running platform; any other platform sends an empty store.
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			store = "google";
			break;

		case RuntimePlatform.IPhonePlayer:
			store = "apple";
			break;
		}

		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "unitSlot" }));
		ProductData productData = ProductTable.GetProductData(productId);

		JSON.post(Config.URL_PRODUCT_DELIVERY,
			new Dictionary<string, object>
			{
				{ "productId", productId },
				{ "receipt", receipt },
				{ "fromCRM", fromCRM},
				{ "token", token },
				{ "store", store },
				{ "entities", entities },
			},
			delegate (HttpManager.HttpStatus httpStatus, JSONObject data)
			{
				if (httpStatus == HttpManager.HttpStatus.Ok)
				{
					bool success = data.GetBoolean("success");
					int status = data.GetInt("status");

					// For store purchases, the purchase record is removed from BillingManager only
					// after an Ok response. Revenue is then logged with the store's price and
					// currency code rather than the table price.
					if (productData.priceType == Wealth.WealthType.market)
					{
						BillingManager.RemovePurchaseInfo(purchaseInfo);
						BillingManager.ProductDetailInfo productDetailInfo = BillingManager.GetProductDetailInfo(productData.SKU);

						SendLog.LogType sendType = SendLog.LogType.productRealMoney;
						Dictionary<string, string> log = new Dictionary<string, string>();
						log.Add("productID", productData.id.ToString());
						log.Add("productType", productData.productType.ToString());
						log.Add("productTake", productData.takePrice.ToString());
						log.Add("currencyCode", productDetailInfo.priceCurrencyCode);
						log.Add("price", productDetailInfo.price);
						log.Add("af_content_id", productData.id.ToString());
						log.Add("af_currency", productDetailInfo.priceCurrencyCode);
						log.Add("af_price", productDetailInfo.price);
						log.Add("af_quantity", "1");
						log.Add("af_revenue", productDetailInfo.price);
						SendLog.Send(sendType, log);
					}
					else
					{
						SendLog.LogType sendType = SendLog.LogType.productGold;
						Dictionary<string, string> log = new Dictionary<string, string>();
						log.Add("productID", productData.id.ToString());
						log.Add("productType", productData.productType.ToString());
						log.Add("productTake", productData.takePrice.ToString());
						log.Add("priceType", productData.priceType.ToString());
						log.Add("price", productData.price.ToString());
						SendLog.Send(sendType, log);
					}
					
					if (callBack != null)
					{
						callBack(httpStatus, data);
					}
				}
				else 
				{
                    // A retry reuses the same purchaseInfo and callBack.
                    ConnectErrorPopup.ShowRetryPopup(() => DeliveryProduct(productId, fromCRM, purchaseInfo, callBack), () => { });
				}
			}
			, Aes.Type.Default, true
		);
	}
}
