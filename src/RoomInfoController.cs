/*
 * Fills a popup list with a room's objectives: a separator and one row per hidden toy, then a
 * separator and one row per bunny, each marked unlocked or not. It keeps counts of unlocked
 * entries that feed the two separator titles and a progress bar. UnlockBunny and UnlockItem later
 * update one row and those counts, so Init must run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RoomInfoController : PopupDialog
{
    [SerializeField]
    private ProgressBar openRoomInfoButton;

    [SerializeField]
    private TMP_Text titleText;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private RoomInfoListItem listItemPrefab;

    [SerializeField]
    private RoomInfoListSeparator listSeparatorPrefab;

    private GameController gameController;

    private RoomInfoListSeparator bunniesListSeparator;
    private RoomInfoListItem[] bunniesItemList;
    private int totalUnlockedBunnies;

    private RoomInfoListSeparator itemsListSeparator;
    private RoomInfoListItem[] itemsItemList;
    private int totalUnlockedItems;

    private RoomInfo currentRoom;

    public void Init(RoomInfo info)
    {
        currentRoom = info;

        if (gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }

        // remove previous instantiated prefabs
        foreach (Transform child in scrollRect.content)
        {
            // Destroy takes effect at the end of the frame, so old rows linger until then while
            // the new ones are added after them.
            Destroy(child.gameObject);
        }

        titleText.text = $"{info.humanReadableName} Objectives";

        // ITEMS
        itemsListSeparator = Instantiate(listSeparatorPrefab);
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        itemsListSeparator.transform.SetParent(scrollRect.content, false);

        totalUnlockedItems = 0;
        itemsItemList = new RoomInfoListItem[info.itemCodeNames.Length];

        for (var i = 0; i < info.itemCodeNames.Length; i++)
        {
            // Items are fetched as prefabs by code name; their lock state comes from
            // itemsLockedData, keyed by that prefab's codeName.
            var item = gameController.GetItemPrefabWithCodeName(info.itemCodeNames[i]);

            var roomInfoItem = Instantiate(listItemPrefab);

            var isUnlocked = gameController.itemsLockedData.IsUnlocked((int)item.codeName, false);

            if (isUnlocked)
            {
                totalUnlockedItems++;
            }

            roomInfoItem.InitWithItem(item, isUnlocked);

            roomInfoItem.transform.SetParent(scrollRect.content, false);

            itemsItemList[i] = roomInfoItem;
        }

        // Titles are set only after the loops, once the counts are final.
        UpdateItemsTitle();

        // BUNNIES
        bunniesListSeparator = Instantiate(listSeparatorPrefab);
        bunniesListSeparator.transform.SetParent(scrollRect.content, false);

        totalUnlockedBunnies = 0;
        bunniesItemList = new RoomInfoListItem[info.bunnies.Length];

        for (var i = 0; i < info.bunnies.Length; i++)
        {
            var bunny = info.bunnies[i];

            var bunnyListItem = Instantiate(listItemPrefab);

            var isUnlocked = gameController.bunniesData.IsUnlocked(bunny);

            if (isUnlocked)
            {
                totalUnlockedBunnies++;
            }

            bunnyListItem.InitWithBunny(bunny, isUnlocked);

            bunnyListItem.transform.SetParent(scrollRect.content, false);

            bunniesItemList[i] = bunnyListItem;
        }

        UpdateBunnyTitle();

        UpdateRoomInfoProgressBar();
    }

    /// <summary>
    /// Matches on codeName and stops at the first matching row; a bunny not listed in this room
    /// changes nothing.
    /// </summary>
    public void UnlockBunny(Bunny bunny)
    {
        for (var i = 0; i < bunniesItemList.Length; i++)
        {
            var item = bunniesItemList[i];

            if (item.bunny.codeName == bunny.codeName)
            {
                item.UpdateState(true);

                totalUnlockedBunnies++;

                UpdateBunnyTitle();
                UpdateRoomInfoProgressBar();

                return;
            }
        }
    }

    private void UpdateBunnyTitle()
    {
        bunniesListSeparator.Init($"Zone Bunnies {totalUnlockedBunnies}/{currentRoom.bunnies.Length}");
    }

    /// <summary>
    /// Same lookup as UnlockBunny, but against the item rows.
    /// </summary>
    public void UnlockItem(Weapon item)
    {
        for (var i = 0; i < itemsItemList.Length; i++)
        {
            var roomInfoItem = itemsItemList[i];

            if (roomInfoItem.item.codeName == item.codeName)
            {
                roomInfoItem.UpdateState(true);

                totalUnlockedItems++;

                UpdateItemsTitle();
                UpdateRoomInfoProgressBar();

                return;
            }
        }
    }

    private void UpdateItemsTitle()
    {
        itemsListSeparator.Init($"Hidden Toys {totalUnlockedItems}/{currentRoom.itemCodeNames.Length}");
    }

    private void UpdateRoomInfoProgressBar()
    {
        // Casting to float before dividing avoids integer division; for example, 2 of 4 bunnies
        // and 1 of 2 toys gives 3/6 = 0.5.
        openRoomInfoButton.SetValue((float)(totalUnlockedBunnies + totalUnlockedItems) /
                                    (currentRoom.bunnies.Length + currentRoom.itemCodeNames.Length));
    }

    public void SetOpenRoomInfoButtonVisible(bool visible)
    {
        // Shows or hides the progress bar that also serves as the button for opening this popup.
        openRoomInfoButton.gameObject.SetActive(visible);
    }
}
