/*
 * A panel kept across scene loads whose buttons reset saved items, bunnies, rooms or tutorial
 * progress, or add feet. Each reset quits the application once it has finished.
 */
using UnityEngine;

public class DebugUIController : Singleton<DebugUIController>
{
    [SerializeField]
    private GameObject panelGO;

    private GameController game;

    void Start()
    {
        game = Singleton<GameController>.Instance;

        DontDestroyOnLoad(gameObject);
        panelGO.SetActive(false);
    }

    public void TogglePanel()
    {
        panelGO.SetActive(!panelGO.activeSelf);
    }

    public void DEBUGResetItems()
    {
        game.ResetItems();

        Application.Quit();
    }

    public void DEBUGResetBunnies()
    {
        game.ResetBunnywiths();
        Application.Quit();
    }

    public void DEBUGResetRooms()
    {
        // Clears the in-memory dictionary and saves, so the file holds an empty dictionary; this
        // relies on the rooms data already being loaded.
        game.roomsLockedData.loadedData.Clear();
        game.roomsLockedData.Save();

        Application.Quit();
    }

    public void DEBUGAddFeet(int value)
    {
        game.CreateFeet(value, Vector3.zero);
    }

    public void DEBUGResetTutorial()
    {
        // GetData loads on demand and returns the same cached object each time, so all these edits
        // land in one instance and the single Save persists them together.
        game.gameDataSerializer.GetData().heartsBoostTimeInSeconds = 0;
        game.gameDataSerializer.GetData().openedItemList = false;
        game.gameDataSerializer.GetData().openedShop = false;
        game.gameDataSerializer.GetData().openedMap = false;
        game.gameDataSerializer.GetData().openedBunnyList = false;
        game.gameDataSerializer.GetData().tutorialStep = 0;
        game.gameDataSerializer.GetData().tutorialCompleted = false;

        game.gameDataSerializer.Save();
        game.ResetItems();
        game.ResetBunnywiths();
        Application.Quit();
    }
}
