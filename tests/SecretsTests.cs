/*
 * Plays a new game through its rooms, finding every hidden item by the actions its secret needs,
 * then checks the item popup, the room UI, the sounds and the room toys. Each test starts its own
 * game in the constructor. Enter swaps the room scene, Hit equips an item and feeds collider
 * contacts, and FindAll runs each secret as tap-before, find, check sparkle, tap-after. Order
 * matters throughout: items collected early are the weapons that open later secrets, so reordering
 * the lists can leave an item locked when it is needed.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Code = ItemCodeName;
using Object = UnityEngine.Object;

public class SecretsTests : EngineTest
{
    private readonly GameController game;

    public SecretsTests()
    {
        game = StartGame();
    }

    /// <summary>Leaves the room for another, as the map's room button does.</summary>
    private void Enter(string room)
    {
        // The current room scene is unloaded and the room closed before the next one loads
        // additively; half a second of engine time lets the async load finish before the test
        // looks for its objects.
        SceneManager.UnloadSceneAsync(game.currentSceneReferences.sceneName);
        game.CloseCurrentRoom();
        SceneManager.LoadSceneAsync(room, LoadSceneMode.Additive);
        Engine.Run(0.5f);
    }

    private static T Find<T>() where T : Component => Object.FindObjectOfType<T>();

    /// <summary>
    /// Inactive children are searched too, and First throws if no child has the name, so a renamed
    /// object fails loudly.
    /// </summary>
    private static GameObject Named(Component root, string name) => root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    /// <summary>Takes the item in hand and hits the thing with it (a gun with a new shot each
    /// time): some enters, then a stay each frame for the given time.</summary>
    private void Hit(Component thing, Code item, int enters = 1, float stay = 0f)
    {
        // The item's prefab is equipped through the game's own weapon path, and currentWeapon is
        // read after that call.
        game.UseWeapon(game.GetItemPrefabWithCodeName(item), new Vector3(0f, -9f, 0f));
        Weapon weapon = game.currentWeapon;
        void Touch(ContactPhase phase)
        {
            // A shootable weapon fires a new shot on every touch, so each contact comes from a
            // fresh projectile rather than the gun.
            if (weapon.type == WeaponType.Shootable) weapon.Shoot(thing.transform.position, 0f);
            // The last DestroyOnHit found is taken as the shot just fired; melee weapons touch
            // with their own collider.
            Component hitter = weapon.type == WeaponType.Shootable ? Object.FindObjectsOfType<DestroyOnHit>().Last() : weapon;
            Engine.Contact(hitter.GetComponent<Collider2D>(), thing.GetComponent<Collider2D>(), phase);
        }
        // Enters go first; passing 0 gives only stays, which is how the timed secrets are driven.
        for (int i = 0; i < enters; i++) Touch(ContactPhase.Enter);
        // The loop steps t by 1/60 and advances one frame after each Stay, so a stay of 1.6 gives
        // about 96 Stay contacts, one per frame.
        for (float t = 0f; t < stay; t += 1f / 60, Engine.Frame()) Touch(ContactPhase.Stay);
    }

    /// <summary>
    /// A sparkle counts as on the thing if any SecretParticleSystem lies within 2 units of it.
    /// </summary>
    private static bool SparkleAt(Component thing) =>
        Object.FindObjectsOfType<SecretParticleSystem>().Any(p => Vector2.Distance(p.transform.position, thing.transform.position) < 2f);

    /// <summary>Waits for the item popup's reveal and closes it by its button, which shows only then.</summary>
    private void ClosePopup()
    {
        ItemAnimation popup = game.weaponsController.GetNewItemAnimationPopup();
        Button close = Named(popup, "Close").GetComponent<Button>();
        // Before the reveal time neither the close button nor the item name is showing; 1.5
        // seconds later both must be.
        Assert.False(close.gameObject.activeInHierarchy || Named(popup, "Name").activeSelf);
        Engine.Run(1.5f);
        Assert.True(close.gameObject.activeInHierarchy && Named(popup, "Name").activeSelf);
        // The popup is closed through its button's onClick, as a player would do it.
        close.onClick.Invoke();
        Engine.Run(0.5f);
    }

    /// <summary>Finds each secret as its script says; a tap before does nothing, a tap after
    /// collects its item (a lying item is its own secret, found at once).</summary>
    private void FindAll(params (Func<Component> secret, Action<Component> find, Code? item, bool sparkle)[] secrets)
    {
        ItemAnimation popup = game.weaponsController.GetNewItemAnimationPopup();
        foreach ((Func<Component> which, Action<Component> find, Code? item, bool sparkle) in secrets)
        {
            Component secret = which();
            // The collectable part is the WeaponHiddenObject under the secret, inactive included;
            // a lying item has none, so the secret itself is tapped.
            Component collect = (Component)secret.GetComponentInChildren<WeaponHiddenObject>(true) ?? secret;
            string name = secret.GetType().Name + " " + item;
            // The early tap is only tried on a hidden item, and it must leave the item locked.
            if (item != null && collect != secret)
            {
                Tap(collect.transform.position);
                Assert.False(game.itemsLockedData.IsUnlocked((int)item), name);
            }

            find(secret);
            Engine.Run(0.5f);
            // The sparkle must match the expectation in both directions, so a secret that should
            // not sparkle fails if it does.
            Assert.True(sparkle == SparkleAt(secret), name);
            // Secrets with no item, such as the party hat and umbrella, only run their find script
            // and its own asserts.
            if (item == null) continue;

            Tap(collect.transform.position);
            // Collecting must both unlock the item and show the popup, which is then closed before
            // the next secret.
            Assert.True(game.itemsLockedData.IsUnlocked((int)item) && popup.IsShown(), name);
            ClosePopup();
        }
    }

    private static (Func<Component>, Action<Component>, Code?, bool) Lying(Code item) =>
        (() => Object.FindObjectsOfType<WeaponHiddenObject>().First(o => o.name == item.ToString()), s => { }, item, false);

    private static (Func<Component>, Action<Component>, Code?, bool) Secret<T>(Action<Component> find, Code? item, bool sparkle) where T : Component =>
        (() => Find<T>(), find, item, sparkle);

    [Fact]
    public void FromANewGameEveryItemIsFoundThroughTheRoomsAsItsScriptSays()
    {
        // Console output is captured so the test can check that no lookup logged "Could not find";
        // the old writer is restored in finally even when an assert fails.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // The feather from the first room is what opens the water gun in Room2.
            FindAll(Lying(Code.FEATHER));
            Enter("Room2");
            FindAll(Lying(Code.SHOVEL), Secret<InteractionHiddenWaterGun>(s =>
            {
                // No enter contact, only 1.6 seconds of stays with the feather.
                Hit(s, Code.FEATHER, 0, 1.6f);
                Engine.Run(0.6f);
                // After the feather the water gun object is shown and the last animator under the
                // secret is hidden.
                Assert.True(Named(s, "WaterGun").activeSelf && !s.GetComponentsInChildren<Animator>(true).Last().gameObject.activeSelf);
            }, Code.WATER_GUN, true));
            Enter("Room3");
            FindAtticSecrets();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Every item of the game must end unlocked, with its unlockByDefault passed to IsUnlocked.
        Assert.All(game.items, item => Assert.True(game.itemsLockedData.IsUnlocked((int)item.codeName, item.unlockByDefault), item.name));
        Assert.DoesNotContain("Could not find", log.ToString());
    }

    private void FindAtticSecrets()
    {
        // The four lying items come first because the sword, lighter, club and cane open later
        // secrets; found items chain on as well: the throwing star opens the bomb, the club the
        // taser, the taser the shotgun, the punching gun the gnome, and the bomb the dead rat.
        FindAll(Lying(Code.CANE), Lying(Code.LIGHTER), Lying(Code.SPIKED_CLUB), Lying(Code.ULTIMATE_SWORD),
            Secret<InteractionHiddenBlobTongue>(s => Hit(s, Code.ULTIMATE_SWORD), Code.BLOB_TONGUE, false),
            Secret<InteractionHiddenEyeballGun>(s => Hit(s, Code.ULTIMATE_SWORD), Code.EYEBALL_GUN, false),
            Secret<InteractionHiddenThrowingStar>(s =>
            {
                LetterInteraction[] letters = s.GetComponentsInChildren<LetterInteraction>();
                // Letters are tapped by index in this order, repeats included.
                foreach (int id in new[] { 0, 1, 2, 6, 0, 1, 2, 2, 6 }) Tap(letters[id].transform.position);
            }, Code.THROWING_STAR, true),
            Secret<InteractionHiddenBomb>(s => Hit(s, Code.THROWING_STAR), Code.BOMB, true),
            Secret<InteractionHiddenFreezeGun>(s => Hit(s, Code.LIGHTER, 0, 3.1f), Code.FREEZE_GUN, false),
            Secret<InteractionHiddenTaser>(s => Hit(s, Code.SPIKED_CLUB), Code.TASER, true),
            Secret<InteractionHiddenShotgun>(s => Hit(s, Code.TASER, 1, 1.1f), Code.SHOTGUN, false),
            Secret<InteractionHiddenSissors>(s => Hit(s, Code.CANE, 2), Code.SISSORS, true),
            Secret<InteractionHiddenTattooGun>(s => Hit(s, Code.WATER_GUN), Code.TATTOO_GUN, true),
            Secret<InteractionHiddenZombiePunchingGun>(s => Hit(s, Code.SHOVEL), Code.ZOMBIE_PUNCHING_GUN, true),
            Secret<InteractionHiddenGnome>(s => Hit(s, Code.ZOMBIE_PUNCHING_GUN, 3), Code.GNOME, true),
            Secret<InteractionHiddenPartyHat>(s =>
            {
                // Five taps leave the hat's body dynamic and the animator's laughing bool set.
                for (int i = 0; i < 5; i++) Tap(s.transform.position);
                Assert.Equal((RigidbodyType2D.Dynamic, true), (s.GetComponentInChildren<Rigidbody2D>().bodyType, s.GetComponent<Animator>().Bools["laughing"]));
            }, null, false),
            Secret<InteractionHiddenUmbrella>(s =>
            {
                Tap(s.transform.position);
                // GetComponentsInChildren lists the root's own collider first, so index 1 is the
                // first child collider; one tap must make the pair ignore each other.
                Assert.True(Physics2D.GetIgnoreCollision(s.GetComponent<Collider2D>(), s.GetComponentsInChildren<Collider2D>()[1]));
            }, null, false),
            Secret<InteractionHiddenDeadRat>(s =>
            {
                Hit(s, Code.BOMB);
                // The bomb must fire exactly one trigger on the rat mother's animator, and it must
                // be enter.
                Assert.Equal("enter", s.GetComponentInChildren<RatMotherAnimation>().GetComponent<Animator>().Triggers.Single());
            }, Code.DEAD_RAT, true));
    }

    [Fact]
    public void CollectingAFoundItemPlaysThePopupWhichHandsItOverOnClose()
    {
        // The taser lamp sits in Room3 and opens with the spiked club, which a new game can use
        // without finding it first.
        Enter("Room3");
        InteractionHiddenTaser lamp = Find<InteractionHiddenTaser>();
        Hit(lamp, Code.SPIKED_CLUB);
        SecretParticleSystem sparkle = Find<SecretParticleSystem>();
        Tap(lamp.transform.position);

        ItemAnimation popup = game.weaponsController.GetNewItemAnimationPopup();
        // The counter's total is the number of item code names the room info lists for ROOM_3.
        int toys = game.roomInfoManager.GetRoomInfoForRoomName(RoomCodeName.ROOM_3).itemCodeNames.Length;
        Transform ui = game.uiController.transform;
        Assert.Equal((true, "Taser"), (popup.IsShown(), Named(popup, "Name").GetComponent<TMP_Text>().text));
        // The first list separator shows the room's found count, which is 1 after the taser.
        Assert.Equal($"Hidden Toys 1/{toys}", ui.GetComponentsInChildren<RoomInfoListSeparator>(true)[0].GetComponentInChildren<TMP_Text>(true).text);
        // The taser's entry in the weapon list turns white once it is found.
        Assert.Equal(Color.white, ui.GetComponentsInChildren<WeaponListItem>(true).Single(i => i.item.codeName == Code.TASER).GetComponent<Image>().color);
        // The choir sound must be playing on one of the audio object's sources.
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == AudioManager.CHOIR_SOUND);

        ClosePopup();
        // The first trigger recorded on the popup's animator is show.
        Assert.Equal("show", popup.GetComponent<Animator>().Triggers.First());
        Assert.False(popup.IsShown());
        // Closing hands the taser over as the current weapon, placed where the lamp stands.
        Assert.Equal((Code.TASER, lamp.transform.position), (game.currentWeapon.codeName, game.currentWeapon.transform.position));
        Engine.Run(3.5f);
        // Unity's == treats a destroyed object as null, so this passes once the sparkle is
        // destroyed, which Assert.Null would not see.
        Assert.True(sparkle == null);
    }

    [Fact]
    public void RoomToysAnswerTheirTapsAndItems()
    {
        // The zombie arm in the first room answers a punch with one emitted particle.
        Hit(GameScenes.ZombieArm, Code.ZOMBIE_PUNCHING_GUN);
        Assert.Equal(1, GameScenes.ZombieArm.GetComponentInChildren<ParticleSystem>().Emitted);
        Enter("Room3");

        BeachBallInteraction ball = Find<BeachBallInteraction>();
        Transform mother = Named(ball, "Mother").transform;
        Hit(ball, Code.SISSORS);
        Engine.Run(0.5f);
        // A scissors hit hides the ball sprite, plays its particles once and drops its body into
        // physics.
        Assert.Equal((false, 1, RigidbodyType2D.Dynamic), (ball.GetComponent<SpriteRenderer>().enabled, ball.GetComponentInChildren<ParticleSystem>().PlayCount,
            ball.GetComponentInChildren<Rigidbody2D>().bodyType));
        // Half a second in, the mother sits at local y -1.35; 4.5 seconds later she has reached
        // -18, each checked to 3 digits.
        Assert.Equal(-1.35f, mother.localPosition.y, 3);
        Engine.Run(4.5f);
        Assert.Equal(-18f, mother.localPosition.y, 3);

        InteractionBlueHead head = Find<InteractionBlueHead>();
        Transform face = Named(head, "Head").transform;
        Vector3 rest = face.localPosition;
        Tap(head.transform.position);
        // A tap on the head plays the no-thank-you voice as a one-shot on the third audio source.
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>()[2].OneShots, s => s.clip.name == AudioManager.VOICE_NOTHANKYOU);
        // The dodge bobs up and back once, then the head rests.
        Engine.Run(0.5f);
        Assert.Equal(rest, face.localPosition);
        Hit(head, Code.TASER);
        Engine.Run(1f);
        // A taser hit fires hide, turns off the head's collider and hides its Head child; the body
        // is not yet dynamic.
        Assert.Equal(("hide", false, false), (head.GetComponent<Animator>().Triggers.Single(), head.GetComponent<Collider2D>().enabled, Named(head, "Head").activeSelf));
        Assert.NotEqual(RigidbodyType2D.Dynamic, head.GetComponentInChildren<Rigidbody2D>().bodyType);
        Engine.Run(0.6f);
        // Another 0.6 seconds later the body falls, its interactible draws at sorting order 4 and
        // its TurnOnTouch is gone.
        Assert.Equal((RigidbodyType2D.Dynamic, 4, (TurnOnTouch)null), (head.GetComponentInChildren<Rigidbody2D>().bodyType,
            head.GetComponentInChildren<Interactible>().GetComponent<SpriteRenderer>().sortingOrder, head.GetComponentInChildren<TurnOnTouch>()));

        InteractionCeilingFan fan = Find<InteractionCeilingFan>();
        Hit(fan, Code.THROWING_STAR);
        Engine.Frame();
        // One frame after the star hits, the fan is swapped for its broken version and starts
        // falling.
        Assert.Equal((false, true, RigidbodyType2D.Dynamic), (Named(fan, "Fan").activeSelf, Named(fan, "BrokenFan").activeSelf,
            fan.GetComponentInChildren<Rigidbody2D>().bodyType));

        InteractionFishHead fish = Find<InteractionFishHead>();
        Tap(fish.transform.position);
        // The second tap pops the bubble the first tap made; it is gone and 4 to 6 particles have
        // been emitted.
        Tap(fish.GetComponentInChildren<BubbleMovement>().transform.position);
        Assert.InRange(fish.GetComponentInChildren<ParticleSystem>().Emitted, 4, 6);
        Assert.Null(fish.GetComponentInChildren<BubbleMovement>());

        // The last arm found is taken as the one in Room3, since the first room has its own.
        InteractionZombieArm arm = Object.FindObjectsOfType<InteractionZombieArm>().Last();
        Hit(arm, Code.ZOMBIE_PUNCHING_GUN);
        Assert.Equal(1, arm.GetComponentInChildren<ParticleSystem>().Emitted);

        // The blob's idle loop spits, eats a gnome and spits out the bomb once in six seconds.
        BlobController blob = Find<BlobController>();
        // Play count is read before the wait, so the check counts only the spits in these six
        // seconds.
        int spits = blob.spitPS.PlayCount;
        Engine.Run(6f);
        Assert.Equal(spits + 3, blob.spitPS.PlayCount);

        // The rat mother enters on the crack's bomb: the camera shakes, then she speaks.
        RatMotherAnimation rat = Find<RatMotherAnimation>();
        Transform view = Camera.main.transform;
        Vector3 before = view.position;
        Hit(Find<InteractionHiddenDeadRat>(), Code.BOMB);
        Engine.Run(0.6f);
        // Distance is measured from the camera's place before the blast: over 0.01 while shaking,
        // back under 0.01 after the bubble closes.
        Assert.True(Vector3.Distance(before, view.position) > 0.01f);
        Engine.Run(0.5f);
        Assert.True(Named(rat, "Bubble").activeSelf);
        Engine.Run(2.5f);
        Assert.True(Vector3.Distance(before, view.position) < 0.01f && !Named(rat, "Bubble").activeSelf);
    }
}
