using System;

/// <summary>
/// Saved progress that is not per bunny, room or item: currency, the bunny in play, tutorial state
/// and the first-time panel flags.
/// </summary>
[Serializable]
public class GameData
{
    public int feet;

    /// <summary>
    /// False while the room holds an egg instead of a bunny.
    /// </summary>
    public bool hasCurrentBunny;
    public BunnyCodeName currentBunnyCodeName;

    public float heartsBoostTimeInSeconds;

    public bool openedItemList;
    public bool openedShop;
    public bool openedMap;
    public bool openedBunnyList;

    public int tutorialStep;
    public bool tutorialCompleted;
}
