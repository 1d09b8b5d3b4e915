/*
 * A crack that a bomb breaks open to uncover a secret. The bomb trigger explodes it into 3 to 5
 * fragments at its centroid, starts the rat mother animation and reports the secret. After that, a
 * click unlocks the item if the saved data doesn't have it yet, then hides the object.
 */
using UnityEngine;

public class InteractionHiddenDeadRat : Interaction
{
    [SerializeField] private ItemCodeName _itemCodeName;
    [SerializeField] private GameObject _crackImage;
    [SerializeField] private GameObject _deadRatGO;
    [SerializeField] private RatMotherAnimation _ratMotherAnimation;

    private bool mIsCrackOpen = false;
    private bool mUnlocked = false;

    private Vector2 centroid;

    void Start()
    {
        // The centroid is computed once here and reused as the explosion point.
        centroid = Exploder2D.Exploder2DUtils.GetCentroid(gameObject);

        GameController gc = Singleton<GameController>.Instance;
        mUnlocked = gc.itemsLockedData.IsUnlocked((int)_itemCodeName, false);

        isASecret = false;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // mIsCrackOpen makes the explosion happen only once, even if more bombs enter.
        if (!mIsCrackOpen && coll.tag == "WeaponBomb")
        {
            mIsCrackOpen = true;
            coll.GetComponent<Bomb>().ForceExplode(this.gameObject);

            Exploder2D.Exploder2DObject exploderObject = Exploder2D.Utils.Exploder2DSingleton.Exploder2DInstance;
            // Random.Range with ints excludes the maximum, so this gives 3, 4 or 5 fragments.
            exploderObject.TargetFragments = UnityEngine.Random.Range(3, 6);
            exploderObject.gameObject.transform.position = centroid;
            exploderObject.Explode();

            _ratMotherAnimation.StartAnimation();

            isASecret = true;
            Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false, 1f);

            Singleton<GameController>.Instance.SecretUncoveredAtTransform(_deadRatGO.transform);
        }
    }

    public override void OnInputDown()
    {
        // Clicks do nothing before the crack opens.
        if (!mIsCrackOpen) return;

        if (!mUnlocked)
        {
            Singleton<GameController>.Instance.UnlockItem(_itemCodeName, transform.position, transform.eulerAngles);
        }

        // The object is deactivated even when the item was already unlocked.
        gameObject.SetActive(false);
    }
}
