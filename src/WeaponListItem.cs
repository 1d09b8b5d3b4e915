/*
 * One weapon slot. Use selects the weapon when it is unlocked and opens its info when it is
 * locked; Unlock switches the slot to the unlocked look without rebuilding it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class WeaponListItem : MonoBehaviour
{
	[SerializeField]
	private Image _image;

	public Weapon item;

	private Action<Weapon> mOnSelect;
	private Action<Weapon> mOnInfo;

	[SerializeField]
	private GameObject lockedButtonGO;

	[SerializeField]
	private Color lockedColor;

	private bool mUnlocked;

	public void Init(Weapon dataItem, bool unlocked, Action<Weapon> onSelect, Action<Weapon> onInfo)
	{
		item = dataItem;
		_image.sprite = item.sprite;

		mUnlocked = unlocked;

		lockedButtonGO.SetActive(!mUnlocked);

		if (mUnlocked)
			_image.color = Color.white;
		else
			_image.color = lockedColor;

		mOnSelect = onSelect;
		mOnInfo = onInfo;
	}

	/// <summary>
	/// Both callbacks are called without a null check, so Init must have been given non-null
	/// actions.
	/// </summary>
	public void Use()
	{
		if (mUnlocked)
			mOnSelect(item);
		else
			Info();
	}

	public void Info()
	{
		mOnInfo(item);
	}

	public void Unlock()
	{
		mUnlocked = true;
		lockedButtonGO.SetActive(false);
		_image.color = Color.white;
	}
}
