/*
 * Builds a scrollable collection of every bunny, grouped by room, and keeps an "unlocked/total"
 * counter in step with saved progress. OnStart runs once and creates, for each room, a name header
 * followed by shelves of up to three BunnyListItem entries, all parented under content in creation
 * order. UpdateBunnyUI is called after a bunny's data changes; it refreshes that entry and
 * recounts the unlocks. Tapping an entry opens the shared info popup, and its buy and clone
 * actions close both the popup and this panel. The first show also opens a tutorial once and saves
 * that it has been seen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BunnyCollectionPanel : PopupDialog
{
	[SerializeField]
	private BunnyListItem bunnyListItemPrefab;

	[SerializeField]
	private GameObject shelfPrefab;
	
	[SerializeField]
	private RoomItemGroup roomItemGroupPrefab;

	[SerializeField]
	private PopupDialog tutorialPanel;

	[SerializeField]
	private Transform content;
	/// <summary>
	/// One CanvasGroup per shelf, filled in the same order as lineItems, so index i in both arrays
	/// refers to the same shelf.
	/// </summary>
	private CanvasGroup[] lineItemsCanvasGroups;
	
	[SerializeField]
	private TMP_Text collectionAmount;

	private Bunny currentInfoBunny;

	// hack
	private GameController gameController;

	private List<RectTransform> lineItems = new List<RectTransform>();
	private BunnyListItem[] listItems;
	private int totalUnlocks;

	[Header("Data")]
	[SerializeField]
	private float bottomMinY = -3.8f;
	[SerializeField]
	private float bottomMaxY = -3.3f;
	[SerializeField]
	private float topMinY = 2.2f;
	[SerializeField]
	private float topMaxY = 2.6f;
	[SerializeField]
	private Vector2 minCollectionLineScale = Vector2.zero;

	protected override void OnStart()
	{
		gameController = Singleton<GameController>.Instance;

		// Sized by the game's total bunny count; itemCounter fills it across all rooms in order.
		listItems = new BunnyListItem[gameController.bunnies.Length];

		int itemCounter = 0;
		for (int roomNumber = 0; roomNumber < gameController.roomInfoManager.GetRoomsCount(); roomNumber++)
		{
			RoomInfo roomInfo = gameController.roomInfoManager.GetRoomInfoByIndex(roomNumber);
			bool unlocked = gameController.roomsLockedData.IsUnlocked((int)roomInfo.codeName, roomInfo.unlockedByDefault);

			RoomItemGroup groupItem = Instantiate(roomItemGroupPrefab);
			groupItem.transform.SetParent(content);
			groupItem.transform.localScale = Vector3.one;
			groupItem.roomNameText.text = roomInfo.humanReadableName;

			// number walks this room's bunnies. Each pass of the while loop makes one shelf and
			// the inner loop fills up to three slots, so 7 bunnies give shelves of 3, 3 and 1.
			int number = 0;
			while (number < roomInfo.bunnies.Length)
			{
				GameObject shelf = Instantiate(shelfPrefab);
				shelf.transform.SetParent(content);
				shelf.transform.localScale = Vector3.one;

				for (int slotNumber = 0; slotNumber < 3 && number < roomInfo.bunnies.Length; slotNumber++)
				{
					GameObject listItemGO = Instantiate(bunnyListItemPrefab.gameObject);
					listItemGO.transform.SetParent(shelf.transform);
					listItemGO.transform.localScale = Vector3.one;

					Bunny bunny = roomInfo.bunnies[number];
					BunnyListItem bunnyListItem = listItemGO.GetComponent<BunnyListItem>();
					// A bunny in a locked room shows as locked even if its own data says it is
					// unlocked.
					bool unlockedBunny = unlocked && gameController.bunniesData.IsUnlocked(bunny);
					bunnyListItem.Init(
						bunny,
						roomInfo,
						unlockedBunny,
						gameController.bunniesData.GetLevel(bunny),
					 gameController.GetColorForBunny(bunny),
						OnClickedInfoForBunny
					);
					listItems[itemCounter] = bunnyListItem;

					itemCounter++;
					number++;

					if (unlockedBunny)
						totalUnlocks++;
				}
				lineItems.Add(shelf.transform as RectTransform);
			}
		}

		lineItemsCanvasGroups = new CanvasGroup[lineItems.Count];
		for (int i = 0; i < lineItemsCanvasGroups.Length; i++)
			lineItemsCanvasGroups[i] = lineItems[i].GetComponent<CanvasGroup>();

		UpdateUnlockCount();
	}

	public void UpdateBunnyUI(Bunny bunny)
	{
		// Does nothing until OnStart has built the list.
		if (listItems == null)
			return;

		// do for the pressed one
		for (int i = 0; i < listItems.Length; i++)
		{
			if (listItems[i].bunny.codeName == bunny.codeName)
			{
				listItems[i].UpdateUI();
				break;
			}
		}

		// do it iterating all bunnies
		totalUnlocks = 0;
		BunniesDataSerializer bunniesDataSerializer = gameController.bunniesData;
		for (int i = 0; i < listItems.Length; i++)
		{
			// As when the list is built, a locked room's bunnies do not count.
			RoomInfo room = listItems[i].room;
			if (gameController.roomsLockedData.IsUnlocked((int)room.codeName, room.unlockedByDefault) && bunniesDataSerializer.IsUnlocked(listItems[i].bunny))
				totalUnlocks++;
		}

		UpdateUnlockCount();
	}

	private void UpdateUnlockCount()
	{
		// For example, 12 unlocked out of 40 bunnies shows "12/40".
		collectionAmount.text = string.Format("{0}/{1}", totalUnlocks, gameController.bunnies.Length);
	}

	private void OnClickedInfoForBunny(Bunny bunny, RoomInfo room)
	{
		currentInfoBunny = bunny;
		gameController.bunniesController.infoPopupDialog.Show(bunny, room, OnClickedBuy, OnClickedShare, OnClickedCloneBunny);
	}

	private void OnClickedBuy()
	{
		gameController.bunniesController.infoPopupDialog.Hide();

		Hide();
	}

	private void OnClickedShare()
	{

	}

	private void OnClickedCloneBunny()
	{
		gameController.bunniesController.infoPopupDialog.Hide();

		Hide();
	}

	protected override void AfterShow()
	{
		// The tutorial shows only on the first open; the flag is saved at once so later opens skip
		// it.
		if (!gameController.gameDataSerializer.GetData().openedBunnyList)
		{
			tutorialPanel.Show();
			gameController.gameDataSerializer.GetData().openedBunnyList = true;
			gameController.gameDataSerializer.Save();
		}
	}
}
