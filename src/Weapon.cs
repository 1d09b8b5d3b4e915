using UnityEngine;

/// <summary>
/// An item the player finds and uses in a room; the object's name is the item's name. Dropped and
/// swung items are plain physics objects placed by GameController.UseWeapon; a shootable one stays
/// in hand and fires its bullet at each tap.
/// </summary>
public class Weapon : MonoBehaviour
{
    public ItemCodeName codeName;
    public Sprite sprite;
    public string hint;
    public WeaponsController.HowToUseType howToUse;
    public WeaponType type;
    public bool unlockByDefault;

    [SerializeField]
    private DestroyOnHit bulletPrefab;

    [SerializeField]
    private float minShootForce = 300;

    [SerializeField]
    private float maxShootForce = 1000;

    [Tooltip("Holding this long or longer gives the full force")]
    [SerializeField]
    private float fullPowerHoldTime = 1;

    /// <summary>
    /// Turns toward the target and fires a new bullet at it; the longer the tap was held, the
    /// harder the shot, up to the full force.
    /// </summary>
    public void Shoot(Vector2 target, float holdTime)
    {
        Vector2 direction = (target - (Vector2)transform.position).normalized;
        transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

        float force = Mathf.Lerp(minShootForce, maxShootForce, Mathf.Clamp01(holdTime / fullPowerHoldTime));

        DestroyOnHit bullet = Instantiate(bulletPrefab, transform.position, transform.rotation);
        bullet.Shoot(direction * force, (isPlayer, position, velocity) => { }, null, transform);
    }
}
