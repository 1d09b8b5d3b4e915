/*
 * A face that spits out a hidden gun once a lighter has been held against it for three seconds of
 * trigger contact in total. Each stay call adds Time.deltaTime and plays a scare trigger until the
 * threshold is reached. Reaching it fires spit_out, and SpitUp shows the gun base.
 */
using UnityEngine;

public class InteractionHiddenFreezeGun : MonoBehaviour
{
    [SerializeField] private ItemCodeName _itemCodeName;
    [SerializeField] private Animator faceAnim;
    [SerializeField] private GameObject _weaponGO; // base of gun
    [SerializeField] private Collider2D _collider2D;

    float requirefireTime = 3f;

    private bool mFound = false;
    private float fireTimes;
    private bool mWaitForButtonUp;

    void Start()
    {
        GameController gc = Singleton<GameController>.Instance;
        // If the item is already unlocked it counts as found, so the face only keeps scaring and
        // never spits.
        mFound = gc.itemsLockedData.IsUnlocked((int)_itemCodeName, false);
        _weaponGO.SetActive(false);
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.tag == "WeaponLighter")
        {
            coll.GetComponent<DestroyOnHit>().ForceHit(gameObject);

            // Leaving the trigger does not reset fireTimes, so separate short burns add up.
            fireTimes += Time.deltaTime;

            if (fireTimes >= requirefireTime && !mFound)
            {
                mFound = true;
                mWaitForButtonUp = true;
                faceAnim.SetTrigger("spit_out");
                // The collider stays off until the mouse button is released, and the release also
                // zeroes the timer.
                _collider2D.enabled = false;
            }
            else
            {
                faceAnim.SetTrigger("scare");
            }
        }
    }

    void Update()
    {
        // A button release is read every frame, so none falls between physics steps.
        if (mWaitForButtonUp && Input.GetMouseButtonUp(0))
        {
            mWaitForButtonUp = false;
            _collider2D.enabled = true;
            fireTimes = 0;
        }
    }

    public void SpitUp()
    {
        _weaponGO.SetActive(true);
    }
}
