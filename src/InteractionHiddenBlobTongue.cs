	/*
	 * A hidden-item spot that is shown only while its item is still locked. When an object tagged
	 * WeaponUltimateSword enters its trigger, the spot plays a sound, unlocks the item at this
	 * transform and hides itself.
	 */
	using UnityEngine;

public class InteractionHiddenBlobTongue : MonoBehaviour {
	[SerializeField]
	private ItemCodeName _itemCodeName;

	bool mIsEyeVisible = false;

	GameController gameController;

	void Start () 
	{
		gameController = Singleton<GameController>.Instance;
		gameObject.SetActive(!gameController.itemsLockedData.IsUnlocked((int)_itemCodeName));
	}

	void OnTriggerEnter2D(Collider2D coll) 
	{
		if(coll.tag == "WeaponUltimateSword") 
		{
			Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.SWORD, true);
			Singleton<GameController>.Instance.UnlockItem(_itemCodeName, transform.position, transform.eulerAngles);
			gameObject.SetActive(false);
		}
	}
}
