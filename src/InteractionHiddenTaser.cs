	/*
	 * A lamp hides the taser item. The first WeaponSpikedClub hit breaks the lamp with sparks and
	 * a sound. If the item is still locked, it also shows the taser and announces the secret. A
	 * tap after that unlocks the item once and hides the taser.
	 */
	using UnityEngine;

public class InteractionHiddenTaser : Interaction
{
	[SerializeField]
	private ItemCodeName _itemCodeName;
	[SerializeField]
	private GameObject _lampGO;
	[SerializeField]
	private GameObject _brokenLampGO;
	[SerializeField]
	private GameObject _taserGO;
	[SerializeField]
	private ParticleSystem _sparksPS;
	private bool mIsOpen = false;
	private bool mUnlocked;

	AudioManager audioManager ;

	void Start () 
	{
		mUnlocked = Singleton<GameController>.Instance.itemsLockedData.IsUnlocked((int)_itemCodeName);
		audioManager = Singleton<AudioManager>.Instance;
		isASecret = false;
		_lampGO.SetActive(true);
		_brokenLampGO.SetActive(false);
		_taserGO.SetActive(false);
	}

	void OnTriggerEnter2D(Collider2D coll) 
	{
		if(!mIsOpen && coll.tag == "WeaponSpikedClub") {
			audioManager.PlaySFXClip(AudioManager.ITEM_BREAK, true);
			_sparksPS.Play();
			mIsOpen = true;
			_lampGO.SetActive(false);
			_brokenLampGO.SetActive(true);
			_taserGO.SetActive(!mUnlocked);
			if (!mUnlocked) 
			{
				audioManager.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false);
				Singleton<GameController>.Instance.SecretUncoveredAtTransform(_taserGO.transform);
				isASecret = true;
			}
		}

	}

	public override void OnInputDown()
	{
		// Taps are ignored before the lamp breaks and after the item is unlocked, including when
		// it was already unlocked at start.
		if(mIsOpen == false || mUnlocked)
			return;

		mUnlocked = true;
		Singleton<GameController>.Instance.UnlockItem(_itemCodeName, transform.position, transform.eulerAngles);
		_taserGO.SetActive(false);
	}
}
