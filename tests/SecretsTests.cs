using System;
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
        game = EnterAttic();
    }

    /// <summary>Starts the game and goes on to the attic, as the map's room button does.</summary>
    private static GameController EnterAttic()
    {
        GameController game = StartGame();
        SceneManager.UnloadSceneAsync("Room1");
        game.CloseCurrentRoom();
        SceneManager.LoadSceneAsync("Room3", LoadSceneMode.Additive);
        Engine.Run(0.5f);
        return game;
    }

    private static T Find<T>() where T : Component => Object.FindObjectOfType<T>();

    private static GameObject Named(Component root, string name) => root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    /// <summary>Takes the item in hand and hits the thing with it (a gun with a new shot each
    /// time): some enters, then a stay each frame for the given time.</summary>
    private void Hit(Component thing, Code item, int enters = 1, float stay = 0f)
    {
        game.UseWeapon(game.GetItemPrefabWithCodeName(item), new Vector3(0f, -9f, 0f));
        Weapon weapon = game.currentWeapon;
        void Touch(ContactPhase phase)
        {
            if (weapon.type == WeaponType.Shootable) weapon.Shoot(thing.transform.position, 0f);
            Component hitter = weapon.type == WeaponType.Shootable ? Object.FindObjectsOfType<DestroyOnHit>().Last() : weapon;
            Engine.Contact(hitter.GetComponent<Collider2D>(), thing.GetComponent<Collider2D>(), phase);
        }
        for (int i = 0; i < enters; i++) Touch(ContactPhase.Enter);
        for (float t = 0f; t < stay; t += 1f / 60, Engine.Frame()) Touch(ContactPhase.Stay);
    }

    private static bool SparkleAt(Component thing) =>
        Object.FindObjectsOfType<SecretParticleSystem>().Any(p => Vector2.Distance(p.transform.position, thing.transform.position) < 2f);

    [Fact]
    public void EachSecretIsFoundAsItsScriptSaysAndGivesUpItsItem()
    {
        ItemAnimation popup = game.weaponsController.GetNewItemAnimationPopup();
        (Type script, Action<Component> find, Code? item, bool sparkle)[] secrets =
        {
            (typeof(InteractionHiddenBlobTongue), s => Hit(s, Code.ULTIMATE_SWORD), Code.BLOB_TONGUE, false),
            (typeof(InteractionHiddenEyeballGun), s => Hit(s, Code.ULTIMATE_SWORD), Code.EYEBALL_GUN, false),
            (typeof(InteractionHiddenThrowingStar), s =>
            {
                LetterInteraction[] letters = s.GetComponentsInChildren<LetterInteraction>();
                foreach (int id in new[] { 0, 1, 2, 6, 0, 1, 2, 2, 6 }) Tap(letters[id].transform.position);
            }, Code.THROWING_STAR, true),
            (typeof(InteractionHiddenBomb), s => Hit(s, Code.THROWING_STAR), Code.BOMB, true),
            (typeof(InteractionHiddenFreezeGun), s =>
            {
                Hit(s, Code.LIGHTER, 0, 3.1f);
                ((InteractionHiddenFreezeGun)s).SpitUp();
            }, Code.FREEZE_GUN, false),
            (typeof(InteractionHiddenTaser), s => Hit(s, Code.SPIKED_CLUB), Code.TASER, true),
            (typeof(InteractionHiddenShotgun), s => Hit(s, Code.TASER, 1, 1.1f), Code.SHOTGUN, false),
            (typeof(InteractionHiddenSissors), s => Hit(s, Code.CANE, 2), Code.SISSORS, true),
            (typeof(InteractionHiddenWaterGun), s => Hit(s, Code.FEATHER, 0, 1.6f), Code.WATER_GUN, true),
            (typeof(InteractionHiddenTattooGun), s => Hit(s, Code.WATER_GUN), Code.TATTOO_GUN, true),
            (typeof(InteractionHiddenZombiePunchingGun), s => Hit(s, Code.SHOVEL), Code.ZOMBIE_PUNCHING_GUN, true),
            (typeof(InteractionHiddenGnome), s => Hit(s, Code.ZOMBIE_PUNCHING_GUN, 3), Code.GNOME, true),
            (typeof(InteractionHiddenPartyHat), s =>
            {
                for (int i = 0; i < 5; i++) Tap(s.transform.position);
                Assert.Equal((RigidbodyType2D.Dynamic, true), (s.GetComponentInChildren<Rigidbody2D>().bodyType, s.GetComponent<Animator>().Bools["laughing"]));
            }, null, false),
            (typeof(InteractionHiddenUmbrella), s =>
            {
                Tap(s.transform.position);
                Assert.True(Physics2D.GetIgnoreCollision(s.GetComponent<Collider2D>(), s.GetComponentsInChildren<Collider2D>()[1]));
            }, null, false),
            (typeof(InteractionHiddenDeadRat), s =>
            {
                Hit(s, Code.BOMB);
                Assert.Equal("enter", s.GetComponentInChildren<RatMotherAnimation>().GetComponent<Animator>().Triggers.Single());
            }, Code.DEAD_RAT, true)
        };

        foreach ((Type script, Action<Component> find, Code? item, bool sparkle) in secrets)
        {
            Component secret = (Component)Object.FindObjectOfType(script);
            Component collect = (Component)secret.GetComponentInChildren<WeaponHiddenObject>(true) ?? secret;
            if (item != null)
            {
                Tap(collect.transform.position);
                Assert.False(game.itemsLockedData.IsUnlocked((int)item), script.Name);
            }

            find(secret);
            Engine.Run(0.5f);
            Assert.True(sparkle == SparkleAt(secret), script.Name);
            if (item == null) continue;

            Tap(collect.transform.position);
            Assert.True(game.itemsLockedData.IsUnlocked((int)item) && popup.IsShown(), script.Name);
            popup.GetComponentInChildren<Button>(true).onClick.Invoke();
            Engine.Run(0.5f);
        }
    }

    [Fact]
    public void CollectingAFoundItemPlaysThePopupWhichHandsItOverOnClose()
    {
        InteractionHiddenTaser lamp = Find<InteractionHiddenTaser>();
        Hit(lamp, Code.SPIKED_CLUB);
        SecretParticleSystem sparkle = Find<SecretParticleSystem>();
        Tap(lamp.transform.position);

        ItemAnimation popup = game.weaponsController.GetNewItemAnimationPopup();
        int toys = game.roomInfoManager.GetRoomInfoForRoomName(RoomCodeName.ROOM_3).itemCodeNames.Length;
        Transform ui = game.uiController.transform;
        Assert.Equal((true, "Taser"), (popup.IsShown(), Named(popup, "Name").GetComponent<TMP_Text>().text));
        Assert.Equal($"Hidden Toys 1/{toys}", ui.GetComponentsInChildren<RoomInfoListSeparator>(true)[0].GetComponentInChildren<TMP_Text>(true).text);
        Assert.Equal(Color.white, ui.GetComponentsInChildren<WeaponListItem>(true).Single(i => i.item.codeName == Code.TASER).GetComponent<Image>().color);
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == AudioManager.CHOIR_SOUND);

        Engine.Run(1.5f);
        Assert.Equal("show", popup.GetComponent<Animator>().Triggers.Last());
        popup.GetComponentInChildren<Button>(true).onClick.Invoke();
        Engine.Run(0.5f);
        Assert.False(popup.IsShown());
        Assert.Equal((Code.TASER, lamp.transform.position), (game.currentWeapon.codeName, game.currentWeapon.transform.position));
        Engine.Run(3.5f);
        Assert.True(sparkle == null);
    }

    [Fact]
    public void RoomToysAnswerTheirTapsAndItems()
    {
        BeachBallInteraction ball = Find<BeachBallInteraction>();
        Transform mother = Named(ball, "Mother").transform;
        Hit(ball, Code.SISSORS);
        Engine.Run(0.5f);
        Assert.Equal((false, 1, RigidbodyType2D.Dynamic), (ball.GetComponent<SpriteRenderer>().enabled, ball.GetComponentInChildren<ParticleSystem>().PlayCount,
            ball.GetComponentInChildren<Rigidbody2D>().bodyType));
        Assert.Equal(-1.35f, mother.localPosition.y, 3);
        Engine.Run(4.5f);
        Assert.Equal(-18f, mother.localPosition.y, 3);

        InteractionBlueHead head = Find<InteractionBlueHead>();
        Tap(head.transform.position);
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>()[2].OneShots, s => s.clip.name == AudioManager.VOICE_NOTHANKYOU);
        Hit(head, Code.TASER);
        head.FinishedHideAnimation();
        Engine.Frame();
        Assert.Equal(("hide", false), (head.GetComponent<Animator>().Triggers.Single(), head.GetComponent<Collider2D>().enabled));
        Assert.Equal((RigidbodyType2D.Dynamic, 4, (TurnOnTouch)null), (head.GetComponentInChildren<Rigidbody2D>().bodyType,
            head.GetComponentInChildren<Interactible>().GetComponent<SpriteRenderer>().sortingOrder, head.GetComponentInChildren<TurnOnTouch>()));

        InteractionCeilingFan fan = Find<InteractionCeilingFan>();
        Hit(fan, Code.THROWING_STAR);
        Engine.Frame();
        Assert.Equal((false, true, RigidbodyType2D.Dynamic), (Named(fan, "Fan").activeSelf, Named(fan, "BrokenFan").activeSelf,
            fan.GetComponentInChildren<Rigidbody2D>().bodyType));

        InteractionFishHead fish = Find<InteractionFishHead>();
        Tap(fish.transform.position);
        Tap(fish.GetComponentInChildren<BubbleMovement>().transform.position);
        Assert.InRange(fish.GetComponentInChildren<ParticleSystem>().Emitted, 4, 6);
        Assert.Null(fish.GetComponentInChildren<BubbleMovement>());

        InteractionZombieArm arm = Object.FindObjectsOfType<InteractionZombieArm>().Last();
        Hit(arm, Code.ZOMBIE_PUNCHING_GUN);
        Assert.Equal(1, arm.GetComponentInChildren<ParticleSystem>().Emitted);

        BlobController blob = Find<BlobController>();
        blob.SpitBomb();
        Assert.Equal((1, true), (blob.spitPS.PlayCount, Named(blob, "Bomb").activeSelf));

        RatMotherAnimation rat = Find<RatMotherAnimation>();
        rat.ShowBubbleSpeech(1);
        Assert.True(Named(rat, "Bubble").activeSelf);
        Engine.Run(1.5f);
        Transform view = Camera.main.transform;
        Vector3 before = view.position;
        rat.TriggerCameraShake();
        Engine.Frame();
        Assert.True(Vector3.Distance(before, view.position) > 0.01f);
        Engine.Run(2f);
        Assert.True(Vector3.Distance(before, view.position) < 0.01f);
    }
}
