/*
 * Registers and builds the map scene, where four room pages sit in a horizontal snapping scroll
 * and one MapController handles the arrows, Enter, Buy and the cost, count and requirement texts.
 * Room3 is registered here as well and is built by the shared room builder, like the other rooms.
 * The map's objects are made inactive, given their fields and listeners, and only switched on by
 * the closing Activate call. The static fields let a host reach each control once the scene has
 * loaded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The "Map" scene: one page per room in a snapping row, the arrows, the bunny count, Enter, Buy
/// and the "requires" text; and "Room3", a room like the others.
/// </summary>
public static partial class GameScenes
{
    public static Button MapButton, MapNext, MapPrev, MapEnter, MapBuy;
    public static TMP_Text MapBunnies, MapCost, MapRequires;
    public static RoomButton[] MapPages;
    public static HorizontalScrollSnap MapSnap;

    private static void RegisterMap()
    {
        // Registration only stores the builder. The objects are made when the engine loads the
        // scene, and by then Register has already made the prefabs.
        Engine.RegisterScene("Map", BuildMap);
        Engine.RegisterScene("Room3", () => BuildRoom("Room3"));
    }

    private static Button OpenMapButton(Transform ui, UIController uiController)
    {
        Button button = Btn(ui, "MapButton");
        button.onClick.AddListener(uiController.OpenMap);
        return button;
    }

    private static void BuildMap()
    {
        GameObject canvas = Root("MapCanvas", typeof(RectTransform), typeof(Canvas));
        Transform ui = canvas.transform;
        // SceneReferences lists this scene's single canvas under the name "Map", the same name the
        // scene is registered under.
        Add<SceneReferences>(Root("SceneReferences"), ("canvases", new[] { canvas.GetComponent<Canvas>() }), ("sceneName", "Map"));

        GameObject pages = Panel(ui, "Pages");
        MapSnap = pages.AddComponent<HorizontalScrollSnap>();
        // The pages follow room code names 1 to 4, the same order as the room entries in the main
        // scene. So page index 0 is ROOM_1 and index 3 is ROOM_4.
        MapPages = new[] { Page(pages.transform, RoomCodeName.ROOM_1), Page(pages.transform, RoomCodeName.ROOM_2),
            Page(pages.transform, RoomCodeName.ROOM_3), Page(pages.transform, RoomCodeName.ROOM_4) };

        GameObject count = Panel(ui, "EggsCount");
        MapBunnies = Text(count.transform, "Count");
        MapNext = Btn(ui, "Next");
        MapPrev = Btn(ui, "Prev");
        MapEnter = Btn(ui, "Enter");
        MapBuy = Btn(ui, "Buy");
        MapCost = Text(MapBuy.transform, "Cost");
        MapRequires = Text(ui, "Requires");

        // The controller gets the same array that MapPages exposes, so the static field and the
        // controller refer to the same RoomButton objects.
        MapController map = Add<MapController>(canvas, ("roomButtons", MapPages), ("horizontalScrollSnap", MapSnap), ("missingItemSprite", new Sprite()),
            ("eggsCountGO", count), ("eggsCountText", MapBunnies), ("nextButton", MapNext), ("prevButton", MapPrev),
            ("requiresPrevRoomFirstText", MapRequires), ("enterButton", MapEnter), ("purchaseButton", MapBuy), ("purchaseButtonCostText", MapCost));
        // The controller hears of every change of snapped page through the snap's event, and of
        // each button press through the listeners below.
        MapSnap.OnSelectionPageChangedEvent.AddListener(map.ChangedSelection);
        MapNext.onClick.AddListener(map.Next);
        MapPrev.onClick.AddListener(map.Prev);
        MapEnter.onClick.AddListener(map.OnPressedEnter);
        MapBuy.onClick.AddListener(map.OnPressedBuyScene);
        // No object is passed to Activate, so every root made above switches on together.
        Activate();
    }

    /// <summary>
    /// The room's picture is the button; the lock over it turns into the unlocked sprite.
    /// </summary>
    private static RoomButton Page(Transform pages, RoomCodeName codeName)
    {
        Button button = Btn(pages, codeName.ToString());
        Transform p = button.transform;
        Image room = button.GetComponent<Image>();
        GameObject lockGO = Panel(p, "Lock");
        Image lockImage = Img(lockGO.transform, "LockImage");
        GameObject unlocked = Img(lockGO.transform, "Unlocked").gameObject;
        GameObject fireflies = Child(lockGO.transform, "Fireflies", typeof(ParticleSystem));
        GameObject sparks = Child(lockGO.transform, "Sparks", typeof(ParticleSystem));
        // The unlocked sprite and both particle systems start switched off, so a page first shows
        // only the lock image over the room picture. The unlock animation is handed all three.
        unlocked.SetActive(false);
        fireflies.SetActive(false);
        sparks.SetActive(false);
        RoomUnlockAnimation unlock = Add<RoomUnlockAnimation>(lockGO, ("lockImageTransform", lockImage.transform), ("lockImage", lockImage),
            ("unlockedSpriteGO", unlocked), ("firefliesPS", fireflies.GetComponent<ParticleSystem>()),
            ("unlockedPS", sparks.GetComponent<ParticleSystem>()), ("roomIsometric", room));
        // Every page gets a coming-soon text, but it starts hidden.
        GameObject comingSoon = Text(p, "ComingSoon").gameObject;
        comingSoon.SetActive(false);
        // The button's own Image is the room picture. It serves both as roomIsometricImage here
        // and as roomIsometric in the unlock animation.
        return Add<RoomButton>(button.gameObject, ("roomCodeName", codeName), ("roomNameText", Text(p, "Name")), ("button", button),
            ("roomIsometricImage", room), ("unlockAnimation", unlock), ("comingSoonTextGO", comingSoon));
    }
}
