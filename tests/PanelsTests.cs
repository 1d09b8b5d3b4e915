/*
 * Walks the UI panels: the bunny collection, the close button of every popup, room objectives,
 * settings and screenshot sharing. Click asserts the button is visible before invoking it, then
 * runs 0.3 seconds, so clicking a hidden button fails the test. Label and Button find a child by
 * name, inactive children included. NativeShare.Shares records each share and is cleared before
 * the tests that count shares.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelsTests : EngineTest
{
    private static void Click(Button button)
    {
        Assert.True(Shown(button));
        button.onClick.Invoke();
        Engine.Run(0.3f);
    }

    private static string Label(Component root, string name)
    {
        return root.GetComponentsInChildren<TMP_Text>(true).First(t => t.name == name).text;
    }

    private static Button Button(Component root, string name)
    {
        return root.GetComponentsInChildren<Button>(true).First(b => b.name == name);
    }

    private static bool Shown(Component c)
    {
        return c.gameObject.activeInHierarchy;
    }

    [Fact]
    public void CollectionShelvesInfoBuyReviveShareAndMap()
    {
        NativeShare.Shares.Clear();
        GameController game = StartGame();
        BunnyCollectionPanel panel = game.bunniesController.panel;
        BunnyInfoController info = game.bunniesController.infoPopupDialog;
        Click(GameScenes.BunniesButton);
        Transform content = panel.GetComponentInChildren<RoomItemGroup>().transform.parent;
        // Each child of the content is either a room header, giving its room name, or a row of
        // bunny slots, giving their full names joined by spaces. Cellar has no bunny row after it.
        string[] rows = content.Cast<Transform>().Select(row => row.GetComponent<RoomItemGroup>() is RoomItemGroup g ? g.roomNameText.text
            : string.Join(" ", row.GetComponentsInChildren<BunnyListItem>().Select(s => s.bunny.fullName))).ToArray();
        Assert.Equal(new[] { "Bunny Room", "Fluffy Spotty", "Garden", "Stripy", "Attic", "Curly", "Cellar" }, rows);
        Assert.Equal("1/4", Label(panel, "Found"));
        // Opening the collection sets openedBunnyList in the saved data.
        Assert.True(game.gameDataSerializer.GetData().openedBunnyList);
        Click(GameScenes.BunniesTutorialClose);

        // The slots come in shelf order: Fluffy, Spotty, Stripy, Curly.
        BunnyListItem[] slots = content.GetComponentsInChildren<BunnyListItem>();
        Click(slots[1].GetComponent<Button>());
        Assert.Equal("Spotty", Label(info, "Name"));
        Assert.Equal("20", Label(info, "Cost"));
        // Spotty is not owned, so it offers Buy but not Revive or Share. At a cost of 20, 25 feet
        // leaves 5.
        Assert.False(Shown(Button(info, "Revive")) || Shown(Button(info, "Share")));
        game.ChangeFeet(25);
        Click(Button(info, "Buy"));
        Assert.Equal(5, game.gameDataSerializer.GetData().feet);
        Assert.True(game.bunniesController.newBunnyPanel.IsShown());
        Assert.False(info.IsShown() || panel.IsShown());
        Click(GameScenes.NewBunnyCloseButton);
        Assert.Equal("2/4", Label(panel, "Found"));
        // The bought bunny takes the place of the egg that waited in the room.
        Assert.Equal((BunnyCodeName.BUNNY_2, false), (game.currentBunny.codeName, GameScenes.Egg.gameObject.activeSelf));

        Click(GameScenes.BunniesButton);
        // On the second opening the tutorial is not shown again.
        Assert.False(Shown(GameScenes.BunniesTutorialClose));
        // Fluffy is owned: no Buy and no room-locked button. Sharing gives text and an image file,
        // and Revive makes BUNNY_1 the current bunny.
        Click(slots[0].GetComponent<Button>());
        Assert.False(Shown(Button(info, "Buy")) || Shown(GameScenes.RoomLockedButton));
        Click(Button(info, "Share"));
        Engine.Run(0.2f);
        Assert.Equal("Look at my Bunnywith Fluffy!", NativeShare.Shares.Single().text);
        Assert.True(File.Exists(NativeShare.Shares[0].filePath));
        Click(Button(info, "Revive"));
        Assert.Equal(BunnyCodeName.BUNNY_1, game.currentBunny.codeName);

        Click(GameScenes.BunniesButton);
        // Stripy's room is locked. Its room-locked popup leads to the map, which loads Map and
        // closes both panels.
        Click(slots[2].GetComponent<Button>());
        Click(GameScenes.RoomLockedButton);
        Click(GameScenes.RoomLockedMap);
        Assert.Equal(new[] { "Main", "Map" }, Engine.LoadedScenes);
        Assert.False(info.IsShown() || panel.IsShown());
    }

    /// <summary>Closes the dialog by its own close button, which has to be in sight.</summary>
    private static void Close(PopupDialog dialog)
    {
        // Only direct children named Close are searched.
        Click(dialog.transform.Cast<Transform>().First(t => t.name == "Close").GetComponent<Button>());
        Assert.False(dialog.IsShown() || Shown(dialog));
    }

    [Fact]
    public void EveryPopupOpenedByItsButtonClosesByAVisibleButton()
    {
        GameController game = StartGame();
        PopupDialog Dialog(string name) => game.uiController.GetComponentsInChildren<PopupDialog>(true).First(d => d.name == name);
        Click(GameScenes.SettingsButton);
        Click(GameScenes.CreditsButton);
        Close(Dialog("CreditsPopup"));
        Close(GameScenes.Settings);

        Click(GameScenes.ShopButton);
        Close(GameScenes.ShopTutorial);
        Close(GameScenes.Shop);
        // Closing the shop clears the UI animator's inShop flag.
        Assert.False(game.uiController.GetComponent<Animator>().Bools["inShop"]);

        BunnyCollectionPanel bunnies = game.bunniesController.panel;
        Click(GameScenes.BunniesButton);
        Close(Dialog("Tutorial"));
        // Slot 2 is Stripy, whose room is locked, so the info offers the room-locked button.
        Click(bunnies.GetComponentsInChildren<BunnyListItem>()[2].GetComponent<Button>());
        Click(GameScenes.RoomLockedButton);
        Close(Dialog("RoomLockedPopup"));
        Close(game.bunniesController.infoPopupDialog);
        Close(bunnies);

        Click(GameScenes.ObjectivesButton);
        Close(Dialog("RoomInfoPopup"));

        WeaponsPanel items = Named<WeaponsPanel>(game.uiController, "WeaponsPanel");
        Click(GameScenes.BackpackButton);
        Close(items.GetComponentsInChildren<PopupDialog>().Last());
        Click(items.GetComponentsInChildren<WeaponListItem>().First(i => i.item.codeName == ItemCodeName.FEATHER).GetComponent<Button>());
        // Feather is locked, so its info offers the Locked button that opens ItemLockedPopup.
        Click(Button(game.weaponsController.itemInfoController, "Locked"));
        Close(Dialog("ItemLockedPopup"));
        Close(game.weaponsController.itemInfoController);
        Close(items);
    }

    /// <summary>
    /// Each row yields its first text. A RoomInfoListItem row also gets " +" when its Unlocked
    /// child is active and " -" when it is not, while header rows get no suffix.
    /// </summary>
    private static string[] Objectives()
    {
        return UnityEngine.Object.FindObjectOfType<RoomInfoController>().GetComponentInChildren<ScrollRect>(true).content.Cast<Transform>()
            .Select(row => row.GetComponentInChildren<TMP_Text>(true).text + (row.GetComponent<RoomInfoListItem>() == null ? ""
            : row.Cast<Transform>().First(t => t.name == "Unlocked").gameObject.activeSelf ? " +" : " -")).ToArray();
    }

    [Fact]
    public void ObjectivesListToysAndBunniesWithCountsAndOneBar()
    {
        GameController game = StartGame();
        Click(GameScenes.ObjectivesButton);
        Assert.True(UnityEngine.Object.FindObjectOfType<RoomInfoController>().IsShown());
        Image bar = GameScenes.ObjectivesButton.GetComponentsInChildren<Image>().First(i => i.name == "Fill");
        Assert.Equal(new[] { "Hidden Toys 1/2", "\"Ready to swing\" +", "\"Something up there tickles\" -",
            "Zone Bunnies 1/2", "Bunnywith Fluffy +", "Bunnywith Spotty -" }, Objectives());
        // The bar counts toys and bunnies together: 1 of 2 toys plus 1 of 2 bunnies is 2 of 4, or
        // 0.5. Unlocking the feather makes it 3 of 4, or 0.75.
        Assert.Equal(0.5f, bar.fillAmount);
        game.UnlockItem(ItemCodeName.FEATHER, Vector3.zero, Vector3.zero);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "Hidden Toys 2/2", "\"Something up there tickles\" +" }, Objectives().Where((row, n) => n == 0 || n == 2));
        Assert.Equal(0.75f, bar.fillAmount);
    }

    [Fact]
    public void SettingsSwitchesSavedAndAppliedLinksAndCredits()
    {
        StartGame();
        Click(GameScenes.SettingsButton);
        Assert.True(GameScenes.Settings.IsShown());
        RectTransform knob = (RectTransform)GameScenes.MusicSwitch.transform.Cast<Transform>().First();
        // The switch's first child is its knob, at x = 20 when the switch is on.
        Assert.Equal(new Vector2(20f, 0f), knob.anchoredPosition);
        Click(GameScenes.MusicSwitch.GetComponent<Button>());
        Click(GameScenes.SfxSwitch.GetComponent<Button>());
        Click(GameScenes.SfxSwitch.GetComponent<Button>());
        // Music was toggled once, so its knob sits at -20 and the mixer's musicVolume is -80. Sfx
        // was toggled twice and is back at 0, and the settings are written to preferences.txt in
        // dataPath.
        Assert.Equal(new Vector2(-20f, 0f), knob.anchoredPosition);
        GameScenes.Mixer.GetFloat("musicVolume", out float music);
        GameScenes.Mixer.GetFloat("sfxVolume", out float sfx);
        Assert.Equal((-80f, 0f), (music, sfx));
        Assert.Equal(new[] { "0", "1", "0" }, File.ReadAllLines(Path.Combine(dataPath, "preferences.txt")));

        Click(GameScenes.Help);
        Click(GameScenes.Privacy);
        Click(GameScenes.Terms);
        // Help, Privacy and Terms each open their own link, in click order.
        Assert.Equal(new[] { "https://www.game.example/help", "https://www.game.example/privacy", "https://www.game.example/terms" }, Application.OpenedURLs);
        Click(GameScenes.CreditsButton);
        Assert.True(UnityEngine.Object.FindObjectsOfType<PopupDialog>().First(d => d.name == "CreditsPopup").IsShown());
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>()[2].OneShots, o => o.clip.name == AudioManager.BUTTON_PRESS);
    }

    [Fact]
    public void ScreenshotHidesTheUiFlashesSharesOrCancelsAndTheItemIsShared()
    {
        NativeShare.Shares.Clear();
        StartGame();
        GameScenes.CameraButton.onClick.Invoke();
        // The UI stays hidden for the frame of the click and the frame after, then comes back with
        // the screenshot popup.
        Assert.False(GameScenes.MapButton.gameObject.activeSelf);
        Engine.Frame();
        Assert.False(GameScenes.MapButton.gameObject.activeSelf);
        Engine.Frame();
        Assert.True(GameScenes.MapButton.gameObject.activeSelf && GameScenes.CameraButton.gameObject.activeSelf);
        Assert.True(GameScenes.Screenshot.IsShown());
        Image flash = GameScenes.Screenshot.GetComponentsInChildren<Image>(true).First(i => i.name == "Flash");
        // The flash shows with the camera sound and is gone after two seconds.
        Assert.True(flash.gameObject.activeSelf);
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>()[2].OneShots, o => o.clip.name == AudioManager.CAMERA_FLASH);
        Engine.Run(2f);
        Assert.False(flash.gameObject.activeSelf);
        Click(GameScenes.ScreenshotShare);
        // A screenshot share carries no text, only the image file, and sharing closes the popup.
        Assert.Null(NativeShare.Shares.Single().text);
        Assert.True(File.Exists(NativeShare.Shares[0].filePath));
        Assert.False(GameScenes.Screenshot.IsShown());

        Click(GameScenes.CameraButton);
        Engine.Run(2f);
        // Cancelling closes the popup without adding a share.
        Click(GameScenes.ScreenshotCancel);
        Assert.False(GameScenes.Screenshot.IsShown());
        Assert.Single(NativeShare.Shares);

        GameScenes.Game.UnlockItem(ItemCodeName.FEATHER, Vector3.zero, Vector3.zero);
        Engine.Run(1.5f);
        Click(GameScenes.ItemShare);
        // The unlocked item's popup shares a line naming the item, recorded as the second share.
        Assert.Equal("I found a Feather!", NativeShare.Shares[1].text);
        Assert.True(File.Exists(NativeShare.Shares[1].filePath));
    }
}
