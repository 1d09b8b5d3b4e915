/// <summary>
/// Each value, cast to int, picks the colour an unlocked bunny is shown in.
/// </summary>
public enum BunnyType
{
    COMMON,
    RARE,
    EPIC,
    LEGENDARY
}
