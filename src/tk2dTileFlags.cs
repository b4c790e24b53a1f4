/// <summary>
/// Flip and rotation flags for tiles, in bits 24, 25 and 26, leaving the low 24 bits free.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 16777216,
    FlipY = 33554432,
    Rot90 = 67108864,
}
