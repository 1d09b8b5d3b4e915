/// <summary>
/// Names each bunny; the saved current bunny is stored as one and its prefab found by it.
/// </summary>
public enum BunnyCodeName
{
    BUNNY_1,
    BUNNY_2,
    BUNNY_3,
    BUNNY_4,
    BUNNY_5,
    BUNNY_6,
    BUNNY_7,
    BUNNY_8,
    BUNNY_9
}
