/*
 * Pairs a slot type with an Entity and an appear time, and can be built from JSON or from an
 * existing entity. When a user is given, the JSON slot is resolved to that user's own unit, summon
 * or item instance. Without a user, a new Unit or Item is built from the JSON. The cost property
 * reads the cost from whichever entity the slot holds.
 */
using UnityEngine;

public class PVPSlotInfo : Entity
{
    public enum PVPSlotType
    {
        Unit, Item, Summon, None
    }

    public PVPSlotType slotType { get; set; }
    public Entity slot { get; set; }

    public float appearTime { get; set; }

    /// <summary>
    /// Cost of the held Unit or Item, read from its data. It is 0 when the slot is empty or holds
    /// neither type.
    /// </summary>
    public int cost
    {
        get
        {
            if (slot == null)
                return 0;
            if (slot is Unit)
                return ((Unit)slot).unitData.cost;
            else if (slot is Item)
                return ((Item)slot).itemData.cost;

            return 0;
        }
    }

    /// <summary>
    /// Both arguments are optional; with no data the slot keeps its default values.
    /// </summary>
    public PVPSlotInfo(JSONObject data = null, User.UserInfo user = null) : base(null)
    {
        Init(data, user);
    }

    /// <summary>
    /// The entity must be an Item or a Unit, because anything else fails the cast to Unit. Units in
    /// the Summon group get the Summon type.
    /// </summary>
    public PVPSlotInfo(int id, float appearTime, Entity entity) : base(null)
    {
        this.id = id;
        this.appearTime = appearTime;

        if (entity is Item)
            this.slotType = PVPSlotType.Item;
        else if (((Unit)entity).unitGroup == Unit.UnitGroup.Summon)
            this.slotType = PVPSlotType.Summon;
        else
            this.slotType = PVPSlotType.Unit;
        this.slot = entity;
    }

    /// <summary>
    /// Uses the same type choice as the id constructor but does not set id.
    /// </summary>
    public PVPSlotInfo(Entity obj, float time) : base(null)
    {
        if (obj is Item)
        {
            this.slotType = PVPSlotType.Item;
        }
        else if (((Unit)obj).unitGroup == Unit.UnitGroup.Summon)
        {
            this.slotType = PVPSlotType.Summon;
        }
        else
        {
            this.slotType = PVPSlotType.Unit;
        }
        this.slot = obj;
        this.appearTime = time;
    }

    /// <summary>
    /// This Init has no user argument, so it always builds new entities instead of resolving owned
    /// ones.
    /// </summary>
    public override void Init(JSONObject data)
    {
        Init(data, null);
    }

    public void Init(JSONObject data, User.UserInfo user)
    {
        if (data != null)
        {
            // A missing id or appearTime defaults to -1.
            id = data.GetInt("id", -1);
            appearTime = data.GetFloat("appearTime", -1);

            int slotTypeParam = data.GetInt("slotType", 0);
            // 0 maps to Unit, 1 to Item and any other value to Summon, and a missing field reads
            // as 0. For example, 2 and 7 both give Summon.
            slotType = slotTypeParam == 0 ? PVPSlotType.Unit : slotTypeParam == 1 ? PVPSlotType.Item : PVPSlotType.Summon;
            
            JSONObject slotData = data.GetJSONObject("slot");

            if (slotData != null)
            {
                int instanceId = slotData.GetInt("id");

                // Units and summons are looked up by the slot's instance "id", and items by
                // "itemId". An id the user does not own leaves the slot null. Only the item case
                // also refreshes the owned instance from the JSON here.
                switch (slotType)
                {
                    case PVPSlotType.Unit:
                        if (user == null)
                        {
                            slot = new Unit(slotData);
                        }
                        else if (user != null && user.hasUnits.ContainsKey(instanceId))
                        {
                            slot = user.hasUnits[instanceId];
                        }
                        else
                        {
                            slot = null;
                        }
                        break;
                    case PVPSlotType.Summon:
                        if (user == null)
                        {
                            slot = new Unit(slotData);
                        }
                        else if (user != null && user.hasSummons.ContainsKey(instanceId))
                        {
                            slot = user.hasSummons[instanceId];
                        }
                        else
                        {
                            slot = null;
                        }
                        break;
                    case PVPSlotType.Item:
                        int itemId = slotData.GetInt("itemId");
                        if (user == null)
                        {
                            slot = new Item(slotData);
                        }
                        else if (user != null && user.hasItems.ContainsKey(itemId))
                        {
                            user.hasItems[itemId].Update(slotData);
                            slot = user.hasItems[itemId];
                        }
                        else
                        {
                            slot = null;
                        }
                        break;
                }
            }
        }
    }

    public override void Update(JSONObject data)
    {
        Update(data, null);
    }

    /// <summary>
    /// Refreshes a slot without changing slotType, so the incoming slot JSON is read according to
    /// the existing type. id and appearTime change only when present. With a user, the owned
    /// instance is updated in place, so the changes show wherever that instance is used.
    /// </summary>
    public void Update(JSONObject data, User.UserInfo user)
    {
        if (data != null)
        {
            if (data.Get("id") != null)
                id = data.GetInt("id");

            JSONObject slotData = data.GetJSONObject("slot");
            // Stays 0 without slot data; it is read only inside the guarded switch.
            int instanceId = slotData != null ? slotData.GetInt("id") : 0;

            // Without slot JSON, the current slot entity is kept.
            if (slotData != null)

                switch (slotType)
                {
                    case PVPSlotType.Summon:
                        if (user == null)
                        {
                            slot = new Unit(slotData);
                        }
                        else if (user != null && user.hasSummons.ContainsKey(instanceId))
                        {
                            user.hasSummons[instanceId].Update(slotData);
                            slot = user.hasSummons[instanceId];
                        }
                        else
                        {
                            slot = null;
                        }
                        break;
                    case PVPSlotType.Unit:
                        if (user == null)
                        {
                            slot = new Unit(slotData);
                        }
                        else if (user != null && user.hasUnits.ContainsKey(instanceId))
                        {
                            user.hasUnits[instanceId].Update(slotData);
                            slot = user.hasUnits[instanceId];
                        }
                        else
                        {
                            slot = null;
                        }
                        break;
                    case PVPSlotType.Item:
                        int itemId = slotData.GetInt("itemId");
                        if (user == null)
                        {
                            slot = new Item(slotData);
                        }
                        else if (user != null && user.hasItems.ContainsKey(itemId))
                        {
                            user.hasItems[itemId].Update(slotData);
                            slot = user.hasItems[itemId];
                        }
                        else
                        {
                            slot = null;
                        }
                        break;
                }

            if (data.Get("appearTime") != null)
                appearTime = data.GetFloat("appearTime", -1);
        }
    }
}
