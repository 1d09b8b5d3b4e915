/*
 * Plays the whole game through StartGame, which loads Main and then the saved room. Taps, contacts
 * and button clicks go in; saved data, texts, active flags and played sounds are read back. The
 * helpers chain: CrackEgg waits for the egg to land and taps it four times, and Hatch closes the
 * new-bunny panel after that. Fall sends a floor contact whose speed sets the damage, and
 * CollectHearts taps every heart left in the scene. Data reads the current GameData through the
 * serializer each time it is used.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : EngineTest
{
    private GameController game;
    private GameData Data => game.gameDataSerializer.GetData();

    /// <summary>
    /// Looks the object up by name, inactive ones included, and throws if no object has that name.
    /// </summary>
    private static string Text(Component root, string name) => Named<TMP_Text>(root, name).text;

    /// <summary>
    /// Calls the listeners directly; the button's interactable flag is not consulted.
    /// </summary>
    private static void Click(Component root, string name) => Named<Button>(root, name).onClick.Invoke();

    private static void CrackEgg()
    {
        // Two seconds first, since taps before the egg has landed do not crack it; two more after
        // the taps let the cracking play out.
        Engine.Run(2f);
        for (int i = 0; i < 4; i++) Tap(GameScenes.Egg.transform.position);
        Engine.Run(2f);
    }

    private Bunny Hatch()
    {
        CrackEgg();
        // Closing the new-bunny panel and waiting half a second leaves the hatched bunny as
        // game.currentBunny.
        GameScenes.NewBunnyCloseButton.onClick.Invoke();
        Engine.Run(0.5f);
        return game.currentBunny;
    }

    // A fall onto the floor: a hundredth of the speed in damage.
    private static void Fall(Bunny bunny, float speed)
    {
        Collider2D part = bunny.colliders[0];
        // Only the first collider touches the floor, at its own position with velocity (0, speed),
        // and the contact ends at once; the frame that follows lets the game handle it before the
        // caller looks.
        Engine.Contact(part, GameScenes.Floor, ContactPhase.Enter, part.transform.position, new Vector2(0f, speed));
        Engine.Contact(part, GameScenes.Floor, ContactPhase.Exit);
        Engine.Frame();
    }

    private static void CollectHearts()
    {
        // FindObjectsOfType returns an array, so hearts removed by a tap do not disturb the loop.
        foreach (HeartItem heart in Object.FindObjectsOfType<HeartItem>()) Tap(heart.transform.position);
    }

    [Fact]
    public void StartLoadsSavesAndSoundAndOpensTheSavedRoom()
    {
        // These preferences must start the game with music at -80 dB and effects at 0 dB.
        File.WriteAllLines(Path.Combine(dataPath, "preferences.txt"), new[] { "0", "1", "0" });
        game = StartGame();
        Assert.All(new[] { "rooms.dat", "items.dat", "bunnies.dat", "game.dat" }, f => Assert.True(File.Exists(Path.Combine(dataPath, f))));
        GameScenes.Mixer.GetFloat("musicVolume", out float music);
        GameScenes.Mixer.GetFloat("sfxVolume", out float sfx);
        Assert.Equal((-80f, 0f), (music, sfx));
        Assert.Equal(new[] { "Main", "Room1" }, Engine.LoadedScenes);
    }

    [Fact]
    public void ARoomPlaysItsMusicFramesTheCameraListsObjectivesAndGetsAnEgg()
    {
        game = StartGame();
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == AudioManager.MUSIC_GAME);
        Canvas canvas = game.currentSceneReferences.canvases[0];
        // PlaceAll then puts this canvas 1 unit in front of the main camera, scaled by 2 × 10 /
        // Screen.height.
        Assert.Equal((Camera.main, 1f), (canvas.worldCamera, canvas.planeDistance));
        // Room top 12 under a camera of size 10: the ceiling at max(12 - 10, 10) + 8.
        Assert.Equal((10f, 18f), (Camera.main.orthographicSize, GameScenes.Room.limits.ceiling.position.y));
        Transform list = Named<ScrollRect>(game.uiController, "List").content;
        // Reads each separator's Title text in list order, hidden rows included.
        Assert.Equal(new[] { "Hidden Toys 1/2", "Zone Bunnies 1/2" }, list.GetComponentsInChildren<RoomInfoListSeparator>(true).Select(h => Text(h, "Title")));
        Assert.True(GameScenes.Egg.gameObject.activeSelf);
    }

    [Fact]
    public void TheEggCracksOnlyOnceItHasLanded()
    {
        game = StartGame();
        EggInteraction egg = GameScenes.Egg;
        GameObject crack = Named<Transform>(egg, "Crack0").gameObject;
        Tap(egg.transform.position);
        Assert.False(crack.activeSelf);
        Engine.Run(2f);
        // After 2 s the egg rests at EggFinalPosition, and only then does a tap show the first
        // crack.
        Assert.Equal(EggInteraction.EggFinalPosition, egg.transform.position);
        Tap(egg.transform.position);
        Assert.True(crack.activeSelf);

        // The next egg, from a finished bunny, waits for its landing too.
        Bunny bunny = Hatch();
        // By Fall's hundredth rule, this speed deals exactly the bunny's total hearts: a bunny of
        // 10 hearts falls at 1000.
        Fall(bunny, game.GetTotalHeartsFromBunny(bunny) * 100f);
        CollectHearts();
        Tap(egg.transform.position);
        Assert.False(crack.activeSelf);
    }

    [Fact]
    public void HitsAndFallsDropHeartsSizedByValueThatShowWounds()
    {
        game = StartGame();
        Bunny bunny = Hatch();
        // A fall at 250 (2.5 damage) plus a bullet of damage 3. The expected result is two hearts
        // scaled 0.8 and 1, worth 5 collected hearts, the first wound shown and the second hidden,
        // and the first pain line played.
        Fall(bunny, 250f);
        GameObject shot = new GameObject("Bullet", typeof(Rigidbody2D), typeof(BoxCollider2D));
        shot.SetActive(false);
        // A hand-built bullet with an empty sound name and its own rigidbody as body, shot from
        // the origin with callbacks that do nothing.
        Make<DestroyOnHit>(shot, "damage", 3f, "soundFxName", "", "body", shot.GetComponent<Rigidbody2D>())
            .Shoot(Vector2.zero, (isPlayer, at, velocity) => { }, hit => { }, shot.transform);
        Engine.Frame();
        Engine.Contact(shot.GetComponent<Collider2D>(), bunny.colliders[0], ContactPhase.Enter, bunny.spine.transform.position);
        Engine.Frame();

        Assert.Equal(new[] { 0.8f, 1f }, Object.FindObjectsOfType<HeartItem>().Select(h => h.transform.localScale.x).OrderBy(x => x));
        CollectHearts();
        Assert.Equal(5, game.currentBunnyCollectedHearts);
        Assert.Equal(new[] { true, false }, bunny.damages.Select(d => d.gameObject.activeSelf));
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>().SelectMany(s => s.OneShots), o => o.clip.name == AudioManager.PAIN_LINES[0]);
    }

    [Fact]
    public void AFullBunnyBurstsIntoFeetAndAnEggThatGivesTheNextBunny()
    {
        game = StartGame();
        Bunny bunny = Hatch();
        int reward = game.GetFeetRewardFromBunny(bunny);
        // Levels are read before the fall so the found bunny's rise of one can be checked later.
        int[] levels = GameScenes.Bunnies.Select(b => game.bunniesData.GetLevel(b)).ToArray();
        Fall(bunny, game.GetTotalHeartsFromBunny(bunny) * 100f);
        CollectHearts();
        // A destroyed engine object compares equal to null, so Assert.False passes once the bunny
        // is gone.
        Assert.False(bunny);
        BunnyExplosion explosion = Object.FindObjectOfType<BunnyExplosion>();
        Assert.True(explosion.gameObject.activeSelf);
        Assert.Equal(0, game.bunniesData.GetHearts(bunny));
        Engine.Run(1.5f);
        // The game starts with 0 feet, so after 1.5 s feet equal the reward exactly, and the
        // explosion has switched off.
        Assert.Equal((reward, false), (Data.feet, explosion.gameObject.activeSelf));

        CrackEgg();
        Bunny found = game.GetBunnyPrefabWithCodeName(Data.currentBunnyCodeName);
        int before = levels[Array.IndexOf(GameScenes.Bunnies, found)];
        Assert.Equal(before + 1, game.bunniesData.GetLevel(found));
        // "You discovered" only when the bunny's level was 0 before cracking.
        Assert.Equal(before == 0 ? "You discovered" : "You found another", Text(game.bunniesController.newBunnyPanel, "Title"));
        GameScenes.NewBunnyCloseButton.onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Equal(found.codeName, game.currentBunny.codeName);
        Assert.Equal((Vector3)GameScenes.Room.defaultPosition, game.currentBunny.transform.position);
    }

    [Fact]
    public void FeetCountersShowChangesAndPayingNeverGoesBelowZero()
    {
        game = StartGame();
        Transform ui = game.uiController.transform;
        game.CreateFeet(7, Vector3.zero);
        Engine.Run(1.5f);
        Assert.Equal(("7", "+7"), (Text(ui, "Feet"), Text(ui, "Added")));
        // Paying 8 out of 7 fails and leaves the 7 untouched.
        Assert.False(game.Pay(8));
        Assert.Equal(7, Data.feet);
        Engine.Run(6f);
        Assert.True(game.Pay(5));
        // After the 6 s wait the notice has hidden, so it shows -5 alone instead of summing with
        // +7; 7 - 5 leaves 2.
        Assert.Equal(("2", "-5"), (Text(ui, "Feet"), Text(ui, "Added")));
        game.ChangeFeet(-10);
        // 2 - 10 stops at 0.
        Assert.Equal(0, Data.feet);
    }

    [Fact]
    public void TheSpeedupPanelSellsAHeartsBoostOrFinishesTheBunny()
    {
        game = StartGame();
        Bunny bunny = Hatch();
        int reward = game.GetFeetRewardFromBunny(bunny);
        game.ChangeFeet(100);
        Click(game.uiController, "EggSpeedupButton");
        Engine.Run(0.3f);
        Click(GameScenes.Speedup, "Close");
        Engine.Run(0.3f);
        // Closing the panel charges nothing: feet stay at 100.
        Assert.Equal((false, 100), (GameScenes.Speedup.gameObject.activeSelf, Data.feet));
        Click(game.uiController, "EggSpeedupButton");
        Engine.Run(0.3f);
        Click(GameScenes.Speedup, "HalfAnHour");
        // Half an hour costs 5 feet; the boost time still reads 0 at this point.
        Assert.Equal((95, 0f), (Data.feet, Data.heartsBoostTimeInSeconds));
        Engine.Run(1.2f);
        // By 1.2 s later the boost time reads between 59 and 60.
        Assert.InRange(Data.heartsBoostTimeInSeconds, 59f, 60f);
        Fall(bunny, 100f);
        CollectHearts();
        // A fall worth 1 damage under the boost yields 2 collected hearts.
        Assert.Equal(2, game.currentBunnyCollectedHearts);

        int cost = int.Parse(Text(Named<Button>(GameScenes.Speedup, "Finish"), "Cost"));
        Click(GameScenes.Speedup, "Finish");
        Assert.Null(game.currentBunny);
        Engine.Run(1.5f);
        // The Finish price is read from its Cost text. Finishing removes the bunny, and 1.5 s
        // later feet are 95 - cost + reward.
        Assert.Equal(95 - cost + reward, Data.feet);
    }

    [Fact]
    public void ARestartKeepsFeetUnlocksTheRoomAndTheBunnyWithItsLevel()
    {
        game = StartGame();
        Bunny bunny = Hatch();
        // The 3 is the hearts from the fall at 300 just below.
        var saved = (bunny.codeName, game.bunniesData.GetLevel(bunny), 3);
        Fall(bunny, 300f);
        CollectHearts();
        game.ChangeFeet(12);
        game.UnlockItem(ItemCodeName.FEATHER, Vector3.zero, Vector3.zero);
        game.roomsLockedData.Unlock((int)RoomCodeName.ROOM_2);
        game.roomsLockedData.Save();
        // With Room2 unlocked and map page 1 chosen, the next start is expected to open Room2.
        Singleton<PlayerPrefManager>.Instance.SetCurrentMapPage(1);

        // The test's data folder survives this reset, so the second StartGame reads what the first
        // one saved.
        Engine.Reset();
        game = StartGame();
        Assert.Equal(new[] { "Main", "Room2" }, Engine.LoadedScenes);
        Assert.Equal(12, Data.feet);
        Assert.True(game.itemsLockedData.IsUnlocked((int)ItemCodeName.FEATHER));
        Assert.Equal(saved, (game.currentBunny.codeName, game.bunniesData.GetLevel(game.currentBunny), game.currentBunnyCollectedHearts));
    }

    [Fact]
    public void TheDebugPanelTogglesResetsAndAddsFeet()
    {
        game = StartGame();
        DebugUIController debug = GameScenes.DebugUI;
        GameObject panel = Named<Transform>(debug, "DebugPanel").gameObject;
        Assert.False(panel.activeSelf);
        Click(debug, "Toggle");
        Assert.True(panel.activeSelf);
        Click(debug, "AddFeet");
        Engine.Run(1.5f);
        // AddFeet gives 100 feet, counted once 1.5 s have passed.
        Assert.Equal(100, Data.feet);

        Bunny locked = GameScenes.Bunnies[1];
        game.UnlockItem(ItemCodeName.FEATHER, Vector3.zero, Vector3.zero);
        game.LevelUpBunny(locked);
        game.roomsLockedData.Unlock((int)RoomCodeName.ROOM_2);
        (Data.tutorialStep, Data.openedShop) = (3, true);
        foreach (string button in new[] { "ResetItems", "ResetBunnies", "ResetRooms", "ResetTutorial" }) Click(debug, button);
        Assert.False(game.itemsLockedData.IsUnlocked((int)ItemCodeName.FEATHER) || game.bunniesData.IsUnlocked(locked));
        Assert.False(game.roomsLockedData.IsUnlocked((int)RoomCodeName.ROOM_2));
        // After the resets, the unlocked bunny is back to level 0 and the first bunny to level 1.
        // The tutorial step is 0, the shop is unopened, and the app has been asked to quit.
        Assert.Equal((0, 1, 0, false), (game.bunniesData.GetLevel(locked), game.bunniesData.GetLevel(GameScenes.Bunnies[0]), Data.tutorialStep, Data.openedShop));
        Assert.True(Application.QuitCalled);
    }

    [Fact]
    public void AnEyeLooksTowardTheBunnyOnceThereIsOne()
    {
        game = StartGame();
        GameObject eye = new GameObject("Eye");
        eye.SetActive(false);
        Make<EyeMovement>(eye);
        eye.SetActive(true);
        Engine.Run(0.1f);
        // With no bunny yet, the eye stays at the origin.
        Assert.Equal(Vector3.zero, eye.transform.position);
        Hatch();
        // Once a bunny exists, the eye sits 0.5 units from the origin and below it.
        Assert.Equal(0.5f, eye.transform.position.magnitude, 3);
        Assert.True(eye.transform.position.y < 0);
    }

    [Fact]
    public void BunnyRulesRiseWithTheLevelNeverReachZeroAndReadTheSavedLevel()
    {
        game = StartGame();
        Bunny bunny = GameScenes.Bunnies[1];
        int cost = game.GetBunnycostInFeet(bunny);
        // Bunnies[1] starts locked: its colour is black and its cost in feet is above zero.
        Assert.Equal(Color.black, game.GetColorForBunny(bunny));
        game.LevelUpBunny(bunny);
        game.LevelUpBunny(bunny);
        // For both rules, level 0 is still positive and values rise from level 1 to 2 to 3. Level
        // -1 gives the same value as the saved level, which is 2 after the two level-ups.
        foreach (Func<Bunny, int, int> rule in new Func<Bunny, int, int>[] { game.GetTotalHeartsFromBunny, game.GetFeetRewardFromBunny })
            Assert.True(0 < rule(bunny, 0) && rule(bunny, 1) < rule(bunny, 2) && rule(bunny, 2) == rule(bunny, -1) && rule(bunny, 2) < rule(bunny, 3));
        Assert.True(game.GetBunnycostInFeet(bunny) > cost && cost > 0 && game.GetColorForBunny(bunny) != Color.black);
    }
}
