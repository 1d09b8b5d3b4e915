/*
 * Checks that room unlocks and bunny progress saved by one pair of serializers are read back by
 * new serializers opened on the same files. Serializer<T> builds each serializer on its own
 * object, setting filePath before the object goes live.
 */
using UnityEngine;
using Xunit;

public class SaveLoadTests : EngineTest
{
    private static T Serializer<T>(string file) where T : Component
    {
        GameObject go = new GameObject("Data");
        // Unity runs Awake when an object becomes active, so keeping it inactive lets filePath be
        // set before that code runs.
        go.SetActive(false);
        T serializer = Make<T>(go, "filePath", file);
        go.SetActive(true);
        return serializer;
    }

    [Fact]
    public void SavedUnlocksAndBunniesLoadBackInANewInstance()
    {
        Bunny bunny = Make<Bunny>(new GameObject("Bunny"), "codeName", BunnyCodeName.BUNNY_2);

        LockedDataSerializer rooms = Serializer<LockedDataSerializer>("rooms.dat");
        rooms.Load();
        rooms.Unlock(3);
        rooms.Save();
        BunniesDataSerializer bunnies = Serializer<BunniesDataSerializer>("bunnies.dat");
        bunnies.Load();
        bunnies.SetUnlocked(bunny);
        bunnies.LevelUp(bunny);
        bunnies.AddHearts(bunny, 7);
        bunnies.Save();

        // The new instances share nothing with the first ones but the file names, so the asserts
        // below can only pass through what was saved.
        LockedDataSerializer roomsAgain = Serializer<LockedDataSerializer>("rooms.dat");
        roomsAgain.Load();
        BunniesDataSerializer bunniesAgain = Serializer<BunniesDataSerializer>("bunnies.dat");
        bunniesAgain.Load();

        Assert.True(roomsAgain.IsUnlocked(3));
        // Room 4 was never unlocked, which shows Unlock(3) changed only its own index.
        Assert.False(roomsAgain.IsUnlocked(4));
        Assert.True(bunniesAgain.IsUnlocked(bunny));
        // One LevelUp call from a new bunny reads back as level 1.
        Assert.Equal(1, bunniesAgain.GetLevel(bunny));
        Assert.Equal(7, bunniesAgain.GetHearts(bunny));
    }
}
