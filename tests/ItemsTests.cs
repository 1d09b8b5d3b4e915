/*
 * Exercises items: the backpack panel and the item info popup, dragging a held item and putting it
 * away at the backpack, water gun shots and the on-hit behaviours of their bullets, and the bomb.
 * Press and Release set the mouse and step one frame. Use equips an item by code name at the
 * origin and returns the current weapon after a frame. Fire writes fields on the bullet prefab,
 * taps at an aim point and returns the newly spawned DestroyOnHit. Played counts the one-shots of
 * a clip across every AudioSource on the audio object.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ItemsTests : EngineTest
{
    private readonly GameController game;

    /// <summary>
    /// xUnit creates a new instance for each fact, so every test starts from a fresh game.
    /// </summary>
    public ItemsTests() => game = StartGame();

    private static void Press(Vector3 world)
    {
        Engine.SetMouse(true, Camera.main.WorldToScreenPoint(world));
        Engine.Frame();
    }

    private static void Release(Vector3 world)
    {
        Engine.SetMouse(false, Camera.main.WorldToScreenPoint(world));
        Engine.Frame();
    }

    private Weapon Use(ItemCodeName codeName)
    {
        game.UseWeapon(game.GetItemPrefabWithCodeName(codeName), Vector3.zero);
        Engine.Frame();
        return game.currentWeapon;
    }

    private static DestroyOnHit Fire(Vector3 aim, params object[] prefabFields)
    {
        // prefabFields alternates names and values, for example ("sticky", true, "onHitAction",
        // OnHitActionType.Stick) sets two fields. These values stay on the prefab for later Fire
        // calls in the same test, which is why later calls set breakable or sticky back
        // explicitly.
        for (int i = 0; i < prefabFields.Length; i += 2) Engine.SetField(GameScenes.Drop, (string)prefabFields[i], prefabFields[i + 1]);
        // The bullets that exist before the shot are snapshotted so the new one can be picked out.
        // Single fails the test if the tap spawns no bullet or more than one.
        DestroyOnHit[] before = Object.FindObjectsOfType<DestroyOnHit>();
        Press(aim);
        Release(aim);
        Engine.Frame();
        return Object.FindObjectsOfType<DestroyOnHit>().Single(b => !before.Contains(b));
    }

    private static int Played(string clip) => GameScenes.Audio.GetComponents<AudioSource>().Sum(s => s.OneShots.Count(c => c.clip.name == clip));

    [Fact]
    public void PanelGroupsByRoomUsesUnlockedHintsLockedAndBackpackPutsShootableAway()
    {
        WeaponsController weapons = game.weaponsController;
        WeaponsPanel panel = Named<WeaponsPanel>(weapons, "WeaponsPanel");
        ItemInfoController info = weapons.itemInfoController;
        GameScenes.BackpackButton.onClick.Invoke();
        Engine.Run(0.5f);
        // The Found label reads 1 out of all items, and the first two room groups, Bunny Room and
        // Garden, list two slots each.
        Assert.True(panel.IsShown());
        Assert.Equal("1/" + game.items.Length, Named<TMP_Text>(panel, "Found").text);
        Assert.Equal(new[] { "Bunny Room:2", "Garden:2" }, panel.GetComponentsInChildren<RoomItemGroup>(true).Take(2)
            .Select(g => g.roomNameText.text + ":" + g.GetComponentsInChildren<WeaponListItem>(true).Length));
        WeaponListItem Slot(string name) => panel.GetComponentsInChildren<WeaponListItem>(true).First(s => s.item.name == name);

        // Feather is still locked. Its info shows the hint text with no Select button, and nothing
        // gets equipped.
        Slot("Feather").GetComponent<Button>().onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Equal((true, "Something up there tickles", false), (info.IsShown(), Named<TMP_Text>(info, "Description").text, Named<Button>(info, "Select").gameObject.activeSelf));
        Assert.Null(game.currentWeapon);

        // Tapping the Bat slot equips it at the room's default position and closes the panel,
        // without going through the info popup.
        Slot("Bat").GetComponent<Button>().onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Equal(("Bat(Clone)", GameScenes.Room.defaultPosition), (game.currentWeapon.name, (Vector2)game.currentWeapon.transform.position));
        Assert.False(panel.IsShown());

        // The water gun is unlocked by its code-name index. Its info text explains usage, and
        // Select equips it, shows the CurrentShootable icon and leaves exactly one Weapon in the
        // scene.
        game.itemsLockedData.Unlock((int)ItemCodeName.WATER_GUN);
        GameScenes.BackpackButton.onClick.Invoke();
        Slot("Water Gun").Info();
        Engine.Run(0.5f);
        Assert.Equal("How to use: Tap anywhere to shoot. Hold for a more powerful shot.", Named<TMP_Text>(info, "Description").text);
        Named<Button>(info, "Select").onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Equal(("Water Gun(Clone)", true), (game.currentWeapon.name, Named<Image>(weapons, "CurrentShootable").gameObject.activeSelf));
        Assert.Single(Object.FindObjectsOfType<Weapon>());

        // With a shootable held, the backpack button puts it away. This clears the current weapon,
        // keeps the panel closed, plays the backpack sound once and leaves no Weapon.
        GameScenes.BackpackButton.onClick.Invoke();
        Engine.Run(0.5f);
        Assert.Equal((false, false, 1), (game.currentWeapon != null, panel.IsShown(), Played(AudioManager.BACKPACK)));
        Assert.Empty(Object.FindObjectsOfType<Weapon>());
    }

    /// <summary>Presses at a world point and drags to a point of the screen for a second.</summary>
    private static void Drag(Vector3 from, Vector3 toScreen)
    {
        Press(from);
        Engine.SetMouse(true, toScreen);
        Engine.Run(1f);
    }

    [Fact]
    public void DroppedItemIsSwungAndPutAwayAtTheBackpackOnScreen()
    {
        Weapon feather = Use(ItemCodeName.FEATHER);
        Animator backpack = Named<Animator>(game.weaponsController, "Backpack");
        // The backpack's screen point is captured before any pan, so later checks can compare it
        // on screen.
        Vector3 bagOnScreen = Camera.main.WorldToScreenPoint(game.weaponsController.PutAwayItemPosition());

        // Let go in the middle of the room, it stays.
        Drag(feather.transform.position, Camera.main.WorldToScreenPoint(Vector3.zero));
        // While an item is being dragged, the backpack animator's open flag is set.
        Assert.True(backpack.Bools["open"]);
        Engine.SetMouse(false, Camera.main.WorldToScreenPoint(Vector3.zero));
        Engine.Frame();
        Assert.True(game.currentWeapon == feather && Vector2.Distance(feather.transform.position, Vector2.zero) < 0.5f);
        // Turned past half a turn, it keeps its angle.
        feather.transform.rotation = Quaternion.Euler(0f, 0f, 200f);
        Engine.Frame();
        Assert.InRange(feather.transform.eulerAngles.z, 195f, 205f);

        // After a pan the backpack is where it was on the screen.
        Drag(new Vector3(4f, 8f, 0f), Camera.main.WorldToScreenPoint(new Vector3(2f, 8f, 0f)));
        Release(new Vector3(2f, 8f, 0f));
        Assert.True(Camera.main.transform.position.x > 1f);
        Assert.True(Vector2.Distance(bagOnScreen, Camera.main.WorldToScreenPoint(game.weaponsController.PutAwayItemPosition())) < 1f);

        Drag(feather.transform.position, bagOnScreen);
        // Dragged onto the bag, the feather ends within 50 pixels of it and the animator's near
        // flag is set.
        Assert.True(Vector2.Distance(Camera.main.WorldToScreenPoint(feather.transform.position), bagOnScreen) < 50f);
        Assert.True(backpack.Bools["near"]);
        Engine.SetMouse(false, bagOnScreen);
        Engine.Frame();
        // Unity's == reports a destroyed object as null, so letting go over the bag has destroyed
        // the feather and cleared the current weapon.
        Assert.True(game.currentWeapon == null && feather == null);
        Assert.False(backpack.Bools["open"]);
    }

    [Fact]
    public void ShootableFiresAtTapsHarderWhenHeldAndBulletsHitOrExpire()
    {
        Weapon gun = Use(ItemCodeName.WATER_GUN);
        // The aim point is 5 units to the right of the gun, on the same height.
        Vector3 aim = gun.transform.position + Vector3.right * 5f;

        DestroyOnHit tapped = Fire(aim);
        Press(aim);
        // Holding the press for a second before letting go gives the charged shot.
        Engine.Run(1f);
        Release(aim);
        Engine.Run(0.1f);
        // The tapped bullet is still alive at this point, so the held bullet is the only other
        // one.
        DestroyOnHit held = Object.FindObjectsOfType<DestroyOnHit>().Single(b => b != tapped);
        Vector2 slow = tapped.GetComponent<Rigidbody2D>().velocity, fast = held.GetComponent<Rigidbody2D>().velocity;
        // The held shot flies more than three times faster along x than the tapped shot, with no
        // vertical speed, and firing leaves the gun equipped.
        Assert.True(slow.x > 0f && fast.x > 3f * slow.x && fast.y == 0f);
        Assert.Same(gun, game.currentWeapon);

        // Hitting the floor destroys the held bullet. BOX_HIT is a set of clips, and summing
        // Played over them shows exactly one of them played.
        Engine.Contact(held.GetComponent<Collider2D>(), GameScenes.Floor, ContactPhase.Enter);
        Engine.Frame();
        Assert.True(held == null);
        Assert.Equal(1, AudioManager.BOX_HIT.Sum(Played));
        // The tapped bullet never hits anything and is gone three seconds later.
        Engine.Run(3f);
        Assert.True(tapped == null);
    }

    [Fact]
    public void BulletsStickHideBreakOrPingPongAsSet()
    {
        Weapon gun = Use(ItemCodeName.WATER_GUN);
        game.ReviveBunnyFromPrefab(GameScenes.Bunnies[0]);
        Collider2D spine = game.currentBunny.colliders[0];
        Vector3 aim = gun.transform.position + Vector3.right * 5f;

        // A sticky Stick bullet that touches the spine at its own position becomes a child of the
        // spine with its collider off. It adds one Sticker there and spawns one HeartItem.
        DestroyOnHit stuck = Fire(aim, "sticky", true, "stickerCooldown", -1f, "onHitAction", OnHitActionType.Stick);
        Engine.Contact(stuck.GetComponent<Collider2D>(), spine, ContactPhase.Enter, stuck.transform.position);
        Assert.Equal((spine.transform, false), (stuck.transform.parent, stuck.GetComponent<Collider2D>().enabled));
        Assert.Single(spine.GetComponentsInChildren<Sticker>());
        Assert.Single(Object.FindObjectsOfType<HeartItem>());

        // A trigger bullet hurts, sticks and leaves its splash on the bunny as well.
        DestroyOnHit touched = Fire(aim, "hitType", HitType.Trigger);
        // isTrigger is set on this instance as well as hitType on the prefab. The bullet is moved
        // onto the spine before the contact, and the counts of 2 include the first bullet.
        touched.GetComponent<Collider2D>().isTrigger = true;
        touched.transform.position = spine.transform.position;
        Engine.Contact(touched.GetComponent<Collider2D>(), spine, ContactPhase.Enter);
        Assert.Equal((spine.transform, 2, 2), (touched.transform.parent, spine.GetComponentsInChildren<Sticker>().Length,
            Object.FindObjectsOfType<HeartItem>().Length));

        // The Hide action only deactivates the bullet, which still exists afterwards.
        DestroyOnHit hidden = Fire(aim, "hitType", HitType.Collision, "sticky", false, "onHitAction", OnHitActionType.Hide);
        Engine.Contact(hidden.GetComponent<Collider2D>(), GameScenes.Floor, ContactPhase.Enter);
        Assert.False(hidden.gameObject.activeSelf);

        // Tagging the prefab for Exploder2D makes a breakable Destroy bullet explode. The object
        // survives but inactive, and 3 to 5 fragments are produced.
        GameScenes.Drop.gameObject.tag = Exploder2D.Exploder2DObject.Tag;
        DestroyOnHit broken = Fire(aim, "onHitAction", OnHitActionType.Destroy, "breakable", true);
        Engine.Contact(broken.GetComponent<Collider2D>(), GameScenes.Floor, ContactPhase.Enter);
        Engine.Frame();
        Assert.False(broken == null || broken.gameObject.activeSelf);
        Assert.InRange(Exploder2D.Utils.Exploder2DSingleton.Exploder2DInstance.Fragments.Count, 3, 5);

        // A ping-pong bullet with distance 4 and totalLifeTime -1 gets at least 2 units from the
        // gun within half a second. A second later it is back, parented to the gun at the gun's
        // position.
        DestroyOnHit pong = Fire(aim, "breakable", false, "pingPongMovement", true, "pingPongDistance", 4f, "totalLifeTime", -1f);
        Engine.Run(0.5f);
        Assert.True(Vector2.Distance(pong.transform.position, gun.transform.position) >= 2f);
        Engine.Run(1f);
        Assert.Equal((gun.transform, gun.transform.position), (pong.transform.parent, pong.transform.position));
    }

    [Fact]
    public void BombGoesOffOnlyOnAHardHit()
    {
        Weapon bomb = Use(ItemCodeName.BOMB);
        game.ReviveBunnyFromPrefab(GameScenes.Bunnies[0]);
        Collider2D spine = game.currentBunny.colliders[0];

        // The last vector of the contact sets how hard the hit is. At (0, 2) the bomb survives and
        // no bomb sound plays.
        Engine.Contact(bomb.GetComponent<Collider2D>(), spine, ContactPhase.Enter, spine.transform.position, new Vector2(0f, 2f));
        Engine.Frame();
        Assert.Equal((false, 0), (bomb == null, Played(AudioManager.BOMB)));

        // At (0, 10) the bomb goes off once, is destroyed, clears the current weapon and leaves
        // one HeartItem.
        Engine.Contact(bomb.GetComponent<Collider2D>(), spine, ContactPhase.Enter, spine.transform.position, new Vector2(0f, 10f));
        Engine.Frame();
        Assert.Equal((true, 1), (bomb == null, Played(AudioManager.BOMB)));
        Assert.True(game.currentWeapon == null && Object.FindObjectsOfType<HeartItem>().Length == 1);
    }
}
