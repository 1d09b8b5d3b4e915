/*
 * Tests the map scene: opening it from a room, paging, buying and entering a room, locked and
 * coming-soon pages, and reopening on the saved page after a restart. Click invokes a button and
 * runs 0.1 seconds. Music names the clip of the first AudioSource that is playing and looping.
 * Shown uses activeInHierarchy, so a child of a hidden parent counts as hidden.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MapTests : EngineTest
{
    private static void Click(UnityEngine.UI.Button button)
    {
        button.onClick.Invoke();
        Engine.Run(0.1f);
    }

    private static string Music()
    {
        return GameScenes.Audio.GetComponents<AudioSource>().First(s => s.isPlaying && s.loop).clip.name;
    }

    private static bool Shown(Component c)
    {
        return c.gameObject.activeInHierarchy;
    }

    [Fact]
    public void OpenMapBuyTheNextRoomEnterItAndGoBack()
    {
        GameController game = StartGame();
        // With 60 feet, buying the 50-feet room on page 1 leaves 10.
        game.ChangeFeet(60);

        Click(GameScenes.MapButton);
        // Main stays loaded next to Map. The room is unset, map music plays, and the map and
        // backpack buttons are hidden.
        Assert.Equal(new[] { "Main", "Map" }, Engine.LoadedScenes);
        Assert.Null(game.currentRoom);
        Assert.Equal(AudioManager.MUSIC_MAP, Music());
        Assert.Equal("1/2", GameScenes.MapBunnies.text);
        Assert.True(Shown(GameScenes.MapEnter));
        Assert.False(Shown(GameScenes.MapButton) || Shown(GameScenes.BackpackButton));

        Click(GameScenes.MapNext);
        // Paging is saved through PlayerPrefManager.
        Assert.Equal(1, Singleton<PlayerPrefManager>.Instance.GetCurrentMapPage());
        Assert.True(Shown(GameScenes.MapBuy) && !Shown(GameScenes.MapEnter));
        Assert.Equal("50", GameScenes.MapCost.text);

        RoomUnlockAnimation unlock = GameScenes.MapPages[1].GetComponentInChildren<RoomUnlockAnimation>();
        ParticleSystem fireflies = unlock.GetComponentsInChildren<ParticleSystem>(true)[0];
        Click(GameScenes.MapBuy);
        Assert.Equal(10, game.gameDataSerializer.GetData().feet);
        Assert.True(Shown(GameScenes.MapEnter) && !Shown(GameScenes.MapBuy));
        // A second serializer is built on an inactive object so that its file path is set before
        // it activates. Loading it shows the purchase reached the rooms file.
        GameObject data = new GameObject();
        data.SetActive(false);
        LockedDataSerializer saved = Make<LockedDataSerializer>(data, "filePath", "rooms.dat");
        data.SetActive(true);
        saved.Load();
        Assert.True(saved.IsUnlocked((int)RoomCodeName.ROOM_2));
        // Ten seconds later, the unlock animation has played the fireflies once and turned the
        // page image white.
        Engine.Run(10f);
        Assert.Equal(1, fireflies.PlayCount);
        Assert.Equal(Color.white, GameScenes.MapPages[1].GetComponent<UnityEngine.UI.Image>().color);

        // Entering loads Room2 next to Main, makes it the current room, switches to game music and
        // brings both buttons back.
        Click(GameScenes.MapEnter);
        Assert.Equal(new[] { "Main", "Room2" }, Engine.LoadedScenes);
        Assert.Equal("Room2", game.currentSceneReferences.sceneName);
        Assert.Same(GameScenes.Room, game.currentRoom);
        Assert.Equal(AudioManager.MUSIC_GAME, Music());
        Assert.True(Shown(GameScenes.MapButton) && Shown(GameScenes.BackpackButton));

        Click(GameScenes.MapButton);
        // Going back to the map reopens it on page 1, the page it was left on.
        Assert.Equal(new[] { "Main", "Map" }, Engine.LoadedScenes);
        Assert.Null(game.currentRoom);
        Assert.Equal(1, GameScenes.MapSnap.CurrentPage);
    }

    [Fact]
    public void LockedPagesOfferBuyOnlyAfterThePreviousRoomAndLaterPagesAreComingSoon()
    {
        GameController game = StartGame();
        Click(GameScenes.MapButton);

        Click(GameScenes.MapNext);
        // Without the extra feet given in the test above, Buy leaves ROOM_2 locked and the page
        // still offers Buy.
        Click(GameScenes.MapBuy);
        Assert.False(game.roomsLockedData.IsUnlocked((int)RoomCodeName.ROOM_2));
        Assert.True(Shown(GameScenes.MapBuy) && !Shown(GameScenes.MapEnter));

        // Page 2's room needs the Garden first, so neither Buy nor Enter is shown, only the
        // requirement.
        Click(GameScenes.MapNext);
        Assert.Equal("0/1", GameScenes.MapBunnies.text);
        Assert.True(!Shown(GameScenes.MapBuy) && !Shown(GameScenes.MapEnter));
        Assert.Equal("Requires: Garden Unlocked", GameScenes.MapRequires.text);

        // Page 3 is the last page: every control is hidden, ComingSoon is shown and Next is
        // disabled.
        Click(GameScenes.MapNext);
        Assert.False(Shown(GameScenes.MapBunnies) || Shown(GameScenes.MapBuy) || Shown(GameScenes.MapEnter) || Shown(GameScenes.MapRequires));
        Assert.True(GameScenes.MapPages[3].GetComponentsInChildren<TMP_Text>(true).Single(t => t.name == "ComingSoon").gameObject.activeSelf);
        Assert.False(GameScenes.MapNext.interactable);

        Click(GameScenes.MapPrev);
        Assert.Equal(2, Singleton<PlayerPrefManager>.Instance.GetCurrentMapPage());
        Assert.True(GameScenes.MapNext.interactable);
    }

    [Fact]
    public void ARestartOpensTheMapOnTheSavedPageWhenItsRoomIsLocked()
    {
        StartGame();
        Click(GameScenes.MapButton);
        Click(GameScenes.MapNext);
        Click(GameScenes.MapNext);

        // The engine is reset but dataPath is kept, so the saved page and data outlive the
        // restart. The game then reopens on the map at page 2 with map music.
        Engine.Reset();
        Engine.persistentDataPath = dataPath;
        StartGame();

        Assert.Equal(new[] { "Main", "Map" }, Engine.LoadedScenes);
        Assert.Equal(2, GameScenes.MapSnap.CurrentPage);
        Assert.Equal(AudioManager.MUSIC_MAP, Music());
        Assert.True(Shown(GameScenes.MapRequires));
    }
}
