/*
 * Connects main-scene buttons to panels that earlier builders already made, finding several of
 * those panels by name, and builds the settings and screenshot dialogs. It depends on order:
 * BunniesController must already be on the UI canvas, and the RoomLockedPopup, the RoomInfoButton
 * bar and the ItemAnimation must exist. MapButton must be set, and ShopLoading must come from the
 * shop builder, because all of these are read here. The final pass gives a Close button to each
 * popup that still lacks one, so it has to run after every dialog is made.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's buttons that open the bunny collection, the objectives, the settings and the
/// screenshot panel; the settings and screenshot panels; the bunny info popup's way to the map, the
/// item popup's share button, and the close buttons of the popups.
/// </summary>
public static partial class GameScenes
{
    public static Button BunniesButton, BunniesTutorialClose, ObjectivesButton, RoomLockedButton, RoomLockedMap, ItemShare;
    public static Button SettingsButton, Help, Privacy, Terms, CreditsButton, SkipTutorial;
    public static Button CameraButton, ScreenshotShare, ScreenshotCancel;
    public static SettingsPanel Settings;
    public static ToggleSwitch MusicSwitch, SfxSwitch;
    public static ScreenshotPanel Screenshot;

    private static void BuildPanels(Transform ui)
    {
        BunniesController bunnies = ui.GetComponent<BunniesController>();
        BunniesButton = Btn(ui, "BunniesButton");
        BunniesButton.onClick.AddListener(bunnies.panel.Show);
        // The tutorial dialog is looked up by name inside the collection panel, not read from a
        // field of the panel.
        PopupDialog tutorial = Named<PopupDialog>(bunnies.panel.transform, "Tutorial");
        (BunniesTutorialClose = Btn(tutorial.transform, "Close")).onClick.AddListener(tutorial.Hide);

        BunnyInfoController info = bunnies.infoPopupDialog;
        PopupDialog roomLocked = Named<PopupDialog>(ui, "RoomLockedPopup");
        // The bunny info popup's RoomLocked object is a plain panel. Adding a Button makes the
        // whole panel a control that opens the room-locked popup.
        RoomLockedButton = Named<Transform>(info.transform, "RoomLocked").gameObject.AddComponent<Button>();
        RoomLockedButton.onClick.AddListener(roomLocked.Show);
        RoomLockedMap = Btn(roomLocked.transform, "Map");
        RoomLockedMap.onClick.AddListener(info.CloseAndOpenMap);

        // The progress bar named RoomInfoButton gains a Button in the same way, so tapping the bar
        // opens the objectives. Passing true lets GetComponentInChildren find the
        // RoomInfoController even on an inactive object.
        ObjectivesButton = Named<ProgressBar>(ui, "RoomInfoButton").gameObject.AddComponent<Button>();
        ObjectivesButton.onClick.AddListener(ui.GetComponentInChildren<RoomInfoController>(true).Show);

        ItemAnimation newItem = ui.GetComponentInChildren<ItemAnimation>(true);
        ItemShare = Btn(newItem.transform, "Share");
        ItemShare.onClick.AddListener(newItem.OnPressedShare);

        Settings = Dialog<SettingsPanel>(ui, "SettingsPanel");
        Transform p = Settings.transform;
        MusicSwitch = Switch(p, "Music");
        SfxSwitch = Switch(p, "SFX");
        MusicSwitch.onValueChanged.AddListener(Settings.OnSwitchedMusic);
        SfxSwitch.onValueChanged.AddListener(Settings.OnSwitchedSFX);
        PopupDialog credits = Dialog<PopupDialog>(ui, "CreditsPopup");
        (Help = Btn(p, "Help")).onClick.AddListener(Settings.OpenHelpAndSupport);
        (Privacy = Btn(p, "Privacy")).onClick.AddListener(Settings.OpenPrivacy);
        (Terms = Btn(p, "Terms")).onClick.AddListener(Settings.OpenTermsOfServices);
        (CreditsButton = Btn(p, "Credits")).onClick.AddListener(Settings.OpenCredits);
        (SkipTutorial = Btn(p, "SkipTutorial")).onClick.AddListener(Settings.SkipTutorial);
        // skipTutorialButtonGO is given the button's GameObject rather than the Button component.
        // The two switches, by contrast, are passed as components.
        Set(Settings, ("musicSwitch", MusicSwitch), ("sfxSwitch", SfxSwitch), ("skipTutorialButtonGO", SkipTutorial.gameObject),
            ("helpAndSupportURL", "https://www.game.example/help"), ("privacyURL", "https://www.game.example/privacy"),
            ("termsOfServicesURL", "https://www.game.example/terms"), ("creditsPopup", credits));
        (SettingsButton = Btn(ui, "SettingsButton")).onClick.AddListener(Settings.Show);

        // Left inactive, as its own Start does not hide it; the camera button turns it on.
        Screenshot = Dialog<ScreenshotPanel>(ui, "ScreenshotPanel");
        Screenshot.gameObject.SetActive(false);
        p = Screenshot.transform;
        (ScreenshotShare = Btn(p, "Share")).onClick.AddListener(Screenshot.OnClickedShare);
        (ScreenshotCancel = Btn(p, "Cancel")).onClick.AddListener(Screenshot.OnClickedCancel);
        (CameraButton = Btn(ui, "CameraButton")).onClick.AddListener(Screenshot.TakeScreenshotAndShow);
        // disableItems lists the info panels and five HUD buttons. Because MapButton is among
        // them, this method must run after BuildMain has placed the map button.
        Set(Screenshot, ("screenshotImage", Child(p, "Shot", typeof(RectTransform), typeof(RawImage)).GetComponent<RawImage>()),
            ("flash", Img(p, "Flash")), ("disableItems", new[] { ui.GetComponentInChildren<InfoPanels>(true).gameObject, MapButton.gameObject,
                BunniesButton.gameObject, ObjectivesButton.gameObject, SettingsButton.gameObject, CameraButton.gameObject }));

        // Every popup without its own way out gets a close button wired to its Hide. The shop's
        // loading dialog has none: it closes itself once the store answers (see ShopPanel).
        foreach (PopupDialog dialog in ui.GetComponentsInChildren<PopupDialog>(true))
        {
            // A dialog counts as already closable only if it has a Button named Close whose parent
            // is the dialog itself. A Close deeper down, for example in a nested tutorial, does
            // not stop a new one from being added. The screenshot panel is excluded although it
            // has no Close, because Cancel serves it.
            if (dialog != Screenshot && dialog != ShopLoading
                && !Array.Exists(dialog.GetComponentsInChildren<Button>(true), b => b.name == "Close" && b.transform.parent == dialog.transform))
            {
                // The search includes inactive dialogs, so hidden popups get their Close too.
                // Nothing positions the new button, so it stays at the dialog's anchor.
                Btn(dialog.transform, "Close").onClick.AddListener(dialog.Hide);
            }
        }
    }

    private static T Named<T>(Transform root, string name) where T : Component
    {
        // Returns the first match in hierarchy order, inactive objects included. If nothing
        // matches it returns null, and the callers above would then throw on .transform or
        // .gameObject.
        return Array.Find(root.GetComponentsInChildren<T>(true), c => c.name == name);
    }

    private static ToggleSwitch Switch(Transform parent, string name)
    {
        Button button = Btn(parent, name);
        // The knob moves between x -20 and x 20 inside the switch. The ToggleSwitch is given the
        // same button it sits on.
        return Add<ToggleSwitch>(button.gameObject, ("button", button), ("knob", Panel(button.transform, "Knob").transform),
            ("offPosition", new Vector2(-20f, 0f)), ("onPosition", new Vector2(20f, 0f)));
    }
}
