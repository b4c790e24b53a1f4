using System.Collections.Generic;

/// <summary>
/// One row of the stages table: the map, the camps, how the stage is won, and the enemy units,
/// bosses and rewards. Unit ids and rewards are kept masked with CSecureVar.
/// </summary>
public class StageData
{
	public enum StageType
	{
		World = 0,
		EFC,
		PVP,
		GuildWar,
	}

	/// <summary>
	/// Capture: win by taking the towers; vConditionValue packs the flag man as
	/// id * 10000 + level * 100 + time. Endure: hold out; vConditionValue is the time.
	/// </summary>
	public enum VConditionType
	{
		Capture = 0,
		Endure,
	}

	public int stageID;
	public StageType stageType;
	/// <summary>
	/// Name of the stage's background music.
	/// </summary>
	public string bgm;

	// Map
	public int mapType;
	public float startXPos;
	public float endXPos;

	// Camps and towers
	public int commandCenterHP;
	public int towerCnt;

	// Victory condition
	public VConditionType vConditionType;
	public int vConditionValue;

	// Bonus npc unit that joins the player (id 0 = none)
	public int appearNpcUnit;
	/// <summary>
	/// Chance in percent that the npc appears.
	/// </summary>
	public int appearNpcUnitRatio;
	public int appearNpcUnitLv;
	public int appearNpcUnitTime;
	public int appearNpcUnitHP;

	// Enemy units, with a level and a ratio each
	public SGuard.CSecureVar<int>[] se_appearUnit;
	SGuard.CSecureVar<int>[] se_appearUnitLv;
	SGuard.CSecureVar<int>[] se_appearUnitRatio;

	public SGuard.CSecureVar<int>[] se_semiBoss;
	SGuard.CSecureVar<int>[] se_semiBossLv;

	public SGuard.CSecureVar<int>[] se_boss;
	SGuard.CSecureVar<int>[] se_bossLv;

	// Rewards: unit (up to 5000), hero (5001 to 8000) and rune (8001 and up) ids, and gold
	public SGuard.CSecureVar<int>[] se_rewardUnit;
	SGuard.CSecureVar<int> se_rewardMoney = new SGuard.CSecureVar<int>();

	public int rewardMoney
	{
		get { return se_rewardMoney.Get(); }
		private set { se_rewardMoney.Set(value); }
	}

	public StageData(JSONObject data)
	{
		stageID = data.GetInt("id");
		stageType = Util.Parse<StageType>(data.GetString("stageType", string.Empty));
		bgm = data.GetString("bgm", string.Empty);

		mapType = data.GetInt("mapType");
		startXPos = data.GetFloat("startXPos");
		endXPos = data.GetFloat("endXPos");

		commandCenterHP = data.GetInt("commandCenterHP");
		towerCnt = data.GetInt("towerCnt");

		vConditionType = Util.Parse<VConditionType>(data.GetString("vConditionType", string.Empty));
		vConditionValue = data.GetInt("vConditionValue");

		appearNpcUnit = data.GetInt("appearNpcUnit");
		appearNpcUnitRatio = data.GetInt("appearNpcUnitRatio");
		appearNpcUnitLv = data.GetInt("appearNpcUnitLv", 1);
		appearNpcUnitTime = data.GetInt("appearNpcUnitTime");
		appearNpcUnitHP = data.GetInt("appearNpcUnitHP");

		se_appearUnit = SecureList(data, "appearUnit");
		se_appearUnitLv = SecureList(data, "appearUnitLv");
		se_appearUnitRatio = SecureList(data, "appearUnitRatio");

		se_semiBoss = SecureList(data, "semiBoss");
		se_semiBossLv = SecureList(data, "semiBossLv");

		se_boss = SecureList(data, "boss");
		se_bossLv = SecureList(data, "bossLv");

		se_rewardUnit = SecureList(data, "rewardUnit");
		rewardMoney = data.GetInt("rewardMoney");
	}

	public int GetAppearUnitLv(int index)
	{
		return Value(se_appearUnitLv, index, 1);
	}

	public int GetAppearUnitRatio(int index)
	{
		return Value(se_appearUnitRatio, index, 1);
	}

	public int GetSemiBoss(int index)
	{
		return Value(se_semiBoss, index, 0);
	}

	public int GetSemiBossLv(int index)
	{
		return Value(se_semiBossLv, index, 1);
	}

	public int GetBoss(int index)
	{
		return Value(se_boss, index, 0);
	}

	public int GetBossLv(int index)
	{
		return Value(se_bossLv, index, 1);
	}

	// A list column of ints; empty when absent
	static SGuard.CSecureVar<int>[] SecureList(JSONObject data, string key)
	{
		List<int> values = data.GetIntList(key);
		if (values == null)
			return new SGuard.CSecureVar<int>[0];

		SGuard.CSecureVar<int>[] list = new SGuard.CSecureVar<int>[values.Count];
		for (int i = 0; i < list.Length; i++)
		{
			list[i] = new SGuard.CSecureVar<int>();
			list[i].Set(values[i]);
		}
		return list;
	}

	// The value at index, or defaultValue past the list's end
	static int Value(SGuard.CSecureVar<int>[] list, int index, int defaultValue)
	{
		return index >= 0 && index < list.Length ? list[index].Get() : defaultValue;
	}
}
