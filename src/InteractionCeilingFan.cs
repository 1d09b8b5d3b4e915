	/*
	 * Breaks a ceiling fan once, when an object tagged WeaponThrowingStar enters its trigger. It
	 * swaps the intact sprite for the broken one, activates the blade Interactible and plays a
	 * snapping sound. The blade is woken only at the end of that frame, after it has been
	 * activated, and mIsBroken blocks later hits.
	 */
	using System.Collections;

using UnityEngine;

public class InteractionCeilingFan : Interaction {
	[SerializeField]
	private Interactible fanBladeInteractible;
	[SerializeField]
	private GameObject fanSpriteGO;
	[SerializeField]
	private GameObject brokenFanSpriteGO;

	bool mIsBroken = false;

	AudioManager audioManager;

	void Start () 
	{
		audioManager = Singleton<AudioManager>.Instance;
	}

	void OnTriggerEnter2D(Collider2D coll) 
	{
		if(!mIsBroken && coll.tag == "WeaponThrowingStar") 
		{

			mIsBroken = true;
			fanSpriteGO.SetActive(false);
			brokenFanSpriteGO.SetActive(true);
			fanBladeInteractible.gameObject.SetActive(true);
			StartCoroutine(WaitAndWakeUpFanBlade());
			audioManager.PlaySFXClip(AudioManager.WOOD_SNAPPING, true);
		}
	}

	private IEnumerator WaitAndWakeUpFanBlade()
	{
		yield return new WaitForEndOfFrame();
		fanBladeInteractible.WakeUp();
	}
}
