/// <summary>
/// Achievement identifiers kept as string constants, named for level, unit count, rank, round and
/// stage milestones. A second class holds one platform-specific value.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Each value is a const, so it is copied into any assembly that uses it. Callers in other
    /// assemblies must be rebuilt to see a change.
    /// </summary>
    public const string pachi_level40 = "YOUR_ACHIEVEMENT_ID_LEVEL40";
    public const string pachi_Unit20 = "YOUR_ACHIEVEMENT_ID_UNIT20";
    public const string pachi_Unit30 = "YOUR_ACHIEVEMENT_ID_UNIT30";
    public const string pachi_level30 = "YOUR_ACHIEVEMENT_ID_LEVEL30";
    public const string pachi_Rank1 = "YOUR_ACHIEVEMENT_ID_RANK1";
    public const string pachi_Round30 = "YOUR_ACHIEVEMENT_ID_ROUND30";
    public const string pachi_Stage45 = "YOUR_ACHIEVEMENT_ID_STAGE45";
    public const string pachi_level20 = "YOUR_ACHIEVEMENT_ID_LEVEL20";
    public const string pachi_Unit70 = "YOUR_ACHIEVEMENT_ID_UNIT70";
    public const string pachi_Unit10 = "YOUR_ACHIEVEMENT_ID_UNIT10";
    public const string pachi_Stage95 = "YOUR_ACHIEVEMENT_ID_STAGE95";
    public const string pachi_level10 = "YOUR_ACHIEVEMENT_ID_LEVEL10";
    public const string pachi_Unit50 = "YOUR_ACHIEVEMENT_ID_UNIT50";
    public const string pachi_Unit100 = "YOUR_ACHIEVEMENT_ID_UNIT100";
    public const string pachi_Rnak500 = "YOUR_ACHIEVEMENT_ID_RANK500";
    public const string pachi_Stage75 = "YOUR_ACHIEVEMENT_ID_STAGE75";
    public const string pachi_level50 = "YOUR_ACHIEVEMENT_ID_LEVEL50";
}

public static class GPGSIds_IOS
{
    /// <summary>
    /// This is the only member of the platform-specific class.
    /// </summary>
    public const string xml = "version=1.0";
}
