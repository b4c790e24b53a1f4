/// <summary>
/// Shared enums for easing curves, draw-layer depth, reward kinds and a beginner character's body
/// state.
/// </summary>
public enum EasingType
{
    Step = 0,
    Linear = 1,
    Sine = 2,
    Quadratic = 3,
    Cubic = 4,
    Quartic = 5,
    Quintic = 6,
}

public enum LayerDepth
{
    /// <summary>
    /// LayerDepth values are not contiguous; they run from -100 for Effect up to 160 for Sky.
    /// </summary>
    Effect = -100,
    Weapon = -10,
    Unit = 0,
    BackgroundEffect = 110,
    Building = 140,
    Background = 150,
    Sky = 160,
}

public enum TakeType
{
    gold = 0,
    star = 1,
    stone = 2,
    friendPoint = 3,
    pvpShopPoint = 4,
    pvpTicket = 5,
    item = 6,
    unit = 7,
    rune = 8,
    hero = 9,
    chip = 10,
    runeChip = 11,
    /// <summary>
    /// none comes last, after every real reward kind.
    /// </summary>
    none = 12,
}

public enum SpineBeginnerBodyState
{
    Idle = 0,
    Running = 1,
    Jumping = 2,
}
