/*
 * Weapon collection popup built once by Init. For each room it adds a name header and, under it,
 * one WeaponListItem per code name in that room, with the lock state taken from saved data. Before
 * each show it recounts unlocked weapons over GameController's full item list. Tapping an unlocked
 * entry uses the weapon and closes the panel. A locked entry, or the info button, opens
 * ItemInfoController with Hide as its callback, so choosing from that popup also closes this
 * panel. The first show opens a tutorial once and saves the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponsPanel : PopupDialog
{
	[SerializeField]
	private ScrollRect weaponContainer;

	[SerializeField]
	private WeaponListItem listItemPrefab;

	[SerializeField]
	private RoomItemGroup roomItemGroupPrefab;

	[SerializeField]
	private WeaponsController _Controller;

	[SerializeField]
	private TMP_Text collectionAmountText;

	[SerializeField]
	private PopupDialog tutorialPanel;

	private int currentItemCount;

	// select from the info panel
	private Weapon currentInfoItem;

	// hack
	private GameController gameController;

	private List<WeaponListItem> listItems;
	private List<RectTransform> groupsTransforms;

	public void Init()
	{
		gameController = Singleton<GameController>.Instance;

		listItems = new List<WeaponListItem>();
		groupsTransforms = new List<RectTransform>();
		for (int roomNumber = 0; roomNumber < gameController.roomInfoManager.GetRoomsCount(); roomNumber++)
		{
			RoomInfo roomInfo = gameController.roomInfoManager.GetRoomInfoByIndex(roomNumber);

			RoomItemGroup groupItem = Instantiate(roomItemGroupPrefab);
			groupItem.transform.SetParent(weaponContainer.content);
			groupItem.transform.localScale = Vector3.one;
			groupItem.roomNameText.text = roomInfo.humanReadableName;

			// do the room's items
			for (int number = 0; number < roomInfo.itemCodeNames.Length; number++)
			{
				WeaponListItem listItem = Instantiate(listItemPrefab);
				listItem.transform.SetParent(groupItem.transform);
				listItem.transform.localScale = Vector3.one;

				Weapon item = gameController.GetItemPrefabWithCodeName(roomInfo.itemCodeNames[number]);

				// An unknown code name is logged and not added to listItems, so UnlockWeapon
				// cannot reach it.
				if (item == null)
				{
					Debug.LogError(roomInfo.itemCodeNames[number] + " is not in game controlle");
					continue;
				}

				bool unlocked = gameController.itemsLockedData.IsUnlocked((int)item.codeName, item.unlockByDefault);

				listItem.Init(
					item,
					unlocked,
					Select,
					ShowInfo
				);
				listItems.Add(listItem);
			}

			// add the group's tranform to the control
			groupsTransforms.Add(groupItem.transform as RectTransform);
		}
	}

	protected override void BeforeShow()
	{
		CalculateAndSetUnlockCount();
	}

	private void CalculateAndSetUnlockCount()
	{
		int count = 0;

		LockedDataSerializer itemsLockData = gameController.itemsLockedData;
		Weapon[] items = gameController.items;
		// Counts every item GameController knows about, not only those placed in rooms; for
		// example, 5 unlocked out of 18 shows "5/18".
		for (int i = 0; i < gameController.items.Length; i++)
		{
			if (itemsLockData.IsUnlocked((int)items[i].codeName, items[i].unlockByDefault))
				count++;
		}

		collectionAmountText.text = string.Format("{0}/{1}", count, gameController.items.Length);
	}

	public void UnlockWeapon(Weapon item)
	{
		// Updates only the first entry with a matching codeName.
		for (int i = 0; i < listItems.Count; i++)
		{
			if (listItems[i].item.codeName == item.codeName)
			{
				listItems[i].Unlock();
				break;
			}
		}
	}

	private void Select(Weapon weapon)
	{
		// send the call to the controller to spend it
		Singleton<GameController>.Instance.UseWeapon(weapon, Vector3.zero);

		Hide();
	}

	private void ShowInfo(Weapon weapon)
	{
		// send the call to the info panel to show it
		gameController.weaponsController.itemInfoController.Show(weapon, Hide);

		currentInfoItem = weapon;
	}

	public void SelectCurrentInfoItem()
	{
		// currentInfoItem is the weapon last passed to ShowInfo.
		Select(currentInfoItem);
		gameController.weaponsController.itemInfoController.Hide();
	}

	protected override void AfterShow()
	{
		if (!gameController.gameDataSerializer.GetData().openedItemList)
		{
			tutorialPanel.Show();
			gameController.gameDataSerializer.GetData().openedItemList = true;
			gameController.gameDataSerializer.Save();
		}
	}
}
