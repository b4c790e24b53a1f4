/// <summary>
/// Enums that describe skills: what an action does, how and when it applies, what it checks, which
/// parameter or power it uses, rune categories, summon kinds, target groups and positions,
/// triggers, and unit status effects.
/// </summary>
public enum EKActionType
{
    None = 0,
    Attack = 1,
    Debuff = 2,
    RemoveDebuff = 3,
    Buff = 4,
    RemoveBuff = 5,
    Heal = 6,
    Param = 7,
    Summon = 8,
    Building = 9,
    Spell = 10,
    Aura = 11,
}

public enum EKApplyType
{
    None = 0,
    Once = 1,
    Time = 2,
    hit = 3,
    HPLess = 4,
    HPMore = 5,
}

public enum EKAttatkType
{
    None = 0,
    Penetrate = 1,
    Knockback = 2,
    Drain = 3,
    Direct = 4,
    percent = 5,
}

/// <summary>
/// HPMore and HPLess are 4 and 5 here, the reverse of EKApplyType. Converting between the two enums
/// by number swaps them.
/// </summary>
public enum EKCheckType
{
    None = 0,
    Ratio = 1,
    Time = 2,
    ChargeDamage = 3,
    HPMore = 4,
    HPLess = 5,
    Count = 6,
    ActiveGauge = 7,
}

public enum EKParamType
{
    None = 0,
    Attack = 1,
    Armor = 2,
    MoveSpeed = 3,
    AttackSpeed = 4,
    Critical = 5,
    HPAbsorb = 6,
    Recovery = 7,
}

public enum EKPowerType
{
    None = 0,
    PowerType = 1,
    Atk = 2,
    Time = 3,
    RemoveCount = 4,
    BuffPower = 5,
    Recovery = 6,
    Value = 7,
    Random = 8,
}

public enum EKRuneType
{
    None = 0,
    Rune_Attack = 1,
    Rune_Heal = 2,
    Rune_Summon = 3,
    Rune_Support = 4,
    Rune_Passive = 5,
    Rune_Reinforce = 6,
}

public enum EKSummonType
{
    SummonUnit = 0,
    SummonEffect = 1,
}

public enum EKTargetGroup
{
    None = 0,
    Ally = 1,
    Enemy = 2,
    Self = 3,
}

public enum EKTargetType
{
    None = 0,
    Foward = 1,
    Back = 2,
    Week = 3,
    All = 4,
    Ground = 5,
    Boss = 6,
}

public enum EKTriggerType
{
    None = 0,
    Attack = 1,
    Active = 2,
    Passive = 3,
    Damage = 4,
    Die = 5,
}

/// <summary>
/// Each single status is its own power of two, so several statuses can be stored in one value.
/// </summary>
public enum EKUnitStatusType
{
    None = 0,
    Atkup = 1,
    ReduceDamage = 2,
    Spdup = 4,
    Haste = 8,
    Invincible = 16,
    Guard = 32,
    Barrier = 64,
    Regenerate = 128,
    Resurrection = 256,
    /// <summary>
    /// GoodStatus, 511, is the OR of the nine bits from Atkup (1) to Resurrection (256). status
    /// &amp; GoodStatus is nonzero when any of these buffs is set.
    /// </summary>
    GoodStatus = 511,
    Slow = 512,
    Cold = 1024,
    Burn = 2048,
    Seal = 4096,
    Darkness = 8192,
    Curse = 16384,
    AttackDown = 32768,
    /// <summary>
    /// BadStatus is the OR of Slow through AttackDown: 512+1024+2048+4096+8192+16384+32768 = 65024.
    /// It shares no bit with GoodStatus.
    /// </summary>
    BadStatus = 65024,
}
