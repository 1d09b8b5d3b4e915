/*
 * A tombstone that hides a tattoo gun in a zombie arm. A water gun hit raises the arm, swaps the
 * tombstone collider for the gun's, and reports the secret. A later click unlocks the item once,
 * unless the pointer is over a UI element. If the item is already unlocked at start, the gun is
 * hidden and counted as found, so raising the arm afterwards unlocks nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractionHiddenTattooGun : Interaction
{
    [SerializeField] private ItemCodeName _itemCodeName;
    [SerializeField] private GameObject zombieArm;
    [SerializeField] private GameObject tattooGun;
    [SerializeField] private Collider2D tombstoneCollider;
    [SerializeField] private Collider2D tattooGunCollider;

    private bool mShowingHand;
    private bool mFound;
    private bool mUnlocked = false;

    void Start()
    {
        GameController gc = Singleton<GameController>.Instance;
        mUnlocked = gc.itemsLockedData.IsUnlocked((int)_itemCodeName, false);
        isASecret = false;

        // Only the tombstone can be hit at first; the gun collider waits until the arm is up.
        tattooGunCollider.enabled = false;
        tombstoneCollider.enabled = true;

        if (mUnlocked)
        {
            mFound = true;
            tattooGun.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // mShowingHand makes the reveal happen only once.
        if (coll.tag == "WeaponWaterGun" && !mShowingHand)
        {
            tombstoneCollider.enabled = false;
            mShowingHand = true;
            // Moves the arm to local y 2.66 over one second, starting slowly and speeding up.
            iTween.MoveTo(zombieArm, iTween.Hash("y", 2.66f, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeInExpo));
            tattooGunCollider.enabled = true;
            Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false, 1f);

            Singleton<GameController>.Instance.SecretUncoveredAtTransform(tattooGun.transform);

            isASecret = true;
        }
    }

    public override void OnInputDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if (mShowingHand && !mFound)
        {
            OnTattooGunClicked();
        }
    }

    /// <summary>
    /// This method checks only the UI pointer; the shown and found checks are made in OnInputDown.
    /// </summary>
    public void OnTattooGunClicked()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        Singleton<GameController>.Instance.UnlockItem(_itemCodeName, transform.position, transform.eulerAngles);
        tattooGun.SetActive(false);
        mFound = true;
    }
}
