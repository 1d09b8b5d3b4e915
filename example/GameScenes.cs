/*
 * Builds the whole game in code. Register makes every prefab at once and registers builders for
 * the main, room and map scenes; those builders run only when a scene loads. Every builder follows
 * one pattern. Top objects are made through Root, so they start inactive and are recorded in the
 * shared roots list. Components are then added and their fields filled by name through Set. A
 * final Activate call switches the recorded roots on in creation order and empties the list. The
 * static fields are overwritten each time a scene builds, so they always point at the most
 * recently built scene's objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The game's prefabs and scenes as their asset and scene files would hold them. Register makes
/// the prefabs and registers the scenes; loading a scene builds its objects
/// inactive, sets their serialized fields and then activates them, as a scene load does. The
/// fields name what a host reaches beyond GameController's public ones.
/// </summary>
public static partial class GameScenes
{
    /// <summary>
    /// Made once by BuildPrefabs. Indexes 0 to 3 hold BUNNY_1 to BUNNY_4, and BuildMain assigns
    /// them to rooms by index.
    /// </summary>
    public static Bunny[] Bunnies;
    /// <summary>
    /// Grows in three steps: the three hand-made items, then the water gun and bomb appended by
    /// AddItemsInUse, then one item per remaining code name appended by AddAtticItems.
    /// </summary>
    public static Weapon[] Items;

    public static GameController Game;
    public static AudioManager Audio;
    public static EggInteraction Egg;
    public static Button NewBunnyCloseButton;

    public static Room Room;
    public static Collider2D Floor;

    /// <summary>
    /// These private prefabs are only handed to the main scene's scripts; none of them is placed in
    /// a scene here.
    /// </summary>
    private static HeartItem heartPrefab;
    private static FeetItem feetPrefab;
    private static SecretParticleSystem secretPrefab;
    private static RoomItemGroup roomGroupPrefab;
    private static GameObject shelfPrefab;
    private static BunnyListItem bunnySlotPrefab;
    private static WeaponListItem itemSlotPrefab;
    private static RoomInfoListItem objectivePrefab;
    private static RoomInfoListSeparator objectiveHeaderPrefab;

    /// <summary>
    /// Top objects of the scene under construction. Root adds to this list and Activate empties it,
    /// so every scene builder must end with Activate. Otherwise its roots would stay inactive until
    /// the next scene's Activate switched them on.
    /// </summary>
    private static readonly List<GameObject> roots = new List<GameObject>();

    public static void Register()
    {
        // Prefabs come first because the scene builders read Bunnies, Items, atticItems and the
        // private prefab fields.
        BuildPrefabs();
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("Room1", () => BuildRoom("Room1"));
        Engine.RegisterScene("Room2", () => BuildRoom("Room2"));
        // RegisterMap registers both the map scene and Room3.
        RegisterMap();
    }

    // PREFABS

    private static void BuildPrefabs()
    {
        // One bunny per rarity. Only the common one, Fluffy, is unlocked by default.
        Bunnies = new[]
        {
            BunnyPrefab(BunnyCodeName.BUNNY_1, BunnyType.COMMON, "Fluffy", true),
            BunnyPrefab(BunnyCodeName.BUNNY_2, BunnyType.RARE, "Spotty", false),
            BunnyPrefab(BunnyCodeName.BUNNY_3, BunnyType.EPIC, "Stripy", false),
            BunnyPrefab(BunnyCodeName.BUNNY_4, BunnyType.LEGENDARY, "Curly", false)
        };
        // Only the bat is unlocked from the start. It is also the only one of these three using
        // TapDrop; the others use TapDropPickup.
        Items = new[]
        {
            ItemPrefab("Bat", ItemCodeName.BAT, WeaponType.Droppable, WeaponsController.HowToUseType.TapDrop, true, "Ready to swing"),
            ItemPrefab("Feather", ItemCodeName.FEATHER, WeaponType.Swingable, WeaponsController.HowToUseType.TapDropPickup, false, "Something up there tickles"),
            ItemPrefab("Shovel", ItemCodeName.SHOVEL, WeaponType.Swingable, WeaponsController.HowToUseType.TapDropPickup, false, "Dig where it sleeps")
        };
        AddItemsInUse();
        // The order of these two calls matters. AddAtticItems tags the Drop that AddItemsInUse
        // creates and keeps every item already in Items.
        AddAtticItems();

        GameObject heart = Prefab("Heart", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
        heartPrefab = Add<HeartItem>(heart, ("body", heart.GetComponent<Rigidbody2D>()));

        GameObject feet = Prefab("Feet", typeof(SpriteRenderer));
        // The feet pickup plays PICKUP_FEET and flies at 0.6 scale, slightly larger than the ray's
        // 0.5.
        feetPrefab = Add<FeetItem>(feet, ("_trans", feet.transform), ("flyingScale", Vector2.one * 0.6f), ("onInputSFXName", AudioManager.PICKUP_FEET));

        secretPrefab = Prefab("SecretParticles", typeof(ParticleSystem), typeof(SecretParticleSystem)).GetComponent<SecretParticleSystem>();

        GameObject group = Prefab("RoomGroup", typeof(RectTransform));
        roomGroupPrefab = Add<RoomItemGroup>(group, ("roomNameText", Text(group.transform, "RoomName")));

        shelfPrefab = Prefab("Shelf", typeof(RectTransform), typeof(CanvasGroup));

        GameObject bunnySlot = Prefab("BunnySlot", typeof(RectTransform), typeof(Image), typeof(Button));
        // Locked bunny slots are tinted black. The slot's own Image and Button become its picture
        // and its select button.
        bunnySlotPrefab = Add<BunnyListItem>(bunnySlot, ("image", bunnySlot.GetComponent<Image>()), ("selectButton", bunnySlot.GetComponent<Button>()),
            ("foundTimesText", Text(bunnySlot.transform, "FoundTimes")), ("glowImage", Img(bunnySlot.transform, "Glow")), ("lockedColor", Color.black));

        GameObject itemSlot = Prefab("ItemSlot", typeof(RectTransform), typeof(Image), typeof(Button));
        Button itemLocked = Btn(itemSlot.transform, "Locked");
        itemSlotPrefab = Add<WeaponListItem>(itemSlot, ("_image", itemSlot.GetComponent<Image>()),
            ("lockedButtonGO", itemLocked.gameObject), ("lockedColor", Color.black));
        // Both listeners are attached by method name to the prefab's own WeaponListItem through
        // AddPersistentListener, not AddListener. The slot itself calls Use, and its Locked child
        // calls Info.
        itemSlot.GetComponent<Button>().onClick.AddPersistentListener(itemSlotPrefab, "Use");
        itemLocked.onClick.AddPersistentListener(itemSlotPrefab, "Info");

        GameObject row = Prefab("Objective", typeof(RectTransform));
        objectivePrefab = Add<RoomInfoListItem>(row, ("image", Img(row.transform, "Image")), ("lockedIconGO", Panel(row.transform, "Locked")),
            ("unlockedIconGO", Panel(row.transform, "Unlocked")), ("descriptionText", Text(row.transform, "Description")));

        GameObject header = Prefab("ObjectivesHeader", typeof(RectTransform));
        objectiveHeaderPrefab = Add<RoomInfoListSeparator>(header, ("titleText", Text(header.transform, "Title")));
    }

    /// <summary>
    /// A small rag doll: a spine with an arm hinged to it, both hurt by hits and grabbed by
    /// touch, and a wound on each.
    /// </summary>
    private static Bunny BunnyPrefab(BunnyCodeName codeName, BunnyType type, string fullName, bool unlockByDefault)
    {
        GameObject root = Prefab(fullName);
        // The spine is 1 by 1.5 units and the arm 0.3 by 0.8. The arm is the spine's child, so its
        // position of 0.6, 0.2 is in the spine's space.
        Interactible spine = Part(root.transform, "Spine", new Vector2(1f, 1.5f));
        Interactible arm = Part(spine.transform, "Arm", new Vector2(0.3f, 0.8f));
        arm.transform.localPosition = new Vector3(0.6f, 0.2f, 0f);
        HingeJoint2D joint = arm.gameObject.AddComponent<HingeJoint2D>();
        // The hinge ties the arm's body to the spine's. Limits are turned on, but no angles are
        // set here.
        joint.connectedBody = spine.Body();
        joint.useLimits = true;

        // spriteRenderers and colliders are collected from the hierarchy at this moment and find
        // both parts. The wounds made later in the same argument list carry neither component.
        // parts and rigidBodies2D list the spine first, then the arm, and the sprite-mesh array is
        // empty.
        return Add<Bunny>(root, ("codeName", codeName), ("type", type), ("fullName", fullName), ("sprite", new Sprite()),
            ("unlockByDefault", unlockByDefault), ("spine", spine), ("parts", new[] { spine, arm }),
            ("spriteRenderers", root.GetComponentsInChildren<SpriteRenderer>()), ("spriteMeshInstances", new Anima2D.SpriteMeshInstance[0]),
            ("rigidBodies2D", new[] { spine.Body(), arm.Body() }), ("colliders", root.GetComponentsInChildren<Collider2D>()),
            ("joints", new[] { joint }), ("damages", new[] { Wound(spine.transform), Wound(arm.transform) }));
    }

    private static Interactible Part(Transform parent, string name, Vector2 size)
    {
        GameObject go = Child(parent, name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D));
        // Both body parts are tagged Player. The DamageReceiver and the Interactible on each part
        // share the same body.
        go.tag = "Player";
        Rigidbody2D body = go.GetComponent<Rigidbody2D>();
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        box.size = size;
        Add<DamageReceiver>(go, ("body", body), ("originalScale", Vector3.one));
        return Add<Interactible>(go, ("body", body), ("collider", box));
    }

    private static BunnyDamage Wound(Transform part)
    {
        GameObject go = Child(part, "Wound", typeof(BunnyDamage));
        // Each part gets one wound, and every wound starts inactive.
        go.SetActive(false);
        return go.GetComponent<BunnyDamage>();
    }

    private static Weapon ItemPrefab(string name, ItemCodeName codeName, WeaponType type, WeaponsController.HowToUseType howToUse, bool unlockByDefault, string hint)
    {
        GameObject go = Prefab(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D));
        // Every item, hand-made or generated, carries an Interactible that shares its body and
        // collider with the Weapon.
        Add<Interactible>(go, ("body", go.GetComponent<Rigidbody2D>()), ("collider", go.GetComponent<BoxCollider2D>()));
        return Add<Weapon>(go, ("codeName", codeName), ("sprite", new Sprite()), ("hint", hint), ("howToUse", howToUse),
            ("type", type), ("unlockByDefault", unlockByDefault));
    }

    // MAIN SCENE

    private static void BuildMain()
    {
        GameObject hub = Root("GameController");
        // The four serializers sit on the same object, each with its own file name. GameController
        // receives all four, by field, at the end of BuildMain.
        LockedDataSerializer roomsData = Add<LockedDataSerializer>(hub, ("filePath", "rooms.dat"));
        LockedDataSerializer itemsData = Add<LockedDataSerializer>(hub, ("filePath", "items.dat"));
        BunniesDataSerializer bunniesData = Add<BunniesDataSerializer>(hub, ("filePath", "bunnies.dat"));
        GameDataSerializer gameData = Add<GameDataSerializer>(hub, ("filePath", "game.dat"));
        // GameController is added here, but its fields are only filled at the end, once every part
        // it refers to exists.
        Game = hub.AddComponent<GameController>();
        // Costs run 0, 50 and 100 feet. Room3's items are every generated attic item plus the
        // bomb. The Cellar has no scene name, no cost, no bunnies and, through the empty params,
        // no items.
        RoomInfoManager roomInfoManager = Add<RoomInfoManager>(hub, ("rooms", new[]
        {
            RoomEntry(RoomCodeName.ROOM_1, "Bunny Room", "Room1", true, 0, new[] { Bunnies[0], Bunnies[1] }, ItemCodeName.BAT, ItemCodeName.FEATHER),
            RoomEntry(RoomCodeName.ROOM_2, "Garden", "Room2", false, 50, new[] { Bunnies[2] }, ItemCodeName.SHOVEL, ItemCodeName.WATER_GUN),
            RoomEntry(RoomCodeName.ROOM_3, "Attic", "Room3", false, 100, new[] { Bunnies[3] }, [.. atticItems, ItemCodeName.BOMB]),
            RoomEntry(RoomCodeName.ROOM_4, "Cellar", null, false, 0, new Bunny[0])
        }));
        UserInput userInput = hub.AddComponent<UserInput>();
        hub.AddComponent<PlayerPrefManager>();
        // TutorialController must already be on this object when BuildShopTutorial runs, because
        // it fetches it with GetComponent.
        hub.AddComponent<TutorialController>();
        hub.AddComponent<FacebookManager>();

        GameObject cameraGO = Root("Main Camera", typeof(Camera), typeof(CameraShake));
        cameraGO.tag = "MainCamera";
        // The camera sits 10 units back on z with an orthographic size of 10, matching the
        // cameraSize of 10 that each Room uses.
        cameraGO.transform.position = new Vector3(0f, 0f, -10f);
        cameraGO.GetComponent<Camera>().orthographicSize = 10f;
        CameraFollow cameraFollow = Add<CameraFollow>(cameraGO, ("speed", 5f));
        // UserInput and GameController share this one CameraFollow.
        Set(userInput, ("cameraFollow", cameraFollow));

        GameObject audioGO = Root("AudioManager");
        AudioMixerGroup sfxGroup = new AudioMixerGroup(), musicGroup = new AudioMixerGroup();
        // Both music sources go to the music group and the single effects source to the effects
        // group. The master mixer is also kept in the static Mixer. Clips flattens its lists in
        // order: box hits, pain lines, attic sounds, then the rest.
        Audio = Add<AudioManager>(audioGO, ("musicAudioSource", Source(audioGO, musicGroup)), ("musicAudioSourceAux", Source(audioGO, musicGroup)),
            ("sfxAudioSoure", Source(audioGO, sfxGroup)), ("masterAudioMixer", Mixer = new AudioMixer()),
            ("sfxAudioMixerGroup", sfxGroup), ("musicAudioMixerGroup", musicGroup),
            ("sfxAudioClips", Clips(AudioManager.BOX_HIT, AudioManager.PAIN_LINES, AtticClips, new[] { AudioManager.BUNNY_EXPLOSION, AudioManager.EGG_CRACK,
                AudioManager.EGG_CRACKING, AudioManager.NEW_BUNNY, AudioManager.PICKUP_HEARTS, AudioManager.PICKUP_FEET, AudioManager.CLICK,
                AudioManager.CHOIR_SOUND, AudioManager.BACKPACK, AudioManager.BOMB, AudioManager.MAP_SWIPE, AudioManager.CHAIN_UNLOCKING,
                AudioManager.BUTTON_PRESS, AudioManager.CAMERA_FLASH, AudioManager.MAJOR_A, AudioManager.MAJOR_B, AudioManager.MAJOR_C,
                AudioManager.MAJOR_D, AudioManager.MAJOR_E, AudioManager.MAJOR_F, AudioManager.MAJOR_G, AudioManager.SWORD, AudioManager.GROWL,
                AudioManager.DOOR_KNOCK, AudioManager.ITEM_BREAK, AudioManager.LIGHTBULB_BREAKING, AudioManager.DIG, AudioManager.VOICE_MYHAND,
                AudioManager.VOICE_MYBABY, AudioManager.VOICE_NOOOO, AudioManager.VOICE_OUCHNOFAIR, AudioManager.TASER_SHOCK,
                AudioManager.BALOON_POP, AudioManager.BUBBLE_BLOW, AudioManager.WOOD_SNAPPING })),
            ("musicAudioClips", Clips(new[] { AudioManager.MUSIC_GAME, AudioManager.MUSIC_MAP })));

        // The UI is drawn by the main camera, one unit in front of it; the HUD sits at its places on the screen.
        GameObject canvasGO = Root("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(Animator));
        Set(canvasGO.GetComponent<Canvas>(), ("worldCamera", cameraGO.GetComponent<Camera>()), ("planeDistance", 1f));
        Transform ui = canvasGO.transform;

        // The feet and hearts readouts mirror each other at x -380 and 380, each with its notice
        // 80 pixels below the count.
        InfoPanels infoPanels = Add<InfoPanels>(Panel(ui, "InfoPanels"), ("feetText", At(Text(ui, "Feet"), -380f, 880f)),
            ("feetNotification", At(Notice(ui, "FeetNotice"), -380f, 800f)), ("heartsText", At(Text(ui, "Hearts"), 380f, 880f)),
            ("heartsNotification", At(Notice(ui, "HeartsNotice"), 380f, 800f)));
        // UIController sits on the canvas itself and drives the canvas Animator that was added
        // with it.
        UIController uiController = Add<UIController>(canvasGO, ("_anim", canvasGO.GetComponent<Animator>()), ("_infoPanels", infoPanels));
        // The map and backpack buttons mirror each other at x -420 and 420 on the same row.
        MapButton = At(OpenMapButton(ui, uiController), -420f, -840f);

        GameObject bunnyCameraGO = Root("BunnyCamera", typeof(Camera));
        // The bunny camera is placed 40 units up, away from the room the main camera shows.
        bunnyCameraGO.transform.position = new Vector3(0f, 40f, 0f);
        BunnyCamera bunnyCamera = Add<BunnyCamera>(bunnyCameraGO, ("bunnyCamera", bunnyCameraGO.GetComponent<Camera>()));

        // BunniesController also goes on the canvas, which is where BuildPanels later finds it
        // with GetComponent.
        BunniesController bunniesController = Add<BunniesController>(canvasGO, ("newBunnyPanel", NewBunnyPopup(ui, bunnyCamera)),
            ("panel", CollectionPanel(ui)), ("infoPopupDialog", BunnyInfo(ui, bunnyCamera)), ("backpackEggGO", Panel(ui, "BackpackEgg")));

        WeaponsController weaponsController = Weapons(ui);
        BackpackButton = At(OpenItemsButton(ui, weaponsController), 420f, -840f);
        // The map hides the room's map and items buttons; a room shows them again.
        Animator uiAnimator = canvasGO.GetComponent<Animator>();
        // Both clips last 0.3 s and switch at time 0. They find their targets by the names
        // MapButton and BackpackButton given above, so renaming either object breaks them.
        uiAnimator.AddState(new AnimationClip("Map", 0.3f).SetActive(0f, "MapButton", false).SetActive(0f, "BackpackButton", false), "inMap", true);
        uiAnimator.AddState(new AnimationClip("Room", 0.3f).SetActive(0f, "MapButton", true).SetActive(0f, "BackpackButton", true), "inMap", false);
        RoomInfoController roomInfoController = Objectives(ui);

        GameObject egg = Root("Egg", typeof(CircleCollider2D));
        // The egg's tap area is a circle of radius 1.5 units on the root, separate from the
        // shell's sprite.
        egg.GetComponent<CircleCollider2D>().radius = 1.5f;
        GameObject eggGO = Child(egg.transform, "Shell", typeof(SpriteRenderer));
        GameObject pieces = Child(egg.transform, "Pieces");
        (string, object)[][] steps = new (string, object)[4][];
        for (int i = 0; i < steps.Length; i++)
        {
            // Step i pairs Crack i under the shell with Piece i under Pieces, so the four steps
            // use Crack0 to Crack3 and Piece0 to Piece3.
            steps[i] = new (string, object)[] { ("eggCrack", Child(eggGO.transform, "Crack" + i, typeof(SpriteRenderer))), ("eggPiece", Child(pieces.transform, "Piece" + i, typeof(SpriteRenderer))) };
        }
        // Records turns the four field lists into an array of EggInteraction's private CrackStep
        // type, which the egg's steps field takes.
        Egg = Add<EggInteraction>(egg, ("steps", Records(typeof(EggInteraction), "CrackStep", steps)), ("eggGO", eggGO), ("eggPiecesGO", pieces),
            ("explosionPS", Child(egg.transform, "Explosion", typeof(ParticleSystem)).GetComponent<ParticleSystem>()));

        GameObject explosion = Root("BunnyExplosion", typeof(ParticleSystem), typeof(BunnyExplosion), typeof(Animator));
        // The one-second Burst clip fires AnimationEnded at its end.
        Anim(explosion).AddState(new AnimationClip("Burst", 1f).AddEvent(1f, "AnimationEnded"));
        BunnyExplosion bunnyExplosion = explosion.GetComponent<BunnyExplosion>();

        // Everything this refers to is built above, except the share controller, which is built
        // inside this call. bunnyTypeColors has four entries, one for each bunny type used.
        Set(Game, ("bunnies", Bunnies), ("items", Items), ("roomInfoManager", roomInfoManager), ("roomsLockedData", roomsData),
            ("itemsLockedData", itemsData), ("bunniesData", bunniesData), ("gameDataSerializer", gameData),
            ("userInput", userInput), ("uiController", uiController), ("bunniesController", bunniesController),
            ("weaponsController", weaponsController), ("bunnywithShareController", Share(cameraGO, canvasGO)),
            ("flyingFeetTargetTransform", At(Panel(ui, "FeetTarget"), -480f, 880f).transform),
            ("flyingHeartsTargetTransform", At(Panel(ui, "HeartsTarget"), 480f, 880f).transform),
            ("roomInfoController", roomInfoController), ("cameraFollow", cameraFollow), ("egg", Egg), ("bunnyExplosion", bunnyExplosion),
            ("heartPrefab", heartPrefab), ("feetPrefab", feetPrefab), ("secretParticlesPrefab", secretPrefab),
            ("heartsAtFirstLevel", 10), ("heartsPerLevel", 5), ("feetRewardPerLevel", 1), ("bunnyCostInFeet", 20), ("bunnyCostInFeetPerLevel", 10),
            ("bunnyTypeColors", new[] { Color.white, new Color(0.3f, 0.6f, 1f), new Color(0.7f, 0.3f, 1f), new Color(1f, 0.8f, 0.2f) }));

        // The order is required. BuildShopTutorial creates ShopLoading and reads the
        // TutorialController. BuildPanels then reads ShopLoading, MapButton and the dialogs made
        // above.
        BuildGameParts(ui);
        BuildShopTutorial(ui);
        BuildPanels(ui);
        // The egg waits hidden until GameController spawns it.
        Activate(egg);
    }

    /// <summary>
    /// sceneName is stored as given, so a room without a scene keeps null.
    /// </summary>
    private static RoomInfo RoomEntry(RoomCodeName codeName, string name, string sceneName, bool unlockedByDefault, int feetCost, Bunny[] bunnies, params ItemCodeName[] items)
    {
        return new RoomInfo
        {
            codeName = codeName, humanReadableName = name, sceneName = sceneName, unlockedByDefault = unlockedByDefault,
            feetCost = feetCost, bunnies = bunnies, itemCodeNames = items
        };
    }

    private static NewBunnyPanel NewBunnyPopup(Transform ui, BunnyCamera bunnyCamera)
    {
        NewBunnyPanel panel = Dialog<NewBunnyPanel>(ui, "NewBunnyPanel");
        Transform p = panel.transform;
        // Because this button is named Close and is a direct child of the panel, the close pass in
        // BuildPanels skips this panel.
        NewBunnyCloseButton = Btn(p, "Close");
        Button share = Btn(p, "Share");
        NewBunnyCloseButton.onClick.AddListener(panel.Hide);
        share.onClick.AddListener(panel.OnPressedShare);
        return Set(panel, ("bunnywithName", Text(p, "Name")), ("bunnyTypeImage", Img(p, "Type")), ("glowGO", Panel(p, "Glow")),
            ("title", Text(p, "Title")), ("heartsText", Text(p, "Hearts")), ("defaultHeartsTextColor", Color.white),
            ("levelText", Text(p, "Level")), ("defaultLevelTextColor", Color.white), ("feetText", Text(p, "Feet")), ("defaultFeetTextColor", Color.white),
            ("newAttributesPS", Child(p, "NewAttributes", typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("newAttributesTextColor", new Color(1f, 0.8f, 0.2f)), ("closeButtonGO", NewBunnyCloseButton.gameObject), ("shareButtonGO", share.gameObject),
            ("bunnyCamera", bunnyCamera), ("bunnyImageTrans", Panel(p, "BunnyImage").transform));
    }

    private static BunnyCollectionPanel CollectionPanel(Transform ui)
    {
        BunnyCollectionPanel panel = Dialog<BunnyCollectionPanel>(ui, "BunnyCollectionPanel");
        Transform p = panel.transform;
        // The collection panel receives three shared prefabs. The room group prefab is also given
        // to the weapons panel.
        return Set(panel, ("bunnyListItemPrefab", bunnySlotPrefab), ("shelfPrefab", shelfPrefab), ("roomItemGroupPrefab", roomGroupPrefab),
            ("tutorialPanel", Dialog<PopupDialog>(p, "Tutorial")), ("content", Panel(p, "Content").transform), ("collectionAmount", Text(p, "Found")));
    }

    private static BunnyInfoController BunnyInfo(Transform ui, BunnyCamera bunnyCamera)
    {
        BunnyInfoController info = Dialog<BunnyInfoController>(ui, "BunnyInfoPopup");
        Transform p = info.transform;
        // All three buttons call the info popup's own handlers directly.
        Button revive = Btn(p, "Revive"), share = Btn(p, "Share"), buy = Btn(p, "Buy");
        revive.onClick.AddListener(info.OnClickedCloneBunny);
        share.onClick.AddListener(info.OnClickedShare);
        buy.onClick.AddListener(info.OnClickedBuy);
        // roomLockedPopup is a dialog on the main canvas, not inside this popup. BuildPanels later
        // finds it there by name.
        return Set(info, ("nameText", Text(p, "Name")), ("levelText", Text(p, "Level")), ("feetText", Text(p, "Feet")), ("typeImage", Img(p, "Type")),
            ("heartsProgressbar", Bar(p, "HeartsBar")), ("heartsText", Text(p, "Hearts")), ("locationText", Text(p, "Location")),
            ("roomLockedGO", Panel(p, "RoomLocked")), ("reviveButton", revive), ("shareButton", share), ("buyButton", buy),
            ("buyButtonText", Text(buy.transform, "Cost")), ("roomLockedPopup", Dialog<PopupDialog>(ui, "RoomLockedPopup")),
            ("bunnyCamera", bunnyCamera), ("bunnyImageTrans", Panel(p, "BunnyImage").transform));
    }

    private static WeaponsController Weapons(Transform ui)
    {
        // The backpack animator object shares the backpack button's spot at 420, -840. The
        // current-shootable picture sits 160 pixels to its left.
        GameObject backpack = At(Child(ui, "Backpack", typeof(RectTransform), typeof(Animator)), 420f, -840f);
        GameObject shootable = At(Child(ui, "CurrentShootable", typeof(RectTransform), typeof(Image)), 260f, -840f);

        WeaponsPanel panel = Dialog<WeaponsPanel>(ui, "WeaponsPanel");
        ItemInfoController info = Dialog<ItemInfoController>(ui, "ItemInfoPopup");
        ItemAnimation newItem = Dialog<ItemAnimation>(ui, "NewItemPopup");
        // WeaponsController goes on the canvas object, next to the UI and bunny controllers.
        WeaponsController weapons = Add<WeaponsController>(ui.gameObject, ("panel", panel), ("itemInfoController", info),
            ("currentShootablePutAwayGO", shootable), ("currentShootableImage", shootable.GetComponent<Image>()),
            ("_putAwayItemTransform", backpack.transform), ("_backpackAnim", backpack.GetComponent<Animator>()), ("newItemAnimation", newItem));

        Transform p = panel.transform;
        // The panel and the controller point at each other: the panel receives weapons as
        // _Controller.
        Set(panel, ("weaponContainer", Scroll(p, "Items")), ("listItemPrefab", itemSlotPrefab), ("roomItemGroupPrefab", roomGroupPrefab),
            ("_Controller", weapons), ("collectionAmountText", Text(p, "Found")), ("tutorialPanel", Dialog<PopupDialog>(p, "Tutorial")));

        p = info.transform;
        Button select = Btn(p, "Select"), locked = Btn(p, "Locked");
        select.onClick.AddListener(panel.SelectCurrentInfoItem);
        locked.onClick.AddListener(info.ShowItemIsLockedPopup);
        Set(info, ("itemImage", Img(p, "Image")), ("itemName", Text(p, "Name")), ("itemDescription", Text(p, "Description")),
            ("selectButtonGO", select.gameObject), ("lockedButtonGO", locked.gameObject), ("itemIsLockedPopupDialog", Dialog<PopupDialog>(ui, "ItemLockedPopup")));

        p = newItem.transform;
        Button close = Btn(p, "Close");
        close.onClick.AddListener(newItem.Hide);
        // Its "show" brings out the item's name, then the close button.
        newItem.gameObject.AddComponent<Animator>().AddState(new AnimationClip("Show", 0.3f).SetActive(0f, "Name", true).SetActive(0.3f, "Close", true), "show");
        // anim is the Animator added just above, so this Set must come after that AddComponent.
        Set(newItem, ("itemNameText", Text(p, "Name")), ("itemImage", Img(p, "Image")), ("closeButton", close), ("closeButtonText", Text(close.transform, "Label")),
            ("anim", newItem.GetComponent<Animator>()), ("smokeExplosionPS", Child(p, "Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("glowGO", Panel(p, "Glow")));
        return weapons;
    }

    private static RoomInfoController Objectives(Transform ui)
    {
        RoomInfoController objectives = Dialog<RoomInfoController>(ui, "RoomInfoPopup");
        Transform p = objectives.transform;
        // openRoomInfoButton is the progress bar named RoomInfoButton. BuildPanels later finds
        // that bar and turns it into a button.
        return Set(objectives, ("openRoomInfoButton", Bar(ui, "RoomInfoButton")), ("titleText", Text(p, "Title")), ("scrollRect", Scroll(p, "List")),
            ("listItemPrefab", objectivePrefab), ("listSeparatorPrefab", objectiveHeaderPrefab));
    }

    /// <summary>
    /// On the main camera, so a screenshot is read after it renders; the bunny card has its own
    /// camera, canvas and bunny preview.
    /// </summary>
    private static ShareImageController Share(GameObject cameraGO, GameObject generalCanvasGO)
    {
        GameObject shareCameraGO = Child(cameraGO.transform, "ShareCamera", typeof(Camera));
        Camera shareCamera = shareCameraGO.GetComponent<Camera>();
        // The share camera is a child of the main camera and starts disabled, so it only renders
        // when it is switched on.
        shareCamera.enabled = false;
        GameObject card = Child(shareCameraGO.transform, "ShareCanvas", typeof(RectTransform), typeof(Canvas));
        Transform p = card.transform;
        GameObject previewGO = Child(shareCameraGO.transform, "ShareBunnyCamera", typeof(Camera));
        BunnyCamera preview = Add<BunnyCamera>(previewGO, ("bunnyCamera", previewGO.GetComponent<Camera>()));
        // Two colour blocks of ShareImageController's private ShareColorBlock type, each with a
        // background colour and a tint colour.
        Array tints = Records(typeof(ShareImageController), "ShareColorBlock",
            new (string, object)[] { ("backgroundColor", new Color(1f, 0.9f, 0.6f)), ("tintColor", new Color(1f, 0.5f, 0.3f)) },
            new (string, object)[] { ("backgroundColor", new Color(0.6f, 0.9f, 1f)), ("tintColor", new Color(0.3f, 0.5f, 1f)) });
        // The share controller receives the main canvas and its raycaster as well as its own card
        // canvas.
        return Add<ShareImageController>(cameraGO, ("bunnyParent", Panel(p, "Bunny").transform), ("BGImage", Img(p, "Background")),
            ("bunnywithBGColorControl", Overlay(p, "BunnyTint")), ("bunnywithNameBGColorControl", Overlay(p, "NameTint")),
            ("titleText", Text(p, "Title")), ("bunnywithNameText", Text(p, "Name")), ("bunnyCamera", preview), ("canvasGO", card),
            ("shareCamera", shareCamera), ("colorTints", tints), ("canvasRaycaster", generalCanvasGO.GetComponent<GraphicRaycaster>()),
            ("generalCanvasGO", generalCanvasGO));
    }

    // ROOM SCENES

    private static void BuildRoom(string sceneName)
    {
        GameObject roomGO = Root(sceneName);
        Transform r = roomGO.transform;
        // The four walls are bare BoxCollider2D children, and Limits stores them, together with
        // the background, as transforms.
        Limits limits = Add<Limits>(roomGO, ("floor", Wall(r, "Floor")), ("leftWall", Wall(r, "LeftWall")), ("rightWall", Wall(r, "RightWall")),
            ("ceiling", Wall(r, "Ceiling")), ("background", Child(r, "Background", typeof(SpriteRenderer)).transform));
        // Floor is replaced every time a room builds, so it always holds the latest room's floor.
        Floor = limits.floor.GetComponent<Collider2D>();
        BuildTouchToys(r);
        // Reset after the touch toys, so every room's secrets start from the first grid cell.
        spot = 0;
        // Room1's only secret is the feather, lying at -4, 10.
        if (sceneName == "Room1") Lying(r, ItemCodeName.FEATHER, new Vector2(-4f, 10f));
        if (sceneName == "Room2") BuildGarden(r);
        if (sceneName == "Room3") BuildAttic(r);
        // The room's bounds run from x -10 to 10 and y -12 to 12, and its default position is 0,
        // -5.
        Room = Add<Room>(roomGO, ("musicName", AudioManager.MUSIC_GAME), ("limits", limits), ("defaultPosition", new Vector2(0f, -5f)),
            ("cameraSize", 10f), ("topY", 12f), ("botY", -12f), ("rightX", 10f), ("leftX", -10f));

        GameObject canvas = Root("RoomCanvas", typeof(RectTransform), typeof(Canvas));
        // SceneReferences links the room scene's name, its canvas and its Room.
        Add<SceneReferences>(Root("SceneReferences"), ("canvases", new[] { canvas.GetComponent<Canvas>() }), ("sceneName", sceneName), ("room", Room));
        Activate();
    }

    private static Transform Wall(Transform room, string name)
    {
        return Child(room, name, typeof(BoxCollider2D)).transform;
    }

    // HELPERS

    /// <summary>
    /// A top object of the scene being built; it stays inactive until Activate.
    /// </summary>
    private static GameObject Root(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // The object is deactivated before any component is added, so, as in Unity, no component's
        // Awake runs while its fields are still unset.
        go.SetActive(false);
        roots.Add(go);
        return With(go, components);
    }

    /// <summary>
    /// Activates the scene's top objects in the order they were made, but those left inactive.
    /// </summary>
    private static void Activate(params GameObject[] leftInactive)
    {
        GameObject[] built = roots.ToArray();
        // The list is copied and then emptied before any object turns on, so the next scene starts
        // with a clean list.
        roots.Clear();
        foreach (GameObject go in built)
        {
            // Objects named in leftInactive are skipped. Called with no arguments, every root
            // turns on.
            if (Array.IndexOf(leftInactive, go) < 0)
            {
                go.SetActive(true);
            }
        }
    }

    private static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Prefabs are neither deactivated nor recorded in roots; Engine.MarkPrefab flags them
        // instead.
        Engine.MarkPrefab(go);
        return With(go, components);
    }

    private static GameObject Child(Transform parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale at their
        // defaults under the parent.
        go.transform.SetParent(parent, false);
        return With(go, components);
    }

    private static GameObject With(GameObject go, Type[] components)
    {
        foreach (Type type in components)
        {
            // Components are added in array order.
            go.AddComponent(type);
        }
        return go;
    }

    private static T Set<T>(T target, params (string name, object value)[] fields)
    {
        foreach ((string name, object value) in fields)
        {
            // Fields are set in the order given, so a name listed twice ends up with its last
            // value.
            Engine.SetField(target, name, value);
        }
        return target;
    }

    private static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
    {
        // The component is added first, then its fields are set, and the component is returned for
        // chaining.
        return Set(go.AddComponent<T>(), fields);
    }

    /// <summary>
    /// An array of a script's private [Serializable] class, one element per field list.
    /// </summary>
    private static Array Records(Type owner, string typeName, params (string, object)[][] elements)
    {
        // With only NonPublic, a public nested type or a wrong name gives null, and CreateInstance
        // then throws.
        Type type = owner.GetNestedType(typeName, BindingFlags.NonPublic);
        Array array = Array.CreateInstance(type, elements.Length);
        for (int i = 0; i < elements.Length; i++)
        {
            // Passing true lets a non-public parameterless constructor be used.
            array.SetValue(Set(Activator.CreateInstance(type, true), elements[i]), i);
        }
        return array;
    }

    /// <summary>
    /// Places a UI object at a point of the screen, in pixels from its centre.
    /// </summary>
    private static GameObject At(GameObject go, float x, float y)
    {
        ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
        return go;
    }

    private static T At<T>(T c, float x, float y) where T : Component
    {
        // The cast inside At throws on an object without a RectTransform, so this overload only
        // suits UI components.
        At(c.gameObject, x, y);
        return c;
    }

    private static GameObject Panel(Transform parent, string name)
    {
        return Child(parent, name, typeof(RectTransform));
    }

    private static T Dialog<T>(Transform parent, string name) where T : PopupDialog
    {
        return Panel(parent, name).AddComponent<T>();
    }

    private static TMP_Text Text(Transform parent, string name)
    {
        // Fetched as the TMP_Text base type, so fields declared as TMP_Text accept it.
        return Child(parent, name, typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
    }

    private static Image Img(Transform parent, string name)
    {
        return Child(parent, name, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
    }

    private static Button Btn(Transform parent, string name)
    {
        // Every button carries an Image. Its name is what BuildPanels and the animator clips look
        // it up by.
        return Child(parent, name, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
    }

    private static ProgressBar Bar(Transform parent, string name)
    {
        GameObject go = Panel(parent, name);
        return Add<ProgressBar>(go, ("fillImage", Img(go.transform, "Fill")));
    }

    private static ScrollRect Scroll(Transform parent, string name)
    {
        ScrollRect scroll = Panel(parent, name).AddComponent<ScrollRect>();
        // The content is a child panel named Content, which the scroll rect moves.
        scroll.content = (RectTransform)Panel(scroll.transform, "Content").transform;
        return scroll;
    }

    private static InfoValueNotification Notice(Transform parent, string name)
    {
        GameObject go = Panel(parent, name);
        return Add<InfoValueNotification>(go, ("_addedText", Text(go.transform, "Added")));
    }

    private static OverlayBlendControl Overlay(Transform parent, string name)
    {
        GameObject go = Panel(parent, name);
        return Add<OverlayBlendControl>(go, ("overlayImage", Img(go.transform, "Overlay")));
    }

    private static AudioSource Source(GameObject go, AudioMixerGroup group)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = group;
        // playOnAwake is off, so no source plays when the AudioManager object is activated.
        source.playOnAwake = false;
        return source;
    }

    /// <summary>
    /// The cracking egg's clip is half a second long, the others one second.
    /// </summary>
    private static AudioClip[] Clips(params string[][] nameLists)
    {
        List<AudioClip> clips = new List<AudioClip>();
        foreach (string[] names in nameLists)
        {
            foreach (string name in names)
            {
                // Any clip named EGG_CRACKING gets 0.5, whichever list it comes from.
                clips.Add(new AudioClip(name, name == AudioManager.EGG_CRACKING ? 0.5f : 1f));
            }
        }
        return clips.ToArray();
    }
}
