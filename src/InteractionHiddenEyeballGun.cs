	/*
	 * While its item is locked, the first WeaponUltimateSword hit plays a sound, wakes the
	 * assigned Interactible and launches it with Jump (100, 200). mIsEyeVisible stops later hits.
	 */
	using UnityEngine;

public class InteractionHiddenEyeballGun : Interaction {
	[SerializeField]
	private ItemCodeName _itemCodeName;
	[SerializeField]
	private Interactible _interactible;

	bool mIsEyeVisible = false;

	void Start () 
	{
		gameObject.SetActive(!Singleton<GameController>.Instance.itemsLockedData.IsUnlocked((int)_itemCodeName));
		mIsEyeVisible = false;
	}

	void OnTriggerEnter2D(Collider2D coll) 
	{
		if(!mIsEyeVisible && coll.tag == "WeaponUltimateSword") 
		{
			Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.SWORD, true);
			_interactible.WakeUp();
			_interactible.Jump(new Vector2(100f, 200f));
			mIsEyeVisible = true;
		}
	}
}
