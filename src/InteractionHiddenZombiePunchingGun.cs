/*
 * A grave that a shovel opens to reveal a gun and a zombie that rises, speaks, shakes the camera
 * and sinks again. The shovel trigger swaps in the open sprite and shows the gun only if it wasn't
 * found before. It also starts an iTween move whose completion callback shakes the camera and
 * starts a three-second coroutine, which hides the bubble and lowers the zombie. A click after
 * opening unlocks the item once and disables the trigger.
 */
using System.Collections;
using UnityEngine;

public class InteractionHiddenZombiePunchingGun : Interaction
{
    [SerializeField] private ItemCodeName _itemCodeName;
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private Sprite _closedSprite;
    [SerializeField] private Sprite _openedSprite;
    [SerializeField] private GameObject _weaponGO; // base of gun
    [SerializeField] private Collider2D _trigger;
    [SerializeField] private GameObject zombieGO;
    [SerializeField] private GameObject bubbleSpeechGO;

    private bool mIsOpen;
    private bool mFound;
    private bool mUnlocked = false;

    private AudioManager audioManager;

    void Start()
    {
        mUnlocked = Singleton<GameController>.Instance.itemsLockedData.IsUnlocked((int)_itemCodeName, false);
        // mFound copies the saved unlock state at start and decides whether the gun appears when
        // the grave is dug.
        mFound = mUnlocked;

        _renderer.sprite = _closedSprite;
        _weaponGO.SetActive(false);
        mIsOpen = false;
        isASecret = false;

        audioManager = Singleton<AudioManager>.Instance;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // mIsOpen makes digging happen only once.
        if (!mIsOpen && coll.tag == "WeaponShovel")
        {
            mIsOpen = true;
            _renderer.sprite = _openedSprite;

            audioManager.PlaySFXClip(AudioManager.DIG, true, 1f);
            if (!mFound)
            {
                _weaponGO.SetActive(true);
            }
            //active zombie hand
            iTween.MoveTo(zombieGO, iTween.Hash("oncompletetarget", gameObject, "oncomplete", "OnCompletedShowingZombie", "easetype", iTween.EaseType.easeInQuad, "islocal", true, "y", -4.5f, "time", 0.4f));
            bubbleSpeechGO.SetActive(true);

            audioManager.PlaySFXClip(AudioManager.VOICE_MYHAND, true, 1f);
            audioManager.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false, 1f);

            Singleton<GameController>.Instance.SecretUncoveredAtTransform(_weaponGO.transform);

            isASecret = true;
        }
    }

    void OnCompletedShowingZombie()
    {
        // The punch has a random direction each time, up to 1.5 either way on each axis, and lasts
        // 1.4 seconds.
        iTween.PunchPosition(Camera.main.gameObject, new Vector2(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f)), 1.4f);
        StartCoroutine(WaitAndHideZombie());
    }

    private IEnumerator WaitAndHideZombie()
    {
        yield return new WaitForSeconds(3f);
        bubbleSpeechGO.SetActive(false);
        // Sinks the zombie to local y -28 over 1.2 seconds.
        iTween.MoveTo(zombieGO, iTween.Hash("easetype", iTween.EaseType.linear, "islocal", true, "y", -28f, "time", 1.2f));
    }

    public override void OnInputDown()
    {
        // If the item was already unlocked at start, mUnlocked is already true, so clicks do
        // nothing even after digging.
        if (!mUnlocked && mIsOpen)
        {   
            mUnlocked = true;
            
            Singleton<GameController>.Instance.UnlockItem(_itemCodeName, transform.position, transform.eulerAngles);
            _weaponGO.SetActive(false);
            _trigger.enabled = false;
        }
    }
}
