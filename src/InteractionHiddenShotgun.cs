	/*
	 * Reacts to an object tagged WeaponTaser: entering starts the tongue's scream and the eye
	 * animator, and staying adds up contact time. Once contact lasts _interactionTime seconds, the
	 * interaction collider is turned off and the exit handling runs. That resets the timer, stops
	 * the scream and enables both EyeMovement components. The object is destroyed at start if its
	 * item is already unlocked.
	 */
	using UnityEngine;

public class InteractionHiddenShotgun : Interaction {
	[SerializeField]
	private ItemCodeName _itemCodeName;
	[SerializeField]
	private Animator _eyesAnimator;
	[SerializeField]
	private Animator _tongueAnimator;
	[SerializeField]
	private EyeMovement _leftEyeMovement;
	[SerializeField]
	private EyeMovement _rightEyeMovement;
	[SerializeField]
	private Collider2D _interactionCollider;
	[SerializeField]
	private float _interactionTime;

	private float currentInteractionTime;
	private bool mUnlocked;

	void Start()
	{
		mUnlocked = Singleton<GameController>.Instance.itemsLockedData.IsUnlocked((int)_itemCodeName);
		if (mUnlocked)
		{
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D coll) 
	{
		if(coll.tag == "WeaponTaser") 
		{
			_tongueAnimator.SetBool("scream", true);
			_eyesAnimator.enabled = true;
		}

	}

	void OnTriggerStay2D(Collider2D coll)
	{
		if (coll.tag == "WeaponTaser")
		{
			currentInteractionTime += Time.deltaTime;
			if (currentInteractionTime >= _interactionTime)
			{
				_interactionCollider.enabled = false;
				OnTriggerExit2D(coll);
			}
		}
	}

	void OnTriggerExit2D(Collider2D coll)
	{

		if (coll.tag == "WeaponTaser")
		{
			currentInteractionTime = 0f;
			_tongueAnimator.SetBool("scream", false);
			_rightEyeMovement.enabled = true;
			_leftEyeMovement.enabled = true;
		}
	}
}
