/*
 * Turns rows of JSON unit tables into in-memory records and static lookups. UnitData reads one
 * unit row in Init by walking its keyNames enum in order. It parses text columns into enums,
 * scales range columns, and then builds two EKTargetInfo targeting records from the parsed attack
 * types. UnitTable builds a fresh UnitData for each row and files it into one of four static
 * dictionaries by ID range, and GetUnitData routes lookups by the same ranges. UnitGrowthTable
 * does the same for growth multipliers keyed by Lorneren.GrowthType. All dictionaries are static
 * and shared, so each LoadTable call empties them before loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds one unit's stats, localized texts, sounds, effects and targeting as parsed from a JSON
/// row; the constructor and Update both go through Init, so there is a single parsing path.
/// </summary>
[System.SerializableAttribute]
public class UnitData : Entity
{
    /// <summary>
    /// Column names of a unit row. Init loops from id up to outOfIndex and uses each member's
    /// ToString() as the JSON key, so the spelling must match the column exactly, and enum order is
    /// the order in which fields are applied. outOfIndex is only the loop bound and is never looked
    /// up.
    /// </summary>
    private enum keyNames
    {
        /// <summary>
        /// id must stay ahead of isDrawUnit: the id case sets a default draw flag, and a later
        /// isDrawUnit column overrides it.
        /// </summary>
        id,
        isDrawUnit,
        appearVoiceSound,
        attack,
        attackAreaRange,
        attackEffect,
        attackHitEffect,
        attackHitSound,
        attackRange,
        attackSound,
        attackSpeed,
        attackType,
        attackVoiceSound,
        bulletGuideLineType,
        bulletSpeed,
        bulletType,
        damageVoiceSound,
        delayTime,
        depth,
        description,
        descriptionEng,
        /// <summary>
        /// descriptionCha, descriptionSpa, nameCha and nameSpa have no case in Init's switch, so
        /// those columns are looked up but never stored.
        /// </summary>
        descriptionCha,
        descriptionSpa,
        grade,
        growthType,
        hitPoint,
        model,
        moveSpeed,
        name,
        nameEng,
        nameCha,
        nameSpa,
        size,
        skin,
        specialAttack,
        specialAttackAreaRange,
        specialAttackEffect,
        specialAttackHitEffect,
        specialAttackHitSound,
        specialAttackRange,
        specialAttackRate,
		specialAttackSound,
        specialAttackType,
        specialBulletGuideLineType,
        specialBulletSpeed,
        specialBulletType,
        specialVoiceSound,
        spendResource,
        throwSound,
        specialThrowSound,
        type,
        cost,
        runeVoiceSound,

        outOfIndex,
    }

    SGuard.CSecureVar<int>  se_unitID = new SGuard.CSecureVar<int>();
    /// <summary>
    /// Localized names indexed by the int value of LangPack.LangType. With two slots, only language
    /// values 0 and 1 can be stored or read without an IndexOutOfRangeException.
    /// </summary>
    public string[] m_name = new string[2];
    public string[] m_desc = new string[2];

    /// <summary>
    /// Stored as the int value of Lorneren.UnitType; the unitType property casts in both
    /// directions.
    /// </summary>
    SGuard.CSecureVar<int> se_unitType = new SGuard.CSecureVar<int>();
    SGuard.CSecureVar<int> se_hitPoint = new SGuard.CSecureVar<int>();
    SGuard.CSecureVar<int> se_attack = new SGuard.CSecureVar<int>();
    EKTargetInfo mDefaultTargetInfo = new EKTargetInfo(EKTargetGroup.Enemy, EKTargetType.Foward, 0.0f, 0.0f);
    /// <summary>
    /// Targeting for the basic attack. Init overwrites it via SetInfo after the key loop, and
    /// attackRange and attackAreaRange read from it.
    /// </summary>
    public EKTargetInfo defaultTargetInfo = new EKTargetInfo(EKTargetGroup.Enemy, EKTargetType.Foward, 0.0f, 0.0f);
    SGuard.CSecureVar<float> se_attackSpeed = new SGuard.CSecureVar<float>();

    EKTargetInfo mBasicSkillTargetInfo = new EKTargetInfo(EKTargetGroup.Enemy, EKTargetType.Foward, 0.0f, 0.0f);
    /// <summary>
    /// Targeting for the special attack, filled the same way from the special range columns and
    /// specialAttackType.
    /// </summary>
    public EKTargetInfo basicSkillTargetInfo = new EKTargetInfo(EKTargetGroup.Enemy, EKTargetType.Foward, 0.0f, 0.0f);

	/// <summary>
	/// Sound choices parsed from the sound columns. Init resets each one to none before reading, so
	/// a missing or empty column yields none.
	/// </summary>
	public SoundManager.characterSoundName appearVoice = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName attackSound = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName attackVoice = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName attackHitSound = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName throwSound = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName specialAttackSound = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName specialAttackVoice = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName runeVoice = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName specialAttackHitSound = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName damageVoice = SoundManager.characterSoundName.none;
    public SoundManager.characterSoundName specialThrowSound = SoundManager.characterSoundName.none;


    SGuard.CSecureVar<int> se_specialAttackRate = new SGuard.CSecureVar<int>();
    SGuard.CSecureVar<int> se_specialAttack = new SGuard.CSecureVar<int>();

    SGuard.CSecureVar<float> se_moveSpeed = new SGuard.CSecureVar<float>();
    SGuard.CSecureVar<float> se_delayTime = new SGuard.CSecureVar<float>();
    SGuard.CSecureVar<int> se_spendResource = new SGuard.CSecureVar<int>();
    SGuard.CSecureVar<int> se_critical = new SGuard.CSecureVar<int>();
    SGuard.CSecureVar<int> se_reduceDamage = new SGuard.CSecureVar<int>();
    SGuard.CSecureVar<int> se_drain = new SGuard.CSecureVar<int>();

    /// <summary>
    /// Init assigns skin through the virtual property, so an override of its setter also sees the
    /// loaded value.
    /// </summary>
    protected string mSkin;

    public UnitData(JSONObject data = null)
        : base(null)
    {
        // A null row skips Init entirely, leaving every field at its initializer value.
        Init(data);
    }

    // 유닛 기본정보 ================================================================
    public int unitID
    {
        get { return se_unitID.Get(); }
        private set { se_unitID.Set(value); }
    }

    /// <summary>
    /// 뽑기 유닛 판별
    /// </summary>
    public bool isDrawUnit
    {
        // Set first from the id (below 500 counts as a draw unit), then replaced by an explicit
        // isDrawUnit column if the row has one.
        get;
        protected set;
    }

    public bool isSupport
    {
        // Uses bitwise AND rather than equality, so a unitType counts as support when it shares
        // any bit with SupportL or SupportM, not only when it equals one of them.
        get { return ((unitType & Lorneren.UnitType.SupportL) != 0 || (unitType & Lorneren.UnitType.SupportM) != 0) ? true : false; }
    }

    public Lorneren.UnitType unitType
    {
        get { return (Lorneren.UnitType)se_unitType.Get(); }
        private set { se_unitType.Set((int)value); }
    }

    public string GetUnitTypeIconName()
    {
        // Matches unitType exactly, not by bits. It returns an empty string for None or any value
        // not listed, and every support variant maps to the same support icon.
        string iconName = string.Empty;
        switch (unitType)
        {
            case Lorneren.UnitType.Attack: iconName = "icon_unittype_a"; break;
            case Lorneren.UnitType.Balance: iconName = "icon_unittype_b"; break;
            case Lorneren.UnitType.Defense: iconName = "icon_unittype_d"; break;
            case Lorneren.UnitType.Range: iconName = "icon_unittype_r"; break;
            case Lorneren.UnitType.Special: iconName = "icon_unittype_f"; break;
            case Lorneren.UnitType.Speed: iconName = "icon_unittype_s"; break;

            case Lorneren.UnitType.SupportL:
            case Lorneren.UnitType.SupportL_Attack:
            case Lorneren.UnitType.SupportL_Defense:
            case Lorneren.UnitType.SupportL_Speed:
            case Lorneren.UnitType.SupportL_Balance:
            case Lorneren.UnitType.SupportL_Range:
            case Lorneren.UnitType.SupportL_Special:
                iconName = "icon_unittype_support";
                break;
            case Lorneren.UnitType.SupportM:
                iconName = "icon_unittype_support";
                break;
        }

        return iconName;
    }

    public int grade
    {
        get;
        private set;
    }

    public int cost
    {
        get;
        private set;
    }

    public string name
    {
        // Picks the entry for the current LangPack.langType at read time, so a language switch
        // changes the result without reloading; a language whose column was never read yields
        // null.
        get { return m_name[(int)LangPack.langType]; }
    }

    public string descript
    {
        // Indexed the same way as name, with the same two-slot limit.
        get { return m_desc[(int)LangPack.langType]; }
    }

    public int depth
    {
        get;
        private set;
    }

    /// <summary>
    /// 유닛 크기
    /// </summary>
    public float size
    {
        get;
        private set;
    }

    /// <summary>
    /// 체력
    /// </summary>
    public int hitPoint
    {
        get { return se_hitPoint.Get(); }
        private set { se_hitPoint.Set(value); }
    }

    /// <summary>
    /// 성장 타입
    /// </summary>
    public Lorneren.GrowthType growthType
    {
        get;
        private set;
    }


    // 기본 스킬 ================================================================
    public Lorneren.AttackType attackType
    {
        get;
        private set;
    }

    public WeaponObject.WeaponType bulletType
    {
        get;
        private set;
    }

    public int bulletGuideLine
    {
        get;
        private set;
    }

    public int bulletSpeed
    {
        get;
        private set;
    }

    public EffectType attackEffect
    {
        get;
        private set;
    }

    public EffectType attackHitEffect
    {
        get;
        private set;
    }

    public int attack
    {
        get { return se_attack.Get(); }
        private set { se_attack.Set(value); }
    }

    /// <summary>
    /// 공격 속도
    /// </summary>
    public float attackSpeed
    {
        get { return se_attackSpeed.Get(); }
        private set { se_attackSpeed.Set(value); }
    }

    public float attackRange
    {
        // Derived from defaultTargetInfo rather than stored, so it reflects the table value
        // already divided by 10 in Init.
        get { return defaultTargetInfo.range; }
    }

    public float attackAreaRange
    {
        get { return defaultTargetInfo.area; }
    }


    // 특수 스킬 ================================================================
    public Lorneren.AttackType specialAttackType
    {
        get;
        private set;
    }

    public WeaponObject.WeaponType specialBulletType
    {
        get;
        private set;
    }

    public int specialBulletGuideLine
    {
        get;
        private set;
    }

    public int specialBulletSpeed
    {
        get;
        private set;
    }

    public EffectType specialAttackEffect
    {
        get;
        private set;
    }

    public EffectType specialAttackHitEffect
    {
        get;
        private set;
    }


    /// <summary>
    /// 특수 스킬 발동율
    /// </summary>
    public int specialAttackRate
    {
        get { return se_specialAttackRate.Get(); }
        private set { se_specialAttackRate.Set(value); }
    }

    /// <summary>
    /// 특수기 수치
    /// </summary>
    public int specialAttack
    {
        get { return se_specialAttack.Get(); }
        private set { se_specialAttack.Set(value); }
    }

    public float specialAttackRange
    {
        // Read from basicSkillTargetInfo, which holds the special range after the same tenths
        // scaling.
        get { return basicSkillTargetInfo.range; }
    }

    public float specialAttackAreaRange
    {
        get { return basicSkillTargetInfo.area; }
    }

    /// <summary>
    /// 이동 속도
    /// </summary>
    public float moveSpeed
    {
        get { return se_moveSpeed.Get(); }
        private set { se_moveSpeed.Set(value); }
    }

    /// <summary>
    /// 출격 대기 시간
    /// </summary>
    public float delayTime
    {
        get { return se_delayTime.Get(); }
        private set { se_delayTime.Set(value); }
    }

    /// <summary>
    /// 유닛 배치 가격
    /// </summary>
    public int spendResource
    {
        get { return se_spendResource.Get(); }
        private set { se_spendResource.Set(value); }
    }

    /// <summary>
    /// 치명타 확률
    /// </summary>
    public int critical
    {
        get { return se_critical.Get(); }
        private set { se_critical.Set(value); }
    }

    /// <summary>
    /// 피해경감 확률
    /// </summary>
    public int reduceDamage
    {
        get { return se_reduceDamage.Get(); }
        private set { se_reduceDamage.Set(value); }
    }

    /// <summary>
    /// 흡혈 확률
    /// </summary>
    public int drain
    {
        get { return se_drain.Get(); }
        private set { se_drain.Set(value); }
    }

    /// <summary>
    /// 리소스 파일명
    /// </summary>
    public string model
    {
        get;
        private set;
    }

    /// <summary>
    /// 스킨명
    /// </summary>
    public virtual string skin
    {
        get { return mSkin; }
        set { mSkin = value; }
    }

    /// <summary>
    /// Builds the thumbnail path from model and skin and loads it from the character texture
    /// bundle; for example, model A and skin B give Character/thumbnail/A_B. It uses the same path
    /// as GetIcon.
    /// </summary>
    public virtual Texture2D GetAppearIcon()
    {
        Texture2D tex = null;
        string texPath = string.Format("Character/thumbnail/{0}_{1}", model, skin);

        tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture_Character, texPath);

        return tex;
    }

    public virtual Texture2D GetIcon()
    {
        Texture2D tex = null;
        string texPath = string.Format("Character/thumbnail/{0}_{1}", model, skin);

        tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture_Character, texPath);

        return tex;
    }

    /// <summary>
    /// Same naming scheme as GetIcon, but under the thumbnail_gray folder.
    /// </summary>
    public virtual Texture2D GetGrayIcon()
    {
        Texture2D tex = null;
        string texPath = string.Format("Character/thumbnail_gray/{0}_{1}", model, skin);

        tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture_Character, texPath);

        return tex;
    }

    /// <summary>
    /// Loads Character/A_B_large for model A and skin B. GetLargeIconPath returns that same string
    /// without loading, so the two formats must stay in step.
    /// </summary>
    public virtual Texture2D GetLargeIcon()
    {
        Texture2D tex = null;
        string texPath = string.Format("Character/{0}_{1}_large", model, skin);

        tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture_Character, texPath);

        return tex;
    }

    public virtual string GetLargeIconPath()
    {
        return string.Format("Character/{0}_{1}_large", model, skin);
    }

    /// <summary>
    /// Parses one row into this object. It is also the body of Update, so it can run more than once
    /// on the same instance.
    /// </summary>
    public override void Init(JSONObject data)
    {
        // Null leaves the current state untouched, which also makes Update(null) a no-op.
        if (data == null)
            return;

        // Ranges are collected in locals during the loop and applied to the target infos only
        // after it. The target group depends on attackType and specialAttackType, which come later
        // in key order than attackRange.
        float basicAttackRange = 0.0f;
        float basicAttackAreaRange = 0.0f;
        float basicSkillRange = 0.0f;
        float basicSkillAreaRange = 0.0f;

        // Resets the enum, sound and bullet-type fields so a rerun does not keep old values for
        // columns this row lacks. Numeric stats, texts, model and skin are not reset and keep
        // earlier values when absent.
        growthType = Lorneren.GrowthType.Attack_L;
        attackType = Lorneren.AttackType.Nomal;
        specialAttackType = Lorneren.AttackType.Nomal;
        attackEffect = EffectType.None;
        attackHitEffect = EffectType.None;
        specialAttackEffect = EffectType.None;
        specialAttackHitEffect = EffectType.None;
        unitType = Lorneren.UnitType.None;

		appearVoice = SoundManager.characterSoundName.none;
		attackSound = SoundManager.characterSoundName.none;
		attackVoice = SoundManager.characterSoundName.none;
		attackHitSound = SoundManager.characterSoundName.none;
		specialAttackSound = SoundManager.characterSoundName.none;
		specialAttackVoice = SoundManager.characterSoundName.none;
		runeVoice = SoundManager.characterSoundName.none;
		specialAttackHitSound = SoundManager.characterSoundName.none;
		damageVoice = SoundManager.characterSoundName.none;
		throwSound = SoundManager.characterSoundName.none;
        specialThrowSound = SoundManager.characterSoundName.none;

        bulletType = WeaponObject.WeaponType.Effect;
        specialBulletType = WeaponObject.WeaponType.Effect;

        // Walks every key in enum order; each member's name doubles as the JSON column name.
        for (keyNames i = keyNames.id; i < keyNames.outOfIndex; ++i)
        {
            string name = i.ToString();

            // Absent columns are skipped, leaving either the reset default above or the value from
            // a previous Init.
            if (data.Get(name) == null)
            { continue; }

            switch (i)
            {
                #region 유닛 기본정보
                case keyNames.id:
                    {
                        unitID = data.GetInt(name);
                        // IDs below 500 default to draw units, so 120 gives true and 500 gives
                        // false. The isDrawUnit case, which follows in enum order, may override
                        // this.
                        isDrawUnit = unitID < 500 ? true : false;
                    }
                    break;
                case keyNames.isDrawUnit:
                    {
                        isDrawUnit = data.GetBoolean(name);
                    }
                    break;
                case keyNames.grade:
                    {
                        grade = data.GetInt(name);
                    }
                    break;
                case keyNames.name:
                    {
                        LangPack.LangType key = LangPack.LangType.KOR;
                        m_name[(int)key] = data.GetString(name);
                        // The table stores a line break as the two characters backslash and n, and
                        // a comma as [.], so both are turned back into a real newline and comma.
                        m_name[(int)key] = m_name[(int)key].Replace("\\n", "\n");
                        m_name[(int)key] = m_name[(int)key].Replace("[.]", ",");
                    }
                    break;
                case keyNames.nameEng:
                    {
                        // Derives the language from the key itself: "nameEng".Substring(4, 3) is
                        // "Eng", which is upper-cased to "ENG" and parsed as a LangPack.LangType.
                        LangPack.LangType key = Util.Parse<LangPack.LangType>(name.Substring(4, 3).ToUpper());
                        m_name[(int)key] = data.GetString(name);
                        m_name[(int)key] = m_name[(int)key].Replace("\\n", "\n");
                        m_name[(int)key] = m_name[(int)key].Replace("[.]", ",");
                    }
                    break;
                case keyNames.description:
                    {
                        LangPack.LangType key = LangPack.LangType.KOR;
                        m_desc[(int)key] = data.GetString(name);
                        m_desc[(int)key] = m_desc[(int)key].Replace("\\n", "\n");
                        m_desc[(int)key] = m_desc[(int)key].Replace("[.]", ",");
                    }
                    break;
                case keyNames.descriptionEng:
                    {
                        // "descriptionEng".Substring(11, 3) is likewise "Eng", giving ENG.
                        LangPack.LangType key = Util.Parse<LangPack.LangType>(name.Substring(11, 3).ToUpper());
                        m_desc[(int)key] = data.GetString(name);
                        m_desc[(int)key] = m_desc[(int)key].Replace("\\n", "\n");
                        m_desc[(int)key] = m_desc[(int)key].Replace("[.]", ",");
                    }
                    break;
                case keyNames.hitPoint:
                    {
                        hitPoint = data.GetInt(name);
                    }
                    break;
                case keyNames.growthType:
                    {
                        // An empty string falls back to Attack_L; any other text is handed to
                        // Util.Parse as a GrowthType name.
                        if (data.GetString(name) != string.Empty)
                        {
                            growthType = Util.Parse<Lorneren.GrowthType>(data.GetString(name));
                        }
                        else
                        {
                            growthType = Lorneren.GrowthType.Attack_L;
                        }
                    }
                    break;
                #endregion
                #region 기본 스킬
                case keyNames.attackType:
                    {
                        if (data.GetString(name) != string.Empty)
                        {
                            attackType = Util.Parse<Lorneren.AttackType>(data.GetString(name));
                        }
                        else
                        {
                            attackType = Lorneren.AttackType.Nomal;
                        }
                    }
                    break;
                case keyNames.attackEffect:
                    {
                        if (data.GetString(name) != string.Empty)
                        {
                            attackEffect = Util.Parse<EffectType>(data.GetString(name));
                        }
                        else
                        {
                            attackEffect = EffectType.None;
                        }
                    }
                    break;
                case keyNames.attackHitEffect:
                    {
                        if (data.GetString(name) != string.Empty)
                        {
                            attackHitEffect = Util.Parse<EffectType>(data.GetString(name));
                        }
                        else
                        {
                            attackHitEffect = EffectType.None;
                        }
                    }
                    break;
                case keyNames.attack:
                    {
                        attack = data.GetInt(name);
                    }
                    break;
                case keyNames.attackSpeed:
                    {
                        attackSpeed = data.GetFloat(name);
                    }
                    break;
                case keyNames.attackRange:
                    {
                        // Table ranges are in tenths: 35 becomes 3.5 before going into
                        // defaultTargetInfo.
                        basicAttackRange = data.GetFloat(name) / 10f;
                    }
                    break;
                case keyNames.attackAreaRange:
                    {
                        basicAttackAreaRange = data.GetFloat(name) / 10f;
                    }
                    break;
                #endregion
                #region 필살기
                case keyNames.specialAttackType:
                    {
                        if (data.GetString(name) != string.Empty)
                        {
                            specialAttackType = Util.Parse<Lorneren.AttackType>(data.GetString(name));
                        }
                        else
                        {
                            specialAttackType = Lorneren.AttackType.Nomal;
                        }
                    }
                    break;
                case keyNames.specialAttackEffect:
                    {
                        if (data.GetString(name) != string.Empty)
                        {
                            specialAttackEffect = Util.Parse<EffectType>(data.GetString(name));
                        }
                        else
                        {
                            specialAttackEffect = EffectType.None;
                        }
                    }
                    break;
                case keyNames.specialAttackHitEffect:
                    {
                        if (data.GetString(name) != string.Empty)
                        {
                            specialAttackHitEffect = Util.Parse<EffectType>(data.GetString(name));
                        }
                        else
                        {
                            specialAttackHitEffect = EffectType.None;
                        }
                    }
                    break;
                case keyNames.specialAttackRate:
                    {
                        specialAttackRate = data.GetInt(name);
                    }
                    break;
                case keyNames.specialAttack:
                    {
                        specialAttack = data.GetInt(name);
                    }
                    break;
                case keyNames.specialAttackRange:
                    {
                        // Same tenths scaling for the special attack range, later passed to
                        // basicSkillTargetInfo.
                        basicSkillRange = data.GetFloat(name) / 10f;
                    }
                    break;
                case keyNames.specialAttackAreaRange:
                    {
                        basicSkillAreaRange = data.GetFloat(name) / 10f;
                    }
                    break;
                #endregion
                #region 공통속성
                case keyNames.moveSpeed:
                    {
                        moveSpeed = data.GetFloat(name);
                    }
                    break;
                case keyNames.delayTime:
                    {
                        delayTime = data.GetFloat(name);
                    }
                    break;
                case keyNames.spendResource:
                    {
                        spendResource = data.GetInt(name);
                    }
                    break;
                case keyNames.depth:
                    {
                        depth = data.GetInt(name);
                    }
                    break;
                case keyNames.size:
                    {
                        size = data.GetFloat(name);
                    }
                    break;
                case keyNames.type:
                    {
                        // An empty type gives UnitType.None, for which GetUnitTypeIconName returns
                        // an empty string.
                        if (data.GetString(name) != string.Empty)
                        {
                            unitType = Util.Parse<Lorneren.UnitType>(data.GetString(name));
                        }
                        else
                        {
                            unitType = Lorneren.UnitType.None;
                        }
                    }
                    break;
				case keyNames.appearVoiceSound:
					{
						// All sound columns follow this pattern: empty text maps to none, and
						// other text is parsed as a SoundManager.characterSoundName. The key
						// specialVoiceSound fills specialAttackVoice, and the other VoiceSound
						// keys fill fields named without the Sound suffix.
						if (data.GetString(name) != string.Empty)
						{
							appearVoice = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							appearVoice = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.attackSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							attackSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							attackSound = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.attackVoiceSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							attackVoice = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							attackVoice = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.attackHitSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							attackHitSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							attackHitSound = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.specialAttackSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							specialAttackSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							specialAttackSound = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.specialVoiceSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							specialAttackVoice = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							specialAttackVoice = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.runeVoiceSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							runeVoice = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							runeVoice = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.specialAttackHitSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							specialAttackHitSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							specialAttackHitSound = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.damageVoiceSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							damageVoice = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							damageVoice = SoundManager.characterSoundName.none;
						}
					}
					break;
				case keyNames.throwSound:
					{
						if (data.GetString(name) != string.Empty)
						{
							throwSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
						}
						else
						{
							throwSound = SoundManager.characterSoundName.none;
						}
					}
					break;
                case keyNames.specialThrowSound:
                    {
                        if (data.GetString(name) != string.Empty)
                        {
                            specialThrowSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(name));
                        }
                        else
                        {
                            specialThrowSound = SoundManager.characterSoundName.none;
                        }
                    }
                    break;
                case keyNames.model:
                    {
                        model = data.GetString(name);
                    }
                    break;
                case keyNames.skin:
                    {
                        skin = data.GetString(name);
                    }
                    break;
                case keyNames.bulletType:
                    {
                        // An empty bullet type keeps WeaponObject.WeaponType.Effect, the same
                        // value set before the loop.
                        if (data.GetString(name) != string.Empty)
						{
							bulletType = Util.Parse<WeaponObject.WeaponType>(data.GetString(name));
						}
						else
						{
							bulletType = WeaponObject.WeaponType.Effect;
						}
                    }
                    break;
                case keyNames.bulletGuideLineType:
                    {
                        bulletGuideLine = data.GetInt(name, 0);
                    }
                    break;
				case keyNames.bulletSpeed:
					{
                        // A default of 1 is passed to GetInt alongside the key, unlike the plain
                        // GetInt calls used for most stats.
                        const int defaultSpeed = 1;

                        bulletSpeed = data.GetInt(name, defaultSpeed);
					}
					break;
				case keyNames.specialBulletType:
					{
						if (data.GetString(name) != string.Empty)
						{
							specialBulletType = Util.Parse<WeaponObject.WeaponType>(data.GetString(name));
						}
						else
						{
							specialBulletType = WeaponObject.WeaponType.Effect;
						}
					}
					break;
				case keyNames.specialBulletGuideLineType:
					{
						specialBulletGuideLine = data.GetInt(name, 0);
					}
					break;
				case keyNames.specialBulletSpeed:
					{
                        const int defaultSpeed = 1;

                        specialBulletSpeed = data.GetInt(name, defaultSpeed);
					}
					break;
				case keyNames.cost:
					{
						// cost passes 1 as GetInt's second argument.
						cost = data.GetInt(name, 1);
					}
					break;
                    #endregion
            }
        }

        #region 기본공격 타겟팅
        // The target type is always Foward; only the target group varies with the attack type.
        var defaultAttackTarget = EKTargetGroup.Enemy;
        var defaultTargetType = EKTargetType.Foward;

        // Defense and Heal aim at Self, and Nomal, Fire and Slow aim at Enemy. Any other attack
        // type keeps the Enemy preset.
        switch (attackType)
        {
            case Lorneren.AttackType.Defense:
            case Lorneren.AttackType.Heal:
                defaultAttackTarget = EKTargetGroup.Self;
                break;
            case Lorneren.AttackType.Nomal:
            case Lorneren.AttackType.Fire:
            case Lorneren.AttackType.Slow: 
                defaultAttackTarget = EKTargetGroup.Enemy;
                break;
        }

        defaultTargetInfo.SetInfo(defaultAttackTarget, defaultTargetType, basicAttackRange, basicAttackAreaRange);

        // defaultAttackTarget is reused here. A specialAttackType outside both lists inherits the
        // group chosen for the basic attack; for example, a Heal basic attack plus an unlisted
        // special gives Self.
        switch (specialAttackType)
        {
            case Lorneren.AttackType.Defense:
            case Lorneren.AttackType.Heal:
                defaultAttackTarget = EKTargetGroup.Self;
                break;
            case Lorneren.AttackType.Nomal:
            case Lorneren.AttackType.Fire:
            case Lorneren.AttackType.Slow:
                defaultAttackTarget = EKTargetGroup.Enemy;
                break;
        }

        basicSkillTargetInfo.SetInfo(defaultAttackTarget, defaultTargetType, basicSkillRange, basicSkillAreaRange);
        #endregion

        // Critical, damage reduction and drain are zeroed on every Init; no column feeds them
        // here.
        critical = 0;
        reduceDamage = 0;
        drain = 0;

        // Copies unitID into the inherited id member so the Entity side carries the same key.
        id = unitID;
    }

    /// <summary>
    /// Re-parsing goes through Init on the same instance. Fields reset there return to defaults
    /// first, and the others keep prior values when the new row omits them.
    /// </summary>
    public override void Update(JSONObject data)
    {
        Init(data);
    }

}

/// <summary>
/// Stand-alone stat holder with the same unitID, localized text and basic attack fields as
/// UnitData. It is not UnitData's base class and does no parsing of its own. attackRange and
/// attackAreaRange are stored directly instead of being read from a target info, and the protected
/// setters leave filling it to subclasses.
/// </summary>
public class UnitDataBase
{
    // 기본 정보 ================================================================
    protected SGuard.CSecureVar<int> se_unitID = new SGuard.CSecureVar<int>();
    /// <summary>
    /// Indexed by LangPack.langType like UnitData's arrays, so the same two-slot limit applies.
    /// </summary>
    protected string[] m_name = new string[2];
    protected string[] m_desc = new string[2];

    public int unitID
    {
        get { return se_unitID.Get(); }
        protected set { se_unitID.Set(value); }
    }

    public string name
    {
        get { return m_name[(int)LangPack.langType]; }
    }

    public string descript
    {
        get { return m_desc[(int)LangPack.langType]; }
    }


    // 기본 스킬 ================================================================
    protected SGuard.CSecureVar<int> se_hitPoint = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_attack = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<float> se_attackSpeed = new SGuard.CSecureVar<float>();
    protected SGuard.CSecureVar<float> se_attackRange = new SGuard.CSecureVar<float>();
    protected SGuard.CSecureVar<float> se_attackAreaRange = new SGuard.CSecureVar<float>();

    public int hitPoint
    {
        get { return se_hitPoint.Get(); }
        protected set { se_hitPoint.Set(value); }
    }

    public int attack
    {
        get { return se_attack.Get(); }
        protected set { se_attack.Set(value); }
    }

    public float attackSpeed
    {
        get { return se_attackSpeed.Get(); }
        protected set { se_attackSpeed.Set(value); }
    }

    public float attackRange
    {
        get { return se_attackRange.Get(); }
        protected set { se_attackRange.Set(value); }
    }

    public float attackAreaRange
    {
        get { return se_attackAreaRange.Get(); }
        protected set { se_attackAreaRange.Set(value); }
    }

    public EffectType attackEffect { get; protected set; }

    public EffectType attackHitEffect { get; protected set; }
}

/// <summary>
/// Loads the units table and keeps every UnitData in one of four static dictionaries chosen by ID
/// range.
/// </summary>
public class UnitTable : Lorneren.DataTable
{
    const string tableName = "units";

    /// <summary>
    /// Static and shared by all UnitTable instances; the instance created in LoadTable only serves
    /// to load.
    /// </summary>
    static Dictionary<int, UnitData> s_playerUnitDataList = new Dictionary<int, UnitData>();
    /// <summary>
    /// Returns the live dictionary rather than a copy, so callers that change it change the shared
    /// contents.
    /// </summary>
    static public Dictionary<int, UnitData> playerUnitDataList { get { return s_playerUnitDataList; } }

    static Dictionary<int, UnitData> s_enemyUnitDataList = new Dictionary<int, UnitData>();
    static public Dictionary<int, UnitData> enemyUnitDataList { get { return s_enemyUnitDataList; } }

    static Dictionary<int, UnitData> s_summonUnitDataList = new Dictionary<int, UnitData>();
    static public Dictionary<int, UnitData> summonUnitDataList { get { return s_summonUnitDataList; } }

    /// <summary>
    /// Hero units, with IDs above 5000.
    /// </summary>
    static Dictionary<int, UnitData> s_heorDataList = new Dictionary<int, UnitData>();
    static public Dictionary<int, UnitData> heorDataList { get { return s_heorDataList; } }

    /// <summary>
    /// Routes by ID range, matching InsertData: above 5000 is hero, 4001 to 5000 is summon, 1001 to
    /// 4000 is enemy, and 1000 or below, including zero and negatives, is player. For example, 4500
    /// is looked up in the summon list. Returns null when the ID is not in the chosen list.
    /// </summary>
    public static UnitData GetUnitData(int unitID)
    {
        {
            if (unitID > 5000)
                return GetHeroUnitData(unitID);

            if (unitID > 4000)
                return GetSummonUnitData(unitID);

            if (unitID > 1000)
                return GetEnemyUnitData(unitID);
            else
                return GetPlayerUnitData(unitID);
        }
    }

    /// <summary>
    /// Checks ContainsKey before indexing because the Dictionary indexer throws on a missing key;
    /// the other three lookups follow the same pattern.
    /// </summary>
    private static UnitData GetHeroUnitData(int unitID)
    {
        if (s_heorDataList.ContainsKey(unitID))
        {
            return s_heorDataList[unitID];
        }
        else
        {
            return null;
        }
    }

    private static UnitData GetSummonUnitData(int unitID)
    {
        if (s_summonUnitDataList.ContainsKey(unitID))
        {
            return s_summonUnitDataList[unitID];
        }
        else
        {
            return null;
        }
    }

    private static UnitData GetEnemyUnitData(int unitID)
    {
        if (s_enemyUnitDataList.ContainsKey(unitID))
        {
            return s_enemyUnitDataList[unitID];
        }
        else
        {
            return null;
        }
    }

    private static UnitData GetPlayerUnitData(int unitID)
    {
        if (s_playerUnitDataList.ContainsKey(unitID))
        {
            return s_playerUnitDataList[unitID];
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// Clears all four lists and rebuilds them from the rows, so a second load replaces the
    /// contents rather than merging.
    /// </summary>
    public override void InsertData(List<JSONObject> datas)
    {
        s_playerUnitDataList.Clear();
        s_enemyUnitDataList.Clear();
        s_summonUnitDataList.Clear();
        s_heorDataList.Clear();

        //재사용하면 안됨. 무조건 새로 생성.
        foreach (JSONObject data in datas)
        {
            // Rows whose name column is empty or the literal text null are skipped before any
            // UnitData is built.
            if (data.GetString("name") == "null" || data.GetString("name") == string.Empty)
                continue;

            UnitData unit = new UnitData(data);

            // Same thresholds as GetUnitData; changing one without the other would file units
            // where lookups do not look.
            if (unit.unitID > 5000)
            {//영웅
                // On a duplicate ID the first row wins, and later rows with that ID are dropped
                // without notice.
                if (s_heorDataList.ContainsKey(unit.unitID) == false)
                {
                    s_heorDataList.Add(unit.unitID, unit);
                }
            }
            else if (unit.unitID > 4000)
            {//소환수
                if (s_summonUnitDataList.ContainsKey(unit.unitID) == false)
                {
                    s_summonUnitDataList.Add(unit.unitID, unit);
                }
            }
            else if (unit.unitID > 1000)
            {//적유닛
                if (s_enemyUnitDataList.ContainsKey(unit.unitID) == false)
                {
                    s_enemyUnitDataList.Add(unit.unitID, unit);
                }
            }
            else
            {//플레이어유닛
                if (s_playerUnitDataList.ContainsKey(unit.unitID) == false)
                {
                    s_playerUnitDataList.Add(unit.unitID, unit);
                }
            }
        }
    }

    /// <summary>
    /// Empties the shared lists before loading, then loads the units file through a new UnitTable
    /// instance.
    /// </summary>
    public static void LoadTable()
    {
        s_playerUnitDataList.Clear();
        s_enemyUnitDataList.Clear();
        s_summonUnitDataList.Clear();
        s_heorDataList.Clear();

        UnitTable table = new UnitTable();

        table.LoadFile(tableName, true);
    }
}

/// <summary>
/// Growth multipliers for a single growth type. growthType is kept as the int value of
/// Lorneren.GrowthType.
/// </summary>
public class UnitGrowthData
{
    /// <summary>
    /// Values are set once in the constructor; all setters are private.
    /// </summary>
    private SGuard.CSecureVar<int> se_growthType = new SGuard.CSecureVar<int>();
    public int growthType
    {
        get { return se_growthType.Get(); }
        private set { se_growthType.Set(value); }
    }

    private SGuard.CSecureVar<float> se_hpRate = new SGuard.CSecureVar<float>();
    public float hpRate
    {
        get { return se_hpRate.Get(); }
        private set { se_hpRate.Set(value); }
    }

    private SGuard.CSecureVar<float> se_attackRate = new SGuard.CSecureVar<float>();
    public float attackRate
    {
        get { return se_attackRate.Get(); }
        private set { se_attackRate.Set(value); }
    }

    private SGuard.CSecureVar<float> se_speedRate = new SGuard.CSecureVar<float>();
    public float speedRate
    {
        get { return se_speedRate.Get(); }
        private set { se_speedRate.Set(value); }
    }

    private SGuard.CSecureVar<float> se_energyRate = new SGuard.CSecureVar<float>();
    public float energyRate
    {
        get { return se_energyRate.Get(); }
        private set { se_energyRate.Set(value); }
    }


    /// <summary>
    /// Takes the growth type as an int, so callers cast Lorneren.GrowthType when building it.
    /// </summary>
    public UnitGrowthData(int growthType, float hpRate, float attackRate, float speedRate, float energyRate)
    {
        this.growthType = growthType;
        this.hpRate = hpRate;
        this.attackRate = attackRate;
        this.speedRate = speedRate;
        this.energyRate = energyRate;
    }
}

/// <summary>
/// Loads per-growth-type multipliers into a static dictionary keyed by GrowthType.
/// </summary>
public class UnitGrowthTable : Lorneren.DataTable
{
    const string tableName = "unitGrowths";

    /// <summary>
    /// "class" and "id" have no case in InsertData and are skipped.
    /// </summary>
    string[] keyNames = new string[] {
        "class",
        "id",
        "attackRate",
        "energyRate",
        "hpRate",
        "speedRate",
        "type"};

    /// <summary>
    /// Shared across instances. InsertData does not clear it, so LoadTable's Clear is what removes
    /// entries from a previous load.
    /// </summary>
    static Dictionary<Lorneren.GrowthType, UnitGrowthData> s_itemDataList = new Dictionary<Lorneren.GrowthType, UnitGrowthData>();
    static public Dictionary<Lorneren.GrowthType, UnitGrowthData> itemDataList { get { return s_itemDataList; } }

    public static void LoadTable()
    {
        s_itemDataList.Clear();

        UnitGrowthTable table = new UnitGrowthTable();

        table.LoadFile(tableName, true);
    }

    /// <summary>
    /// Each row is read by looping over keyNames and switching on the key. The first row for a
    /// given type is kept, and later rows with that type are ignored.
    /// </summary>
    public override void InsertData(List<JSONObject> datas)
    {
        //재사용하면 안됨. 무조건 새로 생성.
        foreach (JSONObject data in datas)
        {
            // Per-row defaults: a row with a missing or empty type column is filed as Defense, and
            // missing rates stay 0.
            var type = Lorneren.GrowthType.Defense;
            var hpRate = 0.0f;
            var attackRate = 0.0f;
            var speedRate = 0.0f;
            var energyRate = 0.0f;

            // Key order does not matter here, because values go into locals and UnitGrowthData is
            // built only after all keys are read.
            foreach (var key in keyNames)
            {
                if (data.Get(key) == null)
                { continue; }

                switch (key)
                {
                    case "type":
                        {
                            if (data.GetString(key) != string.Empty)
                            {
                                type = Util.Parse<Lorneren.GrowthType>(data.GetString(key));
                            }
                        }
                        break;
                    case "hpRate":
                        {
                            hpRate = data.GetFloat(key);
                        }
                        break;
                    case "attackRate":
                        {
                            attackRate = data.GetFloat(key);
                        }
                        break;
                    case "speedRate":
                        {
                            speedRate = data.GetFloat(key);
                        }
                        break;
                    case "energyRate":
                        {
                            energyRate = data.GetFloat(key);
                        }
                        break;
                }
            }

            // Because the default type is Defense, a typeless row can take the Defense slot ahead
            // of a later row that names Defense, and that later row is then ignored.
            if (s_itemDataList.ContainsKey(type) == false)
            {
                UnitGrowthData itemData = new UnitGrowthData((int)type, hpRate, attackRate, speedRate, energyRate);
                s_itemDataList.Add(type, itemData);
            }
        }
    }
}
