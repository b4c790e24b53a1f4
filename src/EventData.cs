/*
 * Holds one timed event read from server JSON: its type, an integer value, the id lists datas and
 * paid, and a start and end time. Init fills every field, with defaults for missing keys, while
 * Update changes only the keys present. isOnEvent and RemainTime compare that window against
 * Timef.time.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using SGuard;

public class EventData : Entity
{
    public enum EventType
    {
        none = -1,
        bonusStage = 0,
        extraStage = 1,
        goldBonus = 2,
        expBonus = 3,
        SlotMachineRateUP = 4,
        specialSlotMachine,
        doubleBonus,
        packageOpen,
    }

    /// <summary>
    /// type and value are stored through CSecureVar and accessed only via Get and Set, with type
    /// kept as its int value.
    /// </summary>
    protected CSecureVar<int> se_type = new CSecureVar<int>();
    public EventType type {
        get {return (EventType)se_type.Get();}
        protected set{ se_type.Set((int)value);}
    }
    protected CSecureVar<int> se_value = new CSecureVar<int>();
    public int value
    {
        get { return se_value.Get(); }
        protected set { se_value.Set(value); }
    }
    public List<int> datas = new List<int>();
    public List<int> paid = new List<int>();
    public DateTime startTime { get; protected set; }
    public DateTime endTime { get; protected set; }

    public EventData(JSONObject data = null) : base(null)
    {
        if (data != null)
        {
            this.Init(data);
        }
    }

    /// <summary>
    /// Active when Timef.time falls in [startTime, endTime). A doubleBonus event also needs at
    /// least one id in datas that is not in paid, with a null paid treated as nothing paid. E.g.
    /// datas {3,7} with paid {3} is still on, but paid {3,7} is not.
    /// </summary>
    public bool isOnEvent()
    {
		if (this.type == EventType.doubleBonus) {
			bool bonusFlag = false;
			if (datas != null) {
				for (int i = 0; i < datas.Count; i++) {
					if(paid == null || !paid.Contains(datas[i])) {
						bonusFlag = true;
						break;
					}
				}
			}
			return bonusFlag && (Timef.time >= this.startTime && Timef.time < this.endTime);
		} else {
	        return (Timef.time >= this.startTime && Timef.time < this.endTime);
		}
    }

    /// <summary>
    /// Milliseconds from Timef.time to endTime, negative once the event has ended; e.g. 1.5 s left
    /// gives 1500.
    /// </summary>
    public long RemainTime()
    {
        return ((this.endTime.Ticks / TimeSpan.TicksPerMillisecond) - (Timef.time.Ticks / TimeSpan.TicksPerMillisecond));
    }

    public override void Init(JSONObject data)
    {
        this.id = data.GetInt("id", -1);
        // The type is parsed from its enum name and defaults to "none".
        this.type = Util.Parse<EventType>(data.GetString("type", "none"));
        this.value = data.GetInt("value", 0);
		this.datas = data.GetIntList ("datas");
		this.paid = data.GetIntList ("paid");
		// Times are 14-digit yyyyMMddHHmmss strings read with the invariant culture. A missing
		// start defaults to now and a missing end to one day from now.
		this.startTime = DateTime.ParseExact(data.GetString("startTime", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		this.endTime = DateTime.ParseExact(data.GetString("endTime", Timef.time.AddDays(1).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
    }

    public override void Update(JSONObject data)
    {
        if (data.Get("id") != null)
        {
            this.id = data.GetInt("id");
        }
        if (data.Get("type") != null)
        {
            this.type = Util.Parse<EventType>(data.GetString("type"));
        }
        if (data.Get("value") != null)
        {
            this.value = data.GetInt("value");
        }
		
		if (data.Get("datas") != null)
        {
			this.datas = data.GetIntList ("datas");
        }
		
		if (data.Get("paid") != null)
        {
			this.paid = data.GetIntList ("paid");
        }
		
        if (data.Get("startTime") != null)
        {
			this.startTime = DateTime.ParseExact(data.GetString("startTime", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
        if (data.Get("endTime") != null)
        {
			this.endTime = DateTime.ParseExact(data.GetString("endTime", Timef.time.AddDays(1).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
    }
}
