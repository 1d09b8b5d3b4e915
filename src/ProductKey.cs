/// <summary>
/// Feet packs on sale; each value is the number of feet the pack grants.
/// </summary>
public enum ProductKey
{
    FEET_5 = 5,
    FEET_15 = 15,
    FEET_50 = 50,
    FEET_125 = 125
}
