/*
 * A tentacle that hides after being tickled with a feather, uncovering a water gun that a click
 * then unlocks. While the feather stays in the trigger, the tickle animation runs, a giggle plays
 * with no overlap, and contact time builds up; leaving the trigger resets the time. At 1.5 seconds
 * the tentacle hides. If the item is not yet unlocked, the weapon is shown, the secret is reported
 * and onWaterGunUncovered is raised. A click counts only once the weapon is visible.
 */
using UnityEngine;
using System.Collections;

public class InteractionHiddenWaterGun : Interaction
{
    [SerializeField] private ItemCodeName _itemCodeName;

    [SerializeField] private Animator tentacleAnim;
    [SerializeField] private Animator anim;
    float requireTimeWithFeather = 1.5f;

    private bool mIsTentacleVisible;
    private bool mIsWeaponVisible;
    private bool mUnlocked = false;

    private float timeWithFeather;
    private bool found;
    private bool playingGiggleSFX;

    private AudioManager audioManager;

    void Start()
    {
        GameController gc = Singleton<GameController>.Instance;
        mUnlocked = gc.itemsLockedData.IsUnlocked((int)_itemCodeName, false);
        isASecret = false;

        mIsTentacleVisible = true;
        mIsWeaponVisible = false;

        audioManager = Singleton<AudioManager>.Instance;
    }

    public System.Action onWaterGunUncovered;

    void OnTriggerStay2D(Collider2D coll)
    {
        // pEnabled comes from the base class; while it is false, feather contact is ignored and no
        // time builds up.
        if (!pEnabled) return;

        // Once hidden, the tentacle never returns, so both trigger handlers stop acting for good.
        if (!mIsTentacleVisible) return;

        if (coll.tag == "WeaponFeather")
        {
            tentacleAnim.SetTrigger("tickle");
            timeWithFeather += Time.deltaTime;

            if (!playingGiggleSFX)
                StartCoroutine(PlayGiggleSFX());

            // With a 0.02 second physics step, 75 uninterrupted stay calls reach 1.5 seconds.
            if (timeWithFeather >= requireTimeWithFeather)
            {
                mIsTentacleVisible = false;
                tentacleAnim.SetTrigger("hide");

                // become visible
                if (!mUnlocked && !mIsWeaponVisible)
                {
                    mIsWeaponVisible = true;

                    isASecret = true;
                    audioManager.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false, 1f);

                    Singleton<GameController>.Instance.SecretUncoveredAtTransform(transform);

                    anim.SetTrigger("show_weapon");

                    if (onWaterGunUncovered != null)
                        onWaterGunUncovered();
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (!mIsTentacleVisible) return;

        if (coll.tag == "WeaponFeather")
        {
            timeWithFeather = 0f;
        }
    }

    private IEnumerator PlayGiggleSFX()
    {
        if (!playingGiggleSFX)
        {
            playingGiggleSFX = true;
            AudioClip giggleClip = audioManager.FindSFX(Random.value > 0.5f ? AudioManager.GIGGLE_1 : AudioManager.GIGGLE_2);
            audioManager.PlaySFXClip(giggleClip);
            // The extra second leaves at least one second of quiet between giggles.
            yield return new WaitForSeconds(giggleClip.length + 1f);
            playingGiggleSFX = false;
        }
    }

    public override void OnInputDown()
    {
        if (!mUnlocked && mIsWeaponVisible)
        {
            mUnlocked = true;
            
            Singleton<GameController>.Instance.UnlockItem(_itemCodeName, transform.position, transform.eulerAngles);
            // Deactivating the object also ends any giggle coroutine running on it.
            gameObject.SetActive(false);
        }
    }
}
