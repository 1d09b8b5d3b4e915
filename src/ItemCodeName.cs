/// <summary>
/// Saved unlock states are keyed by these values as ints, so new values go at the end.
/// </summary>
public enum ItemCodeName
{
    BAT,
    SHOVEL,
    CANE,
    FEATHER,
    LIGHTER,
    SPIKED_CLUB,
    ULTIMATE_SWORD,
    BLOB_TONGUE,
    BOMB,
    DEAD_RAT,
    EYEBALL_GUN,
    FREEZE_GUN,
    GNOME,
    SHOTGUN,
    SISSORS,
    TASER,
    TATTOO_GUN,
    THROWING_STAR,
    WATER_GUN,
    ZOMBIE_PUNCHING_GUN
}
