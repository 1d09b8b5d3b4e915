using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The hub of the main scene: saved progress, the room in play, its bunny and hearts, the feet,
/// the items and the rules that price them.
/// </summary>
public class GameController : Singleton<GameController>
{
    [Header("Data")]
    public Bunny[] bunnies;
    public Weapon[] items;
    public RoomInfoManager roomInfoManager;
    public LockedDataSerializer roomsLockedData;
    public LockedDataSerializer itemsLockedData;
    public BunniesDataSerializer bunniesData;
    public GameDataSerializer gameDataSerializer;

    [Header("Scene")]
    public UserInput userInput;
    public UIController uiController;
    public BunniesController bunniesController;
    public WeaponsController weaponsController;
    public ShareImageController bunnywithShareController;
    public Transform flyingFeetTargetTransform;
    public Transform flyingHeartsTargetTransform;

    [SerializeField]
    private RoomInfoController roomInfoController;
    [SerializeField]
    private CameraFollow cameraFollow;
    [SerializeField]
    private EggInteraction egg;
    [SerializeField]
    private BunnyExplosion bunnyExplosion;

    [Header("Prefabs")]
    [SerializeField]
    private HeartItem heartPrefab;
    [SerializeField]
    private FeetItem feetPrefab;
    [SerializeField]
    private SecretParticleSystem secretParticlesPrefab;

    // Hearts to finish a bunny at level 1, and how many more each level asks.
    [Header("Rules")]
    [SerializeField]
    private int heartsAtFirstLevel = 10;
    [SerializeField]
    private int heartsPerLevel = 5;
    // Feet a bunny gives on top of its own feetRewardOnKill for each level above 1.
    [SerializeField]
    private int feetRewardPerLevel = 1;
    [SerializeField]
    private int bunnyCostInFeet = 20;
    [SerializeField]
    private int bunnyCostInFeetPerLevel = 10;
    // One colour per BunnyType, in the enum's order.
    [SerializeField]
    private Color[] bunnyTypeColors;

    [Header("State")]
    public Room currentRoom;
    public Bunny currentBunny;
    public int currentBunnyCollectedHearts;
    public Weapon currentWeapon;
    public int currentMapSceneIndex;
    public SceneReferences currentSceneReferences;

    private RoomInfo currentRoomInfo;
    private List<HeartItem> hearts = new List<HeartItem>();
    private float accumulatedDamage;

    void Awake()
    {
        roomsLockedData.Load();
        itemsLockedData.Load();
        bunniesData.Load();
        gameDataSerializer.Load();
    }

    void Start()
    {
        weaponsController.Init();

        PlayerPrefManager playerPrefManager = Singleton<PlayerPrefManager>.Instance;
        currentMapSceneIndex = playerPrefManager.GetCurrentMapPage();
        playerPrefManager.SetMusic(playerPrefManager.IsMusicOn());
        playerPrefManager.SetSoundFX(playerPrefManager.IsSoundFXOn());

        uiController.UpdateCurrencyCounters();

        // The map pages follow the room list, so the saved page names the room last entered.
        string firstScene = "Map";
        if (currentMapSceneIndex >= 0 && currentMapSceneIndex < roomInfoManager.GetRoomsCount())
        {
            RoomInfo info = roomInfoManager.GetRoomInfoByIndex(currentMapSceneIndex);
            if (roomsLockedData.IsUnlocked((int)info.codeName, info.unlockedByDefault))
            {
                firstScene = info.sceneName;
            }
        }

        SceneManager.LoadSceneAsync(firstScene, LoadSceneMode.Additive);
    }

    void Update()
    {
        GameData data = gameDataSerializer.GetData();
        if (data.heartsBoostTimeInSeconds > 0)
        {
            // Unscaled, so the boost runs down while the game's time is slowed or stopped.
            data.heartsBoostTimeInSeconds -= Time.unscaledDeltaTime;
            if (data.heartsBoostTimeInSeconds <= 0)
            {
                data.heartsBoostTimeInSeconds = 0;
                gameDataSerializer.Save();
            }
        }
    }

    // SCENES

    /// <summary>
    /// Called by every scene's SceneReferences: a scene with a room is played, any other shows
    /// the map.
    /// </summary>
    public void RestoreReferences(SceneReferences references)
    {
        currentSceneReferences = references;

        if (references.room == null)
        {
            uiController.SetUIForMap();
            return;
        }

        currentRoom = references.room;
        currentRoomInfo = null;
        for (int i = 0; i < roomInfoManager.GetRoomsCount(); i++)
        {
            if (roomInfoManager.GetRoomInfoByIndex(i).sceneName == references.sceneName)
            {
                currentRoomInfo = roomInfoManager.GetRoomInfoByIndex(i);
            }
        }

        uiController.SetUIForRoom();

        cameraFollow.SetCameraDefaultSize(currentRoom.cameraSize);
        cameraFollow.ChangeSize(currentRoom.cameraSize);
        cameraFollow.UpdateLimits();

        roomInfoController.Init(currentRoomInfo);

        GameData data = gameDataSerializer.GetData();
        if (data.hasCurrentBunny)
        {
            ReviveBunnyFromPrefab(GetBunnyPrefabWithCodeName(data.currentBunnyCodeName));
        }
        else
        {
            SpawnEgg(currentRoom.defaultPosition);
        }

        uiController.UpdateCurrencyCounters();
    }

    /// <summary>
    /// Leaves the room: the weapon is put away, hearts left on the floor go without credit and
    /// the bunny goes.
    /// </summary>
    public void CloseCurrentRoom()
    {
        PutAwayWeapon();

        // DestroyHeart calls back into DestroyHeartAt, which edits the list, so a copy is walked.
        HeartItem[] heartsLeft = hearts.ToArray();
        for (int i = 0; i < heartsLeft.Length; i++)
        {
            if (heartsLeft[i] != null)
            {
                heartsLeft[i].DestroyHeart();
            }
        }
        hearts.Clear();

        if (currentBunny != null)
        {
            Destroy(currentBunny.gameObject);
        }
        currentBunny = null;

        egg.Hide();

        currentRoom = null;
        currentRoomInfo = null;

        uiController.SetUIForMap();
    }

    // BUNNY

    /// <summary>
    /// Damage adds up; each whole point drops as a heart worth it, twice as much while a hearts
    /// boost runs. playHitSound is for hits that make no sound of their own.
    /// </summary>
    public void DamagePlayer(float damage, Vector2 position, bool playHitSound)
    {
        if (currentBunny == null)
        {
            return;
        }

        TutorialStep step = Singleton<TutorialController>.Instance.CurrentStep;
        if (step != null && !step.AllowDamageBunny())
        {
            return;
        }

        accumulatedDamage += damage;
        int value = (int)accumulatedDamage;
        if (value <= 0)
        {
            return;
        }
        accumulatedDamage -= value;

        if (step != null)
        {
            step.DamageBunny(value);
        }

        if (playHitSound)
        {
            Singleton<AudioManager>.Instance.PlayRandomSFXClip(AudioManager.BOX_HIT);
        }

        if (gameDataSerializer.GetData().heartsBoostTimeInSeconds > 0)
        {
            value *= 2;
        }

        HeartItem heart = Instantiate(heartPrefab, position, Quaternion.identity);
        heart.SetValue(value);
        hearts.Add(heart);
    }

    /// <summary>
    /// Forgets a heart that is going. HeartItem.Equals only matches a GameObject, so the heart is
    /// found by reference.
    /// </summary>
    public void DestroyHeartAt(HeartItem heart, Vector3 position)
    {
        hearts.RemoveAll(h => ReferenceEquals(h, heart));
    }

    /// <summary>
    /// Credits hearts to the current bunny; at its total it bursts into its feet reward and an egg.
    /// </summary>
    public void ChangeHearts(int amount)
    {
        if (currentBunny == null)
        {
            return;
        }

        currentBunnyCollectedHearts += amount;
        bunniesData.AddHearts(currentBunny, amount);
        bunniesData.Save();

        int totalHearts = GetTotalHeartsFromBunny(currentBunny);
        currentBunny.UpdateDamages((float)currentBunnyCollectedHearts / totalHearts);
        uiController.UpdateCurrencyCounters();

        if (currentBunnyCollectedHearts < totalHearts)
        {
            return;
        }

        TutorialStep step = Singleton<TutorialController>.Instance.CurrentStep;
        if (step != null && !step.AllowKillingBunny())
        {
            return;
        }

        KillCurrentBunny();
    }

    private void KillCurrentBunny()
    {
        Bunny bunny = currentBunny;
        Vector2 position = bunny.spine.transform.position;

        bunnyExplosion.PlayAt(position);
        Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.BUNNY_EXPLOSION);

        CreateFeet(GetFeetRewardFromBunny(bunny), position);

        bunniesData.ResetHearts(bunny);
        bunniesData.Save();

        currentBunny = null;
        currentBunnyCollectedHearts = 0;
        Destroy(bunny.gameObject);

        // No bunny is kept until the egg gives the next one, so a restart brings the egg back.
        gameDataSerializer.GetData().hasCurrentBunny = false;
        gameDataSerializer.Save();

        uiController.UpdateCurrencyCounters();

        SpawnEgg(position);
    }

    private void SpawnEgg(Vector2 position)
    {
        egg.onEggInteractionFinished = OnEggInteractionFinished;
        egg.Spawn(position);
    }

    /// <summary>
    /// The cracked egg gives one of the current room's bunnies, shown by the new bunny panel.
    /// </summary>
    private void OnEggInteractionFinished()
    {
        Bunny[] roomBunnies = currentRoomInfo.bunnies;
        bunniesController.newBunnyPanel.Show(roomBunnies[Random.Range(0, roomBunnies.Length)]);
    }

    public void LevelUpBunny(Bunny bunnyPrefab)
    {
        bool wasUnlocked = bunniesData.IsUnlocked(bunnyPrefab);

        bunniesData.SetUnlocked(bunnyPrefab);
        bunniesData.LevelUp(bunnyPrefab);
        bunniesData.Save();

        bunniesController.panel.UpdateBunnyUI(bunnyPrefab);

        // The objectives list is built on entering a room; it counts each bunny once.
        if (!wasUnlocked && currentRoom != null)
        {
            roomInfoController.UnlockBunny(bunnyPrefab);
        }
    }

    public void SaveCurrentBunny(Bunny bunnyPrefab)
    {
        GameData data = gameDataSerializer.GetData();
        data.hasCurrentBunny = true;
        data.currentBunnyCodeName = bunnyPrefab.codeName;
        gameDataSerializer.Save();
    }

    /// <summary>
    /// The bunny becomes the current one, with its saved hearts; in a room it replaces the bunny
    /// there at the room's start position, on the map it waits for the next room.
    /// </summary>
    public void ReviveBunnyFromPrefab(Bunny bunnyPrefab)
    {
        SaveCurrentBunny(bunnyPrefab);

        if (currentRoom == null)
        {
            return;
        }

        if (currentBunny != null)
        {
            Destroy(currentBunny.gameObject);
        }

        // The room holds a bunny or an egg: a bunny placed while the egg waits takes its place.
        egg.Hide();
        currentBunny = Instantiate(bunnyPrefab, currentRoom.defaultPosition, Quaternion.identity);
        currentBunnyCollectedHearts = bunniesData.GetHearts(bunnyPrefab);
        currentBunny.UpdateDamages((float)currentBunnyCollectedHearts / GetTotalHeartsFromBunny(bunnyPrefab));

        uiController.UpdateCurrencyCounters();
    }

    // FEET

    public void ChangeFeet(int amount)
    {
        GameData data = gameDataSerializer.GetData();
        data.feet = Mathf.Max(0, data.feet + amount);
        gameDataSerializer.Save();

        uiController.UpdateCurrencyCounters();
    }

    /// <summary>
    /// Spends the feet only when there are enough of them.
    /// </summary>
    public bool Pay(int cost)
    {
        if (gameDataSerializer.GetData().feet < cost)
        {
            return false;
        }

        ChangeFeet(-cost);
        return true;
    }

    /// <summary>
    /// The feet fly to the counter and are credited as they go.
    /// </summary>
    public void CreateFeet(int amount, Vector3 position)
    {
        FeetItem feet = Instantiate(feetPrefab, position, Quaternion.identity);
        feet.Init(amount, true);
    }

    public void ActivateHeartsBoost(float seconds)
    {
        gameDataSerializer.GetData().heartsBoostTimeInSeconds += seconds;
        gameDataSerializer.Save();
    }

    // RULES

    /// <summary>
    /// Level -1 reads the saved level; a bunny not found yet counts as level 1.
    /// </summary>
    public int GetTotalHeartsFromBunny(Bunny bunny, int level = -1)
    {
        return Mathf.Max(1, heartsAtFirstLevel + heartsPerLevel * (LevelOf(bunny, level) - 1));
    }

    public int GetFeetRewardFromBunny(Bunny bunny, int level = -1)
    {
        return Mathf.Max(1, bunny.feetRewardOnKill + feetRewardPerLevel * (LevelOf(bunny, level) - 1));
    }

    public int GetBunnycostInFeet(Bunny bunny)
    {
        return Mathf.Max(1, bunnyCostInFeet + bunnyCostInFeetPerLevel * (LevelOf(bunny, -1) - 1));
    }

    private int LevelOf(Bunny bunny, int level)
    {
        if (level == -1)
        {
            level = bunniesData.GetLevel(bunny);
        }

        return Mathf.Max(1, level);
    }

    public Color GetColorForBunny(Bunny bunny)
    {
        if (!bunniesData.IsUnlocked(bunny))
        {
            return Color.black;
        }

        return bunnyTypeColors[(int)bunny.type];
    }

    public Bunny GetBunnyPrefabWithCodeName(BunnyCodeName codeName)
    {
        for (int i = 0; i < bunnies.Length; i++)
        {
            if (bunnies[i].codeName == codeName)
            {
                return bunnies[i];
            }
        }

        return null;
    }

    public Weapon GetItemPrefabWithCodeName(ItemCodeName codeName)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].codeName == codeName)
            {
                return items[i];
            }
        }

        return null;
    }

    // ITEMS

    /// <summary>
    /// Saves the find, marks it in the items panel and the objectives, and plays the item popup.
    /// </summary>
    public void UnlockItem(ItemCodeName codeName, Vector3 position, Vector3 eulerAngles)
    {
        itemsLockedData.Unlock((int)codeName);
        itemsLockedData.Save();

        Weapon item = GetItemPrefabWithCodeName(codeName);
        weaponsController.UnlockWeapon(item);
        roomInfoController.UnlockItem(item);
        weaponsController.NewItemAnimation(item, position, eulerAngles);
    }

    public void SecretUncoveredAtTransform(Transform secretTransform)
    {
        Instantiate(secretParticlesPrefab, secretTransform.position, Quaternion.identity);
    }

    /// <summary>
    /// Puts the current weapon away and places this one in the room; position zero drops it at
    /// the room's start position.
    /// </summary>
    public void UseWeapon(Weapon weapon, Vector3 position)
    {
        PutAwayWeapon();

        if (position == Vector3.zero)
        {
            position = currentRoom.defaultPosition;
        }

        currentWeapon = Instantiate(weapon, position, Quaternion.identity);
        weaponsController.UseToy(weapon);
    }

    public void PutAwayWeapon()
    {
        if (currentWeapon != null)
        {
            Destroy(currentWeapon.gameObject);
        }

        currentWeapon = null;
    }

    /// <summary>
    /// Hands the interactible to the input as held, as if the player had grabbed it there.
    /// </summary>
    public void TryToConnectInteratable(Interactible interactible, Vector3 position)
    {
        userInput.Hold(interactible, position);
    }

    // DEBUG AND TUTORIAL

    public void ResetItems()
    {
        itemsLockedData.loadedData.Clear();
        itemsLockedData.Save();
    }

    /// <summary>
    /// Gives what a new save gives: each bunny is made again as BunniesDataSerializer first makes it.
    /// </summary>
    public void ResetBunnywiths()
    {
        bunniesData.loadedData.Clear();
        bunniesData.Save();
    }

    public bool IsOnTutorial()
    {
        return Singleton<TutorialController>.Instance.IsRunning;
    }
}
