/// <summary>
/// Pairs a rune slot kind with the rune equipped there, and declares a rune status lookup.
/// </summary>
public struct RuneSlotInfo
{
    public EKRuneType slotType;
    public Rune equipRune;
}

public interface RuneStatusCheck
{
    RuneStatusType GetRuneStatus(Rune rune);
}

public enum RuneStatusType
{
    Use = 0,
    New = 1,
    Sell = 2,
    None = 3,
}
