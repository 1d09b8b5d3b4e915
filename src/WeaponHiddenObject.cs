using UnityEngine;

/// <summary>
/// An item lying hidden in a room; once it is open to input, tapping it hands over its item and
/// it goes.
/// </summary>
public class WeaponHiddenObject : Interaction
{
    [SerializeField]
    private ItemCodeName _itemCodeName;

    /// <summary>
    /// Set while the item is still out of reach; taps then do nothing.
    /// </summary>
    public bool lockInput;

    public override void OnInputDown()
    {
        if (lockInput) return;

        GameController gc = Singleton<GameController>.Instance;
        // An item already owned is not granted again, but the tap still takes the object away.
        if (!gc.itemsLockedData.IsUnlocked((int)_itemCodeName, false))
        {
            gc.UnlockItem(_itemCodeName, transform.position, transform.eulerAngles);
        }

        gameObject.SetActive(false);
    }
}
