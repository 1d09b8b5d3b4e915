/*
 * Turns every ItemCodeName not yet covered into an item prefab and gives all items the tags the
 * room scripts test. It then builds the hidden spots of Room2 and Room3 when those scenes load.
 * AddAtticItems needs AddItemsInUse to have run first, because it tags the water gun's Drop and
 * keeps the items already listed. The atticItems array it fills is later read by the main scene
 * for the attic's item list. The spot counter is shared state: BuildRoom resets it to zero before
 * each room, and every Spot call takes the next grid cell.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The hidden items of the rooms, each found as its script says: the feather in the Bunny Room, the
/// shovel and the water gun in the Garden ("Room2"), the rest in the attic ("Room3") with its toys;
/// and the items they need, tagged as the scripts check (a gun's shot carries its tag). The clips
/// of their animators are plain: lengths, what they turn on or off, their events.
/// </summary>
public static partial class GameScenes
{
    /// <summary>
    /// BuildMain adds these attic sound names to the main scene's sound-effect clip list.
    /// </summary>
    private static readonly string[] AtticClips = { AudioManager.UNLOCK_INTERACTION, AudioManager.GIGGLE_1, AudioManager.GIGGLE_2,
        AudioManager.DEMON_LAUGH, AudioManager.VOICE_NOTHANKYOU, AudioManager.BUBBLE_POP, AudioManager.CLAP, AudioManager.MONSTER_BITE };

    /// <summary>
    /// Holds the code names left after the hand-made items, in enum order. It is null until
    /// AddAtticItems runs, so BuildMain depends on Register having run first.
    /// </summary>
    private static ItemCodeName[] atticItems;
    /// <summary>
    /// Index of the next free grid cell for Spot. BuildRoom resets it to 0 for each room, so the
    /// cells restart in every scene.
    /// </summary>
    private static int spot;

    /// <summary>
    /// Every item the game names gets a prefab; each is tagged Weapon and its name, or for a gun
    /// its shot is (the zombie punching gun shoots a fist).
    /// </summary>
    private static void AddAtticItems()
    {
        ItemCodeName[] guns = { ItemCodeName.LIGHTER, ItemCodeName.ZOMBIE_PUNCHING_GUN, ItemCodeName.EYEBALL_GUN, ItemCodeName.FREEZE_GUN,
            ItemCodeName.SHOTGUN, ItemCodeName.TATTOO_GUN };
        // The water gun's shot carries the same string that the loop below derives for the gun
        // itself from "Water Gun".
        Drop.tag = "WeaponWaterGun";
        foreach (Weapon w in Items)
        {
            // Spaces are removed, so "Water Gun" becomes "WeaponWaterGun". The bomb, already
            // tagged in AddItemsInUse, gets the same "WeaponBomb" again. Only items present at
            // this point are tagged here; the attic items are tagged in AtticItem.
            w.tag = "Weapon" + w.name.Replace(" ", "");
        }
        // An enum value is kept only when no existing item has that codeName, so no hand-made item
        // is made a second time.
        atticItems = Enum.GetValues<ItemCodeName>().Where(c => !Array.Exists(Items, w => w.codeName == c)).ToArray();
        // Guns from the list above become Shootable, the gnome and the dead rat become Droppable,
        // and every other remaining item is Swingable. For example, TASER is not in the gun list,
        // so it is Swingable.
        Items = [.. Items, .. atticItems.Select(c => AtticItem(c, guns.Contains(c) ? WeaponType.Shootable : c == ItemCodeName.GNOME || c == ItemCodeName.DEAD_RAT
            ? WeaponType.Droppable : WeaponType.Swingable))];
    }

    private static Weapon AtticItem(ItemCodeName code, WeaponType type)
    {
        // Each underscore-separated word keeps its first letter and lowercases the rest, so
        // ZOMBIE_PUNCHING_GUN becomes "Zombie Punching Gun". An empty word, such as two
        // underscores in a row would produce, would throw on word[0].
        string name = string.Join(" ", code.ToString().Split('_').Select(word => word[0] + word.Substring(1).ToLower()));
        // The use mode is the WeaponType value cast to HowToUseType by its number.
        Weapon item = ItemPrefab(name, code, type, (WeaponsController.HowToUseType)type, false, "Somewhere in the attic");
        GameObject hitter = item.gameObject;
        // A gun is made kinematic so gravity does not move it. Its hits come from a separate shot
        // prefab, and that shot receives the tag instead of the gun.
        if (type == WeaponType.Shootable)
        {
            item.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            hitter = Prefab(name + " Shot", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
            // Attic shots deal 1 damage, half the water gun drop's 2, and are given an empty sound
            // name.
            Set(item, ("bulletPrefab", Add<DestroyOnHit>(hitter, ("body", hitter.GetComponent<Rigidbody2D>()), ("collider", Col(hitter)),
                ("renderer", hitter.GetComponent<SpriteRenderer>()), ("damage", 1f), ("soundFxName", ""))));
        }
        // For non-guns, hitter is the item itself; for guns it is the shot. Only the zombie
        // punching gun's shot departs from the name rule and is tagged "WeaponZombieFist".
        hitter.tag = code == ItemCodeName.ZOMBIE_PUNCHING_GUN ? "WeaponZombieFist" : "Weapon" + name.Replace(" ", "");
        return item;
    }

    private static void BuildGarden(Transform r)
    {
        // The shovel is placed directly at x 4, y -9, outside the Spot grid.
        Lying(r, ItemCodeName.SHOVEL, new Vector2(4f, -9f));

        // Tickled enough, the tentacle hides and the water gun shows.
        GameObject s = Spot(r, "Tentacle", typeof(Animator));
        // The water gun starts switched off. The show_weapon state's clip turns it on half a
        // second in.
        Pic(s, "WaterGun", false);
        Anim(s).AddState(new AnimationClip("ShowWeapon", 0.5f).SetActive(0.5f, "WaterGun", true), "show_weapon");
        Animator tentacle = Pic(s, "Tentacle").AddComponent<Animator>();
        tentacle.AddState(new AnimationClip("Hide", 0.5f).SetActive(0.5f, "", false), "hide");
        // The script gets both animators: the spot's own for the show_weapon state and the
        // tentacle's for its hide state.
        Add<InteractionHiddenWaterGun>(s, ("_itemCodeName", ItemCodeName.WATER_GUN), ("tentacleAnim", tentacle), ("anim", Anim(s)));
    }

    private static void BuildAttic(Transform r)
    {
        // The four items lie in one row at y -9, at x -8, -4, 4 and 8.
        foreach ((ItemCodeName code, float x) in new[] { (ItemCodeName.CANE, -8f), (ItemCodeName.LIGHTER, -4f), (ItemCodeName.SPIKED_CLUB, 4f), (ItemCodeName.ULTIMATE_SWORD, 8f) })
        {
            Lying(r, code, new Vector2(x, -9f));
        }
        Add<InteractionHiddenBlobTongue>(Spot(r, "BlobTongue"), ("_itemCodeName", ItemCodeName.BLOB_TONGUE));

        GameObject s = Spot(r, "Lurker", typeof(Animator));
        // The bomb sits one unit above the lurker and starts inactive. Sleeper gives it a body
        // that sleeps until it is interacted with.
        GameObject item = Hidden(s, ItemCodeName.BOMB, Vector3.up);
        item.SetActive(false);
        Add<InteractionHiddenBomb>(s, ("_itemCodeName", ItemCodeName.BOMB), ("anim", Anim(s)), ("lurkerHeadGO", Pic(s, "Head")),
            ("handsGO", Pic(s, "Hands")), ("_bomboGO", Pic(s, "Bomb")), ("_interactionCollider2D", Col(s)), ("bombInteractible", Sleeper(item)));

        s = Spot(r, "Crack");
        // The wall carries the Exploder2D object tag, the same tag the glass dome receives further
        // down.
        Pic(s, "Wall").tag = Exploder2D.Exploder2DObject.Tag;
        GameObject mother = Child(s.transform, "RatMother", typeof(Animator));
        // The Enter clip lasts four seconds. It fires a camera shake at 0.5 s, ShowBubbleSpeech
        // with argument 1 at 1 s, and ShowBubbleSpeech with argument 0 at 3.5 s.
        Anim(mother).AddState(new AnimationClip("Enter", 4f).AddEvent(0.5f, "TriggerCameraShake").AddEvent(1f, "ShowBubbleSpeech", 1)
            .AddEvent(3.5f, "ShowBubbleSpeech", 0), "enter");
        // The RatMotherAnimation is created inside the argument list. The dead-rat script
        // therefore receives it already filled with the mother's animator and her hidden speech
        // bubble.
        Add<InteractionHiddenDeadRat>(s, ("_itemCodeName", ItemCodeName.DEAD_RAT), ("_deadRatGO", Pic(s, "DeadRat")), ("_ratMotherAnimation",
            Add<RatMotherAnimation>(mother, ("animator", Anim(mother)), ("bubbleSpeech", Pic(mother, "Bubble", false)))));

        s = Spot(r, "EyeSocket");
        // The eyeball gun lies at z 1 behind the socket and is wrapped by Sleeper before the
        // script is added.
        Add<InteractionHiddenEyeballGun>(s, ("_itemCodeName", ItemCodeName.EYEBALL_GUN), ("_interactible", Sleeper(Hidden(s, ItemCodeName.EYEBALL_GUN, Vector3.forward))));

        s = Spot(r, "Face", typeof(Animator));
        // The spit_out state's one-second clip fires SpitUp halfway through.
        Anim(s).AddState(new AnimationClip("SpitOut", 1f).AddEvent(0.5f, "SpitUp"), "spit_out");
        Add<InteractionHiddenFreezeGun>(s, ("_itemCodeName", ItemCodeName.FREEZE_GUN), ("faceAnim", Anim(s)),
            ("_weaponGO", Hidden(s, ItemCodeName.FREEZE_GUN, Vector3.up)), ("_collider2D", Col(s)));

        s = Spot(r, "GnomeDoor");
        Add<InteractionHiddenGnome>(s, ("_itemCodeName", ItemCodeName.GNOME), ("_gnomeGO", Pic(s, "Gnome")), ("_doorGO", Pic(s, "Door")));

        s = Spot(r, "GlassDome", typeof(Animator));
        GameObject crack = Pic(s, "Crack", false), dome = Pic(s, "Dome");
        dome.tag = Exploder2D.Exploder2DObject.Tag;
        // The crack starts hidden under the intact dome, and its Mask child's transform is passed
        // separately. The party hat sits at z 1 behind the dome as a sleeping body.
        Add<InteractionHiddenPartyHat>(s, ("glassDomeGO", dome), ("crackGO", crack), ("crackMaskTransform", Pic(crack, "Mask").transform),
            ("animator", Anim(s)), ("partyHatInteractible", Sleeper(Body(s, "PartyHat", Vector3.forward))));

        s = Spot(r, "Head", typeof(Animator));
        // The shotgun is only placed, at z 1 behind the head. The script is given no reference to
        // it.
        Hidden(s, ItemCodeName.SHOTGUN, Vector3.forward);
        // Off disables the eyes' Animator and both EyeMovement components at build time, so they
        // start idle. The tongue uses the head's own animator, and the interaction time is one
        // second.
        Add<InteractionHiddenShotgun>(s, ("_itemCodeName", ItemCodeName.SHOTGUN), ("_eyesAnimator", Off(Pic(s, "Eyes").AddComponent<Animator>())),
            ("_tongueAnimator", Anim(s)), ("_leftEyeMovement", Off(Pic(s, "LeftEye").AddComponent<EyeMovement>())),
            ("_rightEyeMovement", Off(Pic(s, "RightEye").AddComponent<EyeMovement>())), ("_interactionCollider", Col(s)), ("_interactionTime", 1f));

        s = Spot(r, "Curtains");
        // The scissors' collider comes from the Hidden item object. All four curtain sprites are
        // new, empty sprites.
        Add<InteractionHiddenSissors>(s, ("_itemCodeName", ItemCodeName.SISSORS), ("_curtainCollider", Col(s)),
            ("_sissorsCollider", Hidden(s, ItemCodeName.SISSORS, Vector3.up).GetComponent<Collider2D>()),
            ("_leftCurtainSpriteRenderer", Pic(s, "Left").GetComponent<SpriteRenderer>()), ("_rightCurtainSpriteRenderer", Pic(s, "Right").GetComponent<SpriteRenderer>()),
            ("_leftCurtainOpenSprite", new Sprite()), ("_leftCurtainClosedSprite", new Sprite()), ("_rightCurtainOpenSprite", new Sprite()), ("_rightCurtainClosedSprite", new Sprite()));

        s = Spot(r, "Lamp");
        Add<InteractionHiddenTaser>(s, ("_itemCodeName", ItemCodeName.TASER), ("_lampGO", Pic(s, "Lamp")), ("_brokenLampGO", Pic(s, "BrokenLamp")),
            ("_taserGO", Pic(s, "Taser")), ("_sparksPS", Particles(s, "Sparks")));

        s = Spot(r, "Tombstone");
        GameObject arm = Pic(s, "ZombieArm");
        // The tattoo gun collider is a second BoxCollider2D added to the tombstone spot itself,
        // beside the one Toy gave it.
        Add<InteractionHiddenTattooGun>(s, ("_itemCodeName", ItemCodeName.TATTOO_GUN), ("zombieArm", arm), ("tattooGun", Pic(arm, "TattooGun")),
            ("tombstoneCollider", Col(s)), ("tattooGunCollider", s.AddComponent<BoxCollider2D>()));

        s = Spot(r, "Letters");
        LetterInteraction[] letters = new LetterInteraction[7];
        for (int i = 0; i < letters.Length; i++)
        {
            // The letters are centred and spaced 0.4 apart, one unit up: i = 0 is at x -1.2, i = 3
            // at x 0, and i = 6 at x 1.2.
            GameObject letter = Body(s, "Letter" + i, new Vector3(0.4f * i - 1.2f, 1f, 0f), true, typeof(Animator));
            // Each collider is shrunk to 0.3 by 0.3. With 0.4 between centres, neighbouring
            // letters do not overlap.
            letter.GetComponent<BoxCollider2D>().size = Vector2.one * 0.3f;
            // In this room the letter IDs run from 0 to 6. The touch-toy letter from
            // BuildTouchToys uses ID 3.
            letters[i] = Add<LetterInteraction>(letter, ("letterID", i), ("animator", Anim(letter)));
        }
        // The item variable from the lurker is reused. The throwing star lies one unit below the
        // letters.
        item = Hidden(s, ItemCodeName.THROWING_STAR, Vector3.down);
        // The script receives the same object three ways: as its Interactible, its
        // WeaponHiddenObject and its SpriteRenderer.
        Add<InteractionHiddenThrowingStar>(s, ("_itemCodeName", ItemCodeName.THROWING_STAR), ("_interactible", Sleeper(item)),
            ("throwingStarHiddenObject", item.GetComponent<WeaponHiddenObject>()), ("throwingStarImage", item.GetComponent<SpriteRenderer>()), ("letters", letters));

        s = Spot(r, "Umbrella");
        // The bin lies one unit below the umbrella. The umbrella script takes the spot's own
        // sprite renderer and trigger.
        Add<InteractionHiddenUmbrella>(s, ("_umbrellaSpriteRenderer", s.GetComponent<SpriteRenderer>()), ("_umbrellaCollider", Col(s)),
            ("_binCollider", Body(s, "Bin", Vector3.down).GetComponent<Collider2D>()));

        s = Spot(r, "Grave");
        // The grave's two sprites are new, empty ones. The zombie is visible from the start, and
        // the speech bubble starts hidden.
        Add<InteractionHiddenZombiePunchingGun>(s, ("_itemCodeName", ItemCodeName.ZOMBIE_PUNCHING_GUN), ("_renderer", s.GetComponent<SpriteRenderer>()),
            ("_closedSprite", new Sprite()), ("_openedSprite", new Sprite()), ("_weaponGO", Pic(s, "Gun")), ("_trigger", Col(s)),
            ("zombieGO", Pic(s, "Zombie")), ("bubbleSpeechGO", Pic(s, "Bubble", false)));

        // The toys come after the secrets and continue the same spot numbering.
        BuildAtticToys(r);
    }

    private static void BuildAtticToys(Transform r)
    {
        GameObject s = Spot(r, "BeachBall");
        // The deflated sprite, the loose ball and the mother all start hidden. Only the ball is
        // wrapped as a sleeping body.
        Add<BeachBallInteraction>(s, ("collider2d", Col(s)), ("beachBallSpriteRenderer", s.GetComponent<SpriteRenderer>()),
            ("deflatedSpriteGO", Pic(s, "Deflated", false)), ("ballInteractible", Sleeper(Body(s, "Ball", Vector3.up, false))), ("motherGO", Pic(s, "Mother", false)),
            ("explosionPS", Particles(s, "Pop")));

        s = Spot(r, "BlueHead", typeof(Animator));
        // The head turns off half a second in, and FinishedHideAnimation fires at 1.5 s, the end
        // of the clip.
        Anim(s).AddState(new AnimationClip("Hide", 1.5f).SetActive(0.5f, "Head", false).AddEvent(1.5f, "FinishedHideAnimation"), "hide");
        // The clown picture is a body one unit up that turns when touched, and it is wrapped as a
        // sleeping Interactible.
        GameObject clown = Body(s, "ClownPicture", Vector3.up, true, typeof(TurnOnTouch));
        Add<InteractionBlueHead>(s, ("animator", Anim(s)), ("collider2D", Col(s)), ("blueHeadSpriteGO", Pic(s, "Head")),
            ("clownPictureInteractible", Sleeper(clown)), ("clownPictureSpriteRenderer", clown.GetComponent<SpriteRenderer>()));

        s = Spot(r, "CeilingFan");
        Add<InteractionCeilingFan>(s, ("fanBladeInteractible", Sleeper(Body(s, "Blade", Vector3.up, false))), ("fanSpriteGO", Pic(s, "Fan")),
            ("brokenFanSpriteGO", Pic(s, "BrokenFan", false)));

        // The bubble is a prefab rather than part of the room, so the fish head gets a prefab to
        // create from. Its destroy timer is 8.
        GameObject bubble = Prefab("Bubble", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
        Add<BubbleMovement>(bubble, ("destroyTimer", 8f), ("rigidbody2D", bubble.GetComponent<Rigidbody2D>()));
        s = Spot(r, "FishHead");
        Add<InteractionFishHead>(s, ("bubblePrefab", bubble), ("bubbleSpawnLocalPosition", Vector3.up),
            ("bubbleSplatPS", Particles(s, "Splat")));

        s = Spot(r, "ZombieArm", typeof(Animator));
        Add<InteractionZombieArm>(s, ("animator", Anim(s)), ("highFivePS", Particles(s, "HighFive")));

        // The blob's idle loop: it spits, eats a gnome and spits out a bomb.
        s = Spot(r, "Blob", typeof(Animator));
        // The six-second clip loops. It hides the bomb at 0 s, fires PlaySpitPS at 1 s, EatGnome
        // at 3 s and SpitBomb at 5 s.
        Anim(s).AddState(new AnimationClip("Idle", 6f, true).SetActive(0f, "Bomb", false).AddEvent(1f, "PlaySpitPS").AddEvent(3f, "EatGnome")
            .AddEvent(5f, "SpitBomb"));
        Add<BlobController>(s, ("spitPS", Particles(s, "Spit")), ("_bombGO", Pic(s, "Bomb", false)));
    }

    /// <summary>
    /// A trigger with its sprite at the next free place: seven columns clear of the touch toys,
    /// rows four apart.
    /// </summary>
    private static GameObject Spot(Transform r, string name, params Type[] components)
    {
        // Both coordinates use the same value, because spot % 7 is read before spot++ runs. Spot 0
        // gives x -10, y 0. Spot 8 gives column 8 % 7 = 1, so x -7.5, and row 8 / 7 = 1, so y 4.
        GameObject go = Toy(r, name, new Vector2(new[] { -10f, -7.5f, -5f, 0f, 5f, 7.5f, 10f }[spot % 7], 4f * (spot++ / 7)), components);
        // Every spot's collider is a trigger, unlike the solid bodies made by Body.
        Col(go).isTrigger = true;
        return go;
    }

    private static GameObject Pic(GameObject parent, string name, bool active = true)
    {
        GameObject go = Child(parent.transform, name, typeof(SpriteRenderer));
        // With active false the child is still created, just hidden.
        go.SetActive(active);
        return go;
    }

    private static GameObject Body(GameObject parent, string name, Vector3 at, bool active = true, params Type[] components)
    {
        GameObject go = Pic(parent, name, active);
        go.transform.localPosition = at;
        // A BoxCollider2D is always added first, before any extra components, so Col and Sleeper
        // find a collider on every body.
        return With(go, new[] { typeof(BoxCollider2D) }.Concat(components).ToArray());
    }

    /// <summary>
    /// An item lying in the room, found by a tap.
    /// </summary>
    private static void Lying(Transform r, ItemCodeName code, Vector2 at)
    {
        Add<WeaponHiddenObject>(Toy(r, code.ToString(), at), ("_itemCodeName", code));
    }

    /// <summary>
    /// An item lying hidden by its secret: above it, or behind it at z 1.
    /// </summary>
    private static GameObject Hidden(GameObject secret, ItemCodeName code, Vector3 at)
    {
        GameObject go = Body(secret, code.ToString(), at);
        // Unlike Lying, the item object is a child of its secret, so it moves with the secret and
        // hides with it.
        Add<WeaponHiddenObject>(go, ("_itemCodeName", code));
        return go;
    }

    private static Collider2D Col(GameObject go)
    {
        return go.GetComponent<Collider2D>();
    }

    private static Animator Anim(GameObject go)
    {
        return go.GetComponent<Animator>();
    }

    private static Interactible Sleeper(GameObject go)
    {
        // Sleeper adds a new Rigidbody2D and needs a Collider2D already on the object, which Body
        // provides.
        return Add<Interactible>(go, ("body", go.AddComponent<Rigidbody2D>()), ("collider", Col(go)), ("sleepUntilInteraction", true));
    }

    private static ParticleSystem Particles(GameObject parent, string name)
    {
        return Child(parent.transform, name, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
    }

    private static T Off<T>(T behaviour) where T : Behaviour
    {
        // The component stays on its object, only disabled, so a script holding it can enable it
        // later.
        behaviour.enabled = false;
        return behaviour;
    }
}
