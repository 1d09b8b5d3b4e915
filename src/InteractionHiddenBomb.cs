	/*
	 * A hidden bomb item guarded by a lurker. Tapping plays the clicked animation and a growl, and
	 * the spot is hidden from the start if its item is already unlocked. On a WeaponThrowingStar
	 * hit, mFound blocks repeats, the head and hands are hidden, and the secret is announced at
	 * the bomb's transform. The bomb Interactible is then activated and woken after the next
	 * physics step.
	 */
	using System.Collections;

using UnityEngine;

public class InteractionHiddenBomb : Interaction {
	[SerializeField]
	private ItemCodeName _itemCodeName;
	[SerializeField]
	private Animator anim;
	[SerializeField]
	private GameObject lurkerHeadGO;
	[SerializeField]
	private GameObject handsGO;
	[SerializeField]
	private GameObject _bomboGO;
	[SerializeField]
	private Collider2D _interactionCollider2D;
	[SerializeField]
	private Interactible bombInteractible;

	private bool mFound = false;

	AudioManager audioManager;

	void Start () 
	{
		mFound = Singleton<GameController>.Instance.itemsLockedData.IsUnlocked((int)_itemCodeName);
		gameObject.SetActive(!mFound);
		_bomboGO.SetActive(false);
		audioManager = Singleton<AudioManager>.Instance;
	}

	public override void OnInputDown ()
	{
		anim.SetTrigger("clicked");
		audioManager.PlaySFXClip(AudioManager.GROWL, true);
	}

	void OnTriggerEnter2D(Collider2D coll) 
	{
		if(!mFound && coll.tag == "WeaponThrowingStar") 
		{
			mFound = true;
			lurkerHeadGO.SetActive(false);
			handsGO.SetActive(false);
			audioManager.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false);
            Singleton<GameController>.Instance.SecretUncoveredAtTransform(bombInteractible.gameObject.transform);
			bombInteractible.gameObject.SetActive(true);
			StartCoroutine(WaitAndWakeUpBombInteractible());
		}
	}

	private IEnumerator WaitAndWakeUpBombInteractible()
	{
		yield return new WaitForFixedUpdate();
		bombInteractible.WakeUp();
	}
}
