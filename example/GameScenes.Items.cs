using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The items in use beyond the plain ones: a water gun that shoots drops (which leave a splash
/// when set sticky), a bomb that goes off when it lands hard, and the backpack button that opens
/// the items panel.
/// </summary>
public static partial class GameScenes
{
    public static Button BackpackButton;
    public static DestroyOnHit Drop;

    private static void AddItemsInUse()
    {
        GameObject drop = Prefab("Drop", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
        Sticker splash = Prefab("Splash", typeof(SpriteRenderer), typeof(Sticker)).GetComponent<Sticker>();
        Drop = Add<DestroyOnHit>(drop, ("body", drop.GetComponent<Rigidbody2D>()), ("collider", drop.GetComponent<Collider2D>()),
            ("renderer", drop.GetComponent<SpriteRenderer>()), ("stickerPrefab", splash), ("damage", 2f),
            ("soundFxName", string.Join(",", AudioManager.BOX_HIT)), ("playSoundFxOnDestroy", true), ("totalLifeTime", 3f));
        Weapon gun = ItemPrefab("Water Gun", ItemCodeName.WATER_GUN, WeaponType.Shootable, WeaponsController.HowToUseType.Slide, false, "Drips from the tap");
        gun.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Set(gun, ("bulletPrefab", Drop));

        Weapon bomb = ItemPrefab("Bomb", ItemCodeName.BOMB, WeaponType.Swingable, WeaponsController.HowToUseType.TapDropPickup, false, "Something lurks below");
        bomb.gameObject.tag = "WeaponBomb";
        Add<Bomb>(bomb.gameObject, ("body", bomb.GetComponent<Rigidbody2D>()), ("collider", bomb.GetComponent<Collider2D>()),
            ("renderer", bomb.GetComponent<SpriteRenderer>()), ("hitThreshold", 5f), ("damage", 5f), ("soundFxName", ""), ("totalLifeTime", -1f));
        Items = [.. Items, gun, bomb];
    }

    private static Button OpenItemsButton(Transform ui, WeaponsController weapons)
    {
        Button button = Btn(ui, "BackpackButton");
        button.onClick.AddListener(weapons.ShowItems);
        return button;
    }
}
