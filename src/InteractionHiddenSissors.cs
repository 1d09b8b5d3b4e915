	/*
	 * Curtains cycle through four states, one per WeaponCane hit, and the scissors collider is
	 * enabled only in the state where both curtains are open. The first time that state is
	 * reached, the unlock sound plays and the secret is announced once at the scissors.
	 */
	using UnityEngine;

public class InteractionHiddenSissors : Interaction
{
	[SerializeField]
	private ItemCodeName _itemCodeName;
	[SerializeField]
	private Collider2D _curtainCollider;
	[SerializeField]
	private Collider2D _sissorsCollider;
	private bool mIsOpen = false;
	private bool mUnlocked;

	[SerializeField]
	private SpriteRenderer _leftCurtainSpriteRenderer;
	[SerializeField]
	private SpriteRenderer _rightCurtainSpriteRenderer;
	[SerializeField]
	private Sprite _leftCurtainOpenSprite;
	[SerializeField]
	private Sprite _leftCurtainClosedSprite;
	[SerializeField]
	private Sprite _rightCurtainOpenSprite;
	[SerializeField]
	private Sprite _rightCurtainClosedSprite;

	private int triggerCount = 0;
    private bool unlockedInteraction = false;

    void Start () 
	{
		mUnlocked = Singleton<GameController>.Instance.itemsLockedData.IsUnlocked((int)_itemCodeName);
		isASecret = false;

		_curtainCollider.enabled = true;
		_sissorsCollider.enabled = false;
	}

	void OnTriggerEnter2D(Collider2D coll) 
	{
		if(coll.tag == "WeaponCane") 
		{	
			// triggerCount runs from 0 to 3. Hit 1 opens the left curtain and hit 2 opens the
			// right, so both are open. Hit 3 closes the right, and hit 4 closes the left and sets
			// -1, so the increment below returns the count to 0.
			if (triggerCount == 0) 
				_leftCurtainSpriteRenderer.sprite = _leftCurtainOpenSprite;
			else if (triggerCount == 1) 
				_rightCurtainSpriteRenderer.sprite = _rightCurtainOpenSprite;
			else if (triggerCount ==2) 
				_rightCurtainSpriteRenderer.sprite = _rightCurtainClosedSprite;
			else if (triggerCount == 3) 
			{	_leftCurtainSpriteRenderer.sprite = _leftCurtainClosedSprite;
				triggerCount = -1;
			}
			// mIsOpen is true only on the second hit of each cycle. unlockedInteraction limits the
			// sound and the announcement to the first such time.
			mIsOpen = (triggerCount==1);

			_sissorsCollider.enabled = mIsOpen;

			if (mIsOpen && !unlockedInteraction)
			{
				isASecret = true;
                unlockedInteraction = true;
				Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false);
				Singleton<GameController>.Instance.SecretUncoveredAtTransform(_sissorsCollider.transform);
			}

			triggerCount++;
		}
	}
}
