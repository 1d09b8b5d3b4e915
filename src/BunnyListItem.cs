/*
 * One tappable bunny slot. Init stores the bunny and its room, sets the sprite, level text and
 * glow color, and tints the image with lockedColor when the bunny is locked. Tapping the slot
 * passes the bunny and room to the onSelect callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
public class BunnyListItem : MonoBehaviour
{
	[SerializeField]
	private Image image;

	[SerializeField]
	private Button selectButton;

	[SerializeField]
	private TMP_Text foundTimesText;

	[SerializeField]
	private Image glowImage;

	[SerializeField]
	private Color lockedColor;

	public Bunny bunny;
	public RoomInfo room;

	private Action<Bunny, RoomInfo> mOnSelect;

	public void Init(Bunny bunny, RoomInfo room, bool unlocked, int level, Color color, Action<Bunny, RoomInfo> onSelect)
	{
		this.bunny = bunny;
		this.room = room;

		mOnSelect = onSelect;

		image.sprite = bunny.sprite;
		image.SetNativeSize();

		foundTimesText.text = level.ToString();

		if (unlocked)
		{
			image.color = Color.white;
			foundTimesText.text = level.ToString();
		}
		else
		{
			image.color = lockedColor;
		}

		glowImage.color = color;

		selectButton.onClick.AddListener(() => { Select(); });
	}

	private void Select()
	{
		if (mOnSelect != null)
			mOnSelect(bunny, room);
	}

	/// <summary>
	/// Only moves an entry from the locked look to the unlocked look and refreshes its level; a
	/// bunny that is not unlocked leaves the current display as it is.
	/// </summary>
	public void UpdateUI()
	{
		GameController gc = Singleton<GameController>.Instance;
		if (gc.bunniesData.IsUnlocked(bunny))
		{
			image.color = Color.white;
			foundTimesText.text = gc.bunniesData.GetLevel(bunny).ToString();
		}
	}
}
