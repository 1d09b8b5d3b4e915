	/*
	 * A door hides a gnome item, and the gnome shows only while the item is locked. Each
	 * WeaponZombieFist hit on the closed door counts and plays a knock. The third hit opens it,
	 * announces the secret and marks this as one.
	 */
	using UnityEngine;

public class InteractionHiddenGnome : Interaction {
	[SerializeField]
	private ItemCodeName _itemCodeName;
	[SerializeField]
	private GameObject _gnomeGO;
	[SerializeField]
	private GameObject _doorGO;
	private int totalTimesKnocked = 0;
	private int timesToKnock = 3;
	private bool mIsOpen = false;
	private bool mUnlocked;

	AudioManager audioManager;

	void Start () 
	{
		mUnlocked = Singleton<GameController>.Instance.itemsLockedData.IsUnlocked((int)_itemCodeName);
		audioManager = Singleton<AudioManager>.Instance;
		isASecret = false;
		_doorGO.SetActive(true);
		_gnomeGO.SetActive(!mUnlocked);
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(!mIsOpen && coll.tag == "WeaponZombieFist") {
			totalTimesKnocked++;
			audioManager.PlaySFXClip(AudioManager.DOOR_KNOCK, true);
			if (totalTimesKnocked >= timesToKnock) {
				mIsOpen = true;
				_doorGO.SetActive(false);
				audioManager.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false);
				Singleton<GameController>.Instance.SecretUncoveredAtTransform(_gnomeGO.transform);
				isASecret = true;
			}
		}
	}

	public override void OnInputDown()
	{
		// A tap does nothing before the door opens or once the item is unlocked, so the unlock
		// runs at most once.
		if(mUnlocked || !mIsOpen)
			return;

		mUnlocked = true;
		Singleton<GameController>.Instance.UnlockItem(_itemCodeName, transform.position, transform.eulerAngles);
		_gnomeGO.SetActive(false);
	}
}
