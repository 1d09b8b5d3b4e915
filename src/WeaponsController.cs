/*
 * Coordinates the weapon UI around a backpack. It owns the static how-to-use text table, the
 * weapons panel, the info popup and the backpack animator. Init must run first: it caches the
 * singletons, closes the backpack and builds the panel. While an item is dragged, the backpack
 * opens and is flagged "near" when the item comes within putAwayItemDistance. A held shootable
 * keeps the backpack open and shows its icon, and pressing the backpack then puts the shootable
 * away instead of opening the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponsController : MonoBehaviour
{
	// options of how to use
	public enum HowToUseType
	{
		TapDrop = 0,
		TapDropPickup,
		Slide
	}
	/// <summary>
	/// Read by ItemInfoController with a weapon's howToUse. Every HowToUseType value has an entry,
	/// so lookups for these three values never miss.
	/// </summary>
	public static Dictionary<HowToUseType, string> howToUseDescriptions = new Dictionary<HowToUseType, string>()
	{
		{ HowToUseType.TapDrop,  "Tap to drop into the room" },
		{ HowToUseType.TapDropPickup,  "Tap to drop into the room\nPickup to swing it\nDrag to backpack to put away" },
		{ HowToUseType.Slide, "Tap anywhere to shoot. Hold for a more powerful shot." }
	};

	[SerializeField]
	private WeaponsPanel panel;

	public ItemInfoController itemInfoController;

	[SerializeField]
	private GameObject currentShootablePutAwayGO;

	[SerializeField]
	private Image currentShootableImage;

	[SerializeField]
	private Transform _putAwayItemTransform;
	public float putAwayItemDistance = 4f;

	[SerializeField]
	private Animator _backpackAnim;

	// logic
	private bool isItemNear;

	[SerializeField]
	private ItemAnimation newItemAnimation;

	// wait hotfix
	private Coroutine waitCoroutine;

	// hack
	private GameController gameController;
	private AudioManager audioManager;

	public void Init()
	{
		if (gameController == null)
			gameController = Singleton<GameController>.Instance;

		if (audioManager == null)
			audioManager = Singleton<AudioManager>.Instance;

		currentShootablePutAwayGO.SetActive(false);

		SetBackpackOpen(false);

		// init the panel generation
		panel.Init();
	}

	public void NewItemAnimation(Weapon item, Vector3 itemWorldPosition, Vector3 itemEulerAngles)
	{
		// start the item animation
		newItemAnimation.StartItemAnimation(itemWorldPosition, itemEulerAngles, item);
	}

	public ItemAnimation GetNewItemAnimationPopup()
	{
		return newItemAnimation;
	}

	public void UnlockWeapon(Weapon weapon)
	{
		panel.UnlockWeapon(weapon);
	}

	public void OnPickUpItem()
	{
		SetBackpackOpen(true);
	}

	public void OnReleaseItem()
	{
		// After a drop, the backpack stays open only if the current weapon is shootable, so that
		// weapon can still be put away.
		SetBackpackOpen(gameController.currentWeapon != null && gameController.currentWeapon.type == WeaponType.Shootable);
	}

	private void SetBackpackOpen(bool open)
	{
		_backpackAnim.SetBool("open", open);

		// Closing also clears the near state, so a later drag starts from "far".
		if (!open)
		{
			_backpackAnim.SetBool("near", false);
			isItemNear = false;
		}
	}

	// item controlling
	public Vector2 PutAwayItemPosition()
	{
		return _putAwayItemTransform.position;
	}

	public bool IsPutAwayItemAvailable()
	{
		return _putAwayItemTransform.gameObject.activeInHierarchy;
	}

	public void DraggingItem(Vector2 position)
	{
		// hot zone
		float distance = Vector2.Distance(PutAwayItemPosition(), position);

		// The animator is written only when the state changes. With putAwayItemDistance at 4, a
		// drag at distance 3.9 sets near, and it stays near until the distance goes above 4.
		if (!isItemNear && distance <= putAwayItemDistance)
		{
			isItemNear = true;
			_backpackAnim.SetBool("near", true);
		}
		else if (isItemNear && distance > putAwayItemDistance)
		{
			isItemNear = false;
			_backpackAnim.SetBool("near", false);
		}
	}

	public void ShowItems()
	{
		if (gameController.currentWeapon != null && gameController.currentWeapon.type == WeaponType.Shootable)
			PutAwayCurrentShootable();
		else
			panel.Show();
	}

	public void UseToy(Weapon toy)
	{
		if (toy.type == WeaponType.Shootable)
		{
			// change the image and show
			currentShootableImage.sprite = toy.sprite;
			currentShootablePutAwayGO.SetActive(true);
		}
		else
		{
			// hide the putaway
			currentShootablePutAwayGO.SetActive(false);
		}
	}

	public void PutAwayCurrentShootable()
	{
		// backpack close sfx
		audioManager.PlaySFXClip(AudioManager.BACKPACK, true, 1f);
		gameController.PutAwayWeapon();
		currentShootablePutAwayGO.SetActive(false);
	}
}
