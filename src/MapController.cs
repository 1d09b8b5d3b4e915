/*
 * Runs the room-selection map. Start labels each RoomButton from the room info manager, shows the
 * lock state for the first three and a coming-soon text for the rest, then scrolls to the page
 * remembered in the game controller and fills the panel through ChangedSelection. ChangedSelection
 * sets the egg count and shows either the enter button, a purchase button with the room's cost, or
 * a text naming the earlier room that must be unlocked first. It also stores the page in player
 * prefs. Entering swaps the Map scene for the room scene; buying pays, unlocks, saves and plays
 * the unlock animation.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MapController : MonoBehaviour
{
    [SerializeField]
    private RoomButton[] roomButtons;

    [SerializeField]
    private HorizontalScrollSnap horizontalScrollSnap;

    [SerializeField]
    private Sprite missingItemSprite;

    [SerializeField]
    private GameObject eggsCountGO;

    [SerializeField]
    private TextMeshProUGUI eggsCountText;

    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Button prevButton;

    [SerializeField]
    private TMP_Text requiresPrevRoomFirstText;

    [SerializeField]
    private Button enterButton;

    [SerializeField]
    private Button purchaseButton;

    [SerializeField]
    private TMP_Text purchaseButtonCostText;

    private GameController gameController;
    private AudioManager audioManager;
    private PlayerPrefManager playerPrefsManager;

    private List<GameObject> currentItemImages = new List<GameObject>();

    /// <summary>
    /// -1 means no page has been shown yet, so the first ChangedSelection always runs and plays no
    /// swipe sound.
    /// </summary>
    private int currentIndex = -1;

    private void Start()
    {
        gameController = Singleton<GameController>.Instance;
        playerPrefsManager = Singleton<PlayerPrefManager>.Instance;
        audioManager = Singleton<AudioManager>.Instance;

        audioManager.PlayMusic(AudioManager.MUSIC_MAP, true);

        var previousRoomLocked = true;

        for (var i = 0; i < roomButtons.Length; i++)
        {
            var roomButton = roomButtons[i];
            var roomInfo = gameController.roomInfoManager.GetRoomInfoForRoomName(roomButton.roomCodeName);

            roomButton.roomNameText.text = roomInfo.humanReadableName;
            roomButton.onButtonClicked = OnRoomButtonClicked;
            roomButton.Init(roomInfo);

            // Indices 0 to 2 are playable rooms; ChangedSelection uses the same cutoff with
            // currentIndex > 2.
            if (i < 3)
            {
                previousRoomLocked = !gameController.roomsLockedData.IsUnlocked((int)roomInfo.codeName,
                    roomInfo.unlockedByDefault);

                // The button receives whether this room itself is locked, counting rooms that are
                // unlocked by default as unlocked.
                roomButton.SetLockedState(previousRoomLocked);
            }
            else
            {
                roomButton.SetComingSoonTextEnabled(true);
            }
        }

        // Restores the page saved when a room was last entered from the map.
        horizontalScrollSnap.CurrentPage = gameController.currentMapSceneIndex;
        horizontalScrollSnap.UpdateLayout();

        ChangedSelection(gameController.currentMapSceneIndex);
    }

    private void OnRoomButtonClicked(string sceneName)
    {
        // The room scene is loaded additively while only the Map scene is unloaded, so other
        // loaded scenes stay in place.
        SceneManager.UnloadSceneAsync("Map");
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        // Saved so the map reopens on this page.
        gameController.currentMapSceneIndex = currentIndex;
    }

    public void ChangedSelection(int index)
    {
        // Repeat notifications for the same page are ignored.
        if (currentIndex == index)
        {
            return;
        }

        if (currentIndex != -1)
        {
            audioManager.PlaySFXClip(AudioManager.MAP_SWIPE, false, 1f);
        }

        currentIndex = index;
        var lockedContent = currentIndex > 2;

        RoomInfo roomInfo = null;

        if (!lockedContent)
        {
            roomInfo = gameController.roomInfoManager.GetRoomInfoForRoomName(roomButtons[currentIndex].roomCodeName);

            var countUnlocked = 0;

            // Counts unlocked bunnies for the "unlocked/total" label; for example, 2 of 5 shows
            // "2/5".
            for (var i = 0; i < roomInfo.bunnies.Length; i++)
            {
                if (gameController.bunniesData.IsUnlocked(roomInfo.bunnies[i]))
                    countUnlocked++;
            }

            eggsCountText.text = $"{countUnlocked}/{roomInfo.bunnies.Length}";
        }

        eggsCountGO.gameObject.SetActive(!lockedContent);

        // roomInfo is only read when lockedContent is false, so it is never null here.
        if (!lockedContent && gameController.roomsLockedData.IsUnlocked((int)roomInfo.codeName, false))
        {
            enterButton.gameObject.SetActive(true);
            purchaseButton.gameObject.SetActive(false);
            requiresPrevRoomFirstText.gameObject.SetActive(false);
        }
        else
        {
            enterButton.gameObject.SetActive(false);

            if (!lockedContent)
            {
                RoomInfo previousRoomInfo = null;
                var previousRoomUnlocked = true;

                // Walks the rooms in the manager's order up to the selected one, keeping the last
                // room before it. With rooms A, B, C and C selected, previousRoomInfo ends as B.
                // If the selected room is first, the loop breaks at once and previousRoomUnlocked
                // stays true.
                for (var i = 0; i < gameController.roomInfoManager.GetRoomsCount(); i++)
                {
                    if (gameController.roomInfoManager.GetRoomInfoByIndex(i).codeName == roomInfo.codeName)
                    {
                        break;
                    }

                    previousRoomInfo = gameController.roomInfoManager.GetRoomInfoByIndex(i);

                    previousRoomUnlocked =
                        gameController.roomsLockedData.IsUnlocked((int)previousRoomInfo.codeName,
                            previousRoomInfo.unlockedByDefault);
                }

                // Purchase is offered only once the preceding room is unlocked; otherwise the text
                // names that room.
                purchaseButton.gameObject.SetActive(previousRoomUnlocked);
                requiresPrevRoomFirstText.gameObject.SetActive(!previousRoomUnlocked);

                if (previousRoomUnlocked)
                {
                    purchaseButtonCostText.text = roomInfo.feetCost.ToString();
                }
                else
                {
                    requiresPrevRoomFirstText.text = $"Requires: {previousRoomInfo.humanReadableName} Unlocked";
                }
            }
            else
            {
                enterButton.gameObject.SetActive(false);
                purchaseButton.gameObject.SetActive(false);
                requiresPrevRoomFirstText.gameObject.SetActive(false);
            }
        }

        playerPrefsManager.SetCurrentMapPage(currentIndex);

        // The arrow buttons are disabled at the first and last page.
        nextButton.interactable = index < roomButtons.Length - 1;
        prevButton.interactable = index > 0;
    }

    public void OnPressedEnter()
    {
        // Goes through the button's callback, so entering uses the same scene switch and index
        // save as a direct click.
        var roomButton = roomButtons[currentIndex];
        roomButton.onButtonClicked(gameController.roomInfoManager.GetRoomInfoForRoomName(roomButton.roomCodeName)
            .sceneName);
    }

    public void OnPressedBuyScene()
    {
        var roomInfo = gameController.roomInfoManager.GetRoomInfoForRoomName(roomButtons[currentIndex].roomCodeName);

        // Nothing changes unless Pay reports success.
        if (gameController.Pay(roomInfo.feetCost))
        {
            gameController.roomsLockedData.Unlock((int)roomInfo.codeName, true);
            // The unlock is saved right away, then the button plays its animation and the panel
            // switches to the enter button.
            gameController.roomsLockedData.Save();
            roomButtons[currentIndex].StartRoomUnlockingAnimation();

            enterButton.gameObject.SetActive(true);
            purchaseButton.gameObject.SetActive(false);

            gameController.uiController.UpdateCurrencyCounters();

            // Reports the unlock to Facebook with the room's readable name.
            Singleton<FacebookManager>.Instance.Log("fb_unlock_room", 1f,
                new Dictionary<string, object>() { { "fb_room_name", roomInfo.humanReadableName } });
        }
    }

    public void Next()
    {
        horizontalScrollSnap.NextScreen();
    }

    public void Prev()
    {
        horizontalScrollSnap.PreviousScreen();
    }
}
