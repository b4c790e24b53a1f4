using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A unit the player owns: id is its own, unitID names its row in the units table.
/// </summary>
public class Unit : Entity
{
	/// <summary>Who a unit id belongs to, by the ranges of the units table.</summary>
	public enum UnitGroup
	{
		Player,
		Enemy,
		Summon,
		Hero,
	}

	public int unitID;
	public int level;
	public int exp;
	public int grade;
	/// <summary>When a summon was last sent into battle; its delay (minutes) runs from then.</summary>
	public DateTime lastUsed;

	public Unit(JSONObject data) : base()
	{
		Init(data);
	}

	public Unit(int id, int unitID, int level, int exp, int grade) : base()
	{
		this.id = id;
		this.unitID = unitID;
		this.level = level;
		this.exp = exp;
		this.grade = grade;
	}

	/// <summary>A unit of the table alone, at level 1, owned by no one.</summary>
	public Unit(int unitID) : this(-1, unitID, 1, 0, 0)
	{
	}

	public Unit(Unit unit) : this(unit.id, unit.unitID, unit.level, unit.exp, unit.grade)
	{
		lastUsed = unit.lastUsed;
	}

	/// <summary>Units are pooled in battle by their table id.</summary>
	public int objectID
	{
		get { return unitID; }
	}

	public UnitData unitData
	{
		get { return UnitTable.GetUnitData(unitID); }
	}

	public UnitGroup unitGroup
	{
		get { return unitID > 5000 ? UnitGroup.Hero : unitID > 4000 ? UnitGroup.Summon : unitID > 1000 ? UnitGroup.Enemy : UnitGroup.Player; }
	}

	/// <summary>Ten levels a grade.</summary>
	int maxLevel
	{
		get { return GetGrade() * 10; }
	}

	public bool isMaxLevel
	{
		get { return level >= maxLevel; }
	}

	public void SetMaxLevel()
	{
		level = maxLevel;
	}

	/// <summary>The grade the unit was given, else its table row's.</summary>
	public int GetGrade()
	{
		return grade > 0 || unitData == null ? grade : unitData.grade;
	}

	public Lorneren.AttackType GetAttackType()
	{
		return unitData.attackType;
	}

	public Lorneren.AttackType GetSpecialAttackType()
	{
		return unitData.specialAttackType;
	}

	public Lorneren.UnitType GetUnitType()
	{
		return unitData.unitType;
	}

	public int GetSpecialAttackRate()
	{
		return unitData.specialAttackRate;
	}

	public float GetSpecialAttackAreaRange()
	{
		return unitData.specialAttackAreaRange;
	}

	/// <summary>Burn damage a second: half the attack at the unit's level.</summary>
	public float GetBurnDamage()
	{
		return unitData.attack * UnitObjectData.GrowthRate(unitData, level, false) / 2f;
	}

	/// <summary>A burn lasts three attack cycles.</summary>
	public float GetBurnTime()
	{
		return unitData.attackSpeed * 3f;
	}

	/// <summary>Percent of move speed a slow takes: 20 and 10 a grade, at most 80.</summary>
	public int GetSlowSpeed()
	{
		return Mathf.Min(20 + 10 * GetGrade(), 80);
	}

	/// <summary>A slow lasts two attack cycles.</summary>
	public float GetSlowTime()
	{
		return unitData.attackSpeed * 2f;
	}

	/// <summary>Milliseconds before a summon can be sent again; 0 or less when it can.</summary>
	public long RemainTime()
	{
		return (lastUsed.Ticks - Timef.time.Ticks) / TimeSpan.TicksPerMillisecond + (long)(unitData.delayTime * 60 * 1000);
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id");
		unitID = data.GetInt("unitId");
		level = data.GetInt("level", 1);
		exp = data.GetInt("exp");
		lastUsed = DateTime.ParseExact(data.GetString("lastUsed", "19700101000000"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
	}

	public override void Update(JSONObject data)
	{
		if (data.Get("id") != null) id = data.GetInt("id");
		if (data.Get("unitId") != null) unitID = data.GetInt("unitId");
		if (data.Get("level") != null) level = data.GetInt("level");
		if (data.Get("exp") != null) exp = data.GetInt("exp");
		if (data.Get("lastUsed") != null)
			lastUsed = DateTime.ParseExact(data.GetString("lastUsed"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
	}

	/// <summary>Sells the unit; the reply gives the player's units, slots and wealth.</summary>
	public static void SellUnit(Unit unit, JSON.CallbackJSON callBack)
	{
		_Post(Config.URL_UNIT_SELL, unit, null, null, new object[] { "id", "hasUnits", "unitSlot", "wealth" }, callBack);
	}

	/// <summary>Feeds the sub unit to the main one for experience; the reply gives the units.</summary>
	public static void EarnExp(Unit mainUnit, Unit subUnit, JSON.CallbackJSON callBack)
	{
		_Post(Config.URL_UNIT_LEVELUP, mainUnit, subUnit, null, new object[] { "id", "hasUnits", "unitSlot", "wealth" }, callBack);
	}

	/// <summary>Fuses the two units into a new one, given back as takeUnit.</summary>
	public static void CombineUnit(Unit mainUnit, Unit subUnit, JSON.CallbackJSON callBack)
	{
		_Post(Config.URL_UNIT_COMBINE, mainUnit, subUnit, null, new object[] { "id", "hasUnits", "unitSlot", "wealth", "unitCollects" }, callBack);
	}

	/// <summary>Draws units from the chip's slot machine, given back as takeUnits (or invalidEvent).</summary>
	public static void DrawUnit(int chip, bool isEvent, JSON.CallbackJSON callBack)
	{
		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("chip", chip);
		packet.Add("isEvent", isEvent);
		_Post(Config.URL_UNIT_DRAW, null, null, packet, new object[] { "id", "wealth", "unitCollects" }, callBack);
	}

	static void _Post(string url, Unit mainUnit, Unit subUnit, Dictionary<string, object> packet, object[] fields, JSON.CallbackJSON callBack)
	{
		if (packet == null)
			packet = new Dictionary<string, object>();
		if (mainUnit != null)
			packet.Add("hasUnitId", mainUnit.id);
		if (subUnit != null)
			packet.Add("materialUnitId", subUnit.id);
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, fields));
		packet.Add("entities", entities);

		JSON.post(url, packet, (httpStatus, data) =>
		{
			if (callBack != null)
				callBack(httpStatus, data);
		}, Aes.Type.Default, true);
	}
}
