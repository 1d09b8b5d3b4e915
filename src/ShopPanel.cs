/*
 * Shop popup for buying feet packs through in-app purchases. OnStart subscribes to the purchase
 * manager's events. When the manager reports initialization without error, each store button gets
 * a click listener and its localized price. Showing animates the shop bunny upward, then starts
 * star particles, shows a loading dialog until purchases are ready, and shows a tutorial once per
 * saved game. A purchase hides the loading dialog on completion and, unless canceled, credits
 * feet, saves and refreshes the counters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// Inspector-editable link between a store button, its price label and the product it buys.
/// </summary>
[System.Serializable]
public class PurchaseButton
{
    public Button button;
    public TMP_Text buttonText;
    public ProductKey key;
}

public class ShopPanel : PopupDialog
{
    [SerializeField]
    private UIController uiController = null;
    [SerializeField]
    private GameObject shopBunnywithGO = null;
    [SerializeField]
    private GameObject glowGO = null;
    [SerializeField]
    private PopupDialog tutorialPanel = null;
    [SerializeField]
    private ParticleSystem yellowStarsParticles = null;
    [SerializeField]
    private ParticleSystem whiteStarsParticles = null;

    private IAPurchaseManager iAPurchaseManager;
    private GameController gameController;

    [SerializeField]
    private PurchaseButton[] storeButtons = null;

    [SerializeField]
    private PopupDialog loadingDialog = null;

    protected override void OnStart()
    {
        iTween.RotateBy(glowGO, iTween.Hash("z", 1f, "time", 4f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));

        gameController = Singleton<GameController>.Instance;

        iAPurchaseManager = Singleton<IAPurchaseManager>.Instance;
        iAPurchaseManager.OnProductPurchase += OnPurchaseCompleted;
        iAPurchaseManager.OnProductPurchaseFail += OnPurchaseFailed;
        iAPurchaseManager.OnControllerInitialized += OnControllerInitialized;
    }

    void OnControllerInitialized(bool error)
    {
        if (error)
        {
            // On error the buttons get no listeners or prices and the loading dialog stays as it
            // is.
            return;
        }

        loadingDialog.Hide();

        for (int i = 0; i < storeButtons.Length; i++)
        {
            // Copying into a local inside the loop gives each lambda its own button info, so every
            // button buys its own product key.
            var buttonInfo = storeButtons[i];
            //linking the buttons to the purchase view
            buttonInfo.button.onClick.AddListener(() => ClickedBuyFeet(buttonInfo.key));

            //getting the localized string (given following Apple Localized Strings guidelines)
            buttonInfo.buttonText.text = iAPurchaseManager.GetProductPrice(buttonInfo.key.GetKey());
        }
    }

    public override void Show()
    {
        // Skips the show sequence when the shop is already open, so the bounce and tutorial checks
        // do not run twice.
        if (!IsShown())
        {
            base.Show();
        }
    }

    protected override void AfterShow()
    {
        //bounce
        iTween.MoveTo(shopBunnywithGO, iTween.Hash("position", new Vector3(0, 167.0f, 0),
            "time", 0.8f, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", nameof(FinishedShowingBunnywith)));

        if (iAPurchaseManager.IsInitialized())
        {
            loadingDialog.Hide();
        }
        else
        {
            loadingDialog.Show();
        }

        // The openedShop flag is saved right away, so the tutorial panel appears only on the first
        // visit for this game data.
        if (gameController.gameDataSerializer.GetData().openedShop == false)
        {
            tutorialPanel.Show();
            gameController.gameDataSerializer.GetData().openedShop = true;
            gameController.gameDataSerializer.Save();
        }
    }

    protected override void BeforeShow()
    {
        uiController.SetUIForShop(true);
    }

    protected override void BeforeHide()
    {
        uiController.SetUIForShop(false);
    }

    protected override void AfterHide()
    {
        whiteStarsParticles.Stop();
        yellowStarsParticles.Stop();
        // Puts the bunny back at local y -700 so the next show bounces it up again from below.
        shopBunnywithGO.transform.localPosition = new Vector3(0, -700, 0);
    }

    void FinishedShowingBunnywith()
    {
        whiteStarsParticles.Play();
        yellowStarsParticles.Play();
    }

    public void ClickedBuyFeet(ProductKey enumKey)
    {
        //no return button to avoid wrong Apple payment. So when we click on it, if purchase manager is not set yet, we hide it from here
        loadingDialog.Show();

        // When not initialized, no purchase starts here and the loading dialog stays up until
        // OnControllerInitialized hides it.
        if (iAPurchaseManager.IsInitialized())
        {
            iAPurchaseManager.BuyFeetPack(enumKey);
        }
    }

    void OnPurchaseCompleted(string key, bool canceled)
    {
        loadingDialog.Hide();

        if (!canceled)
        {
            // The feet credited equal the integer value of the product's enum, for example an enum
            // value of 100 adds 100 feet, and the change is saved immediately.
            gameController.ChangeFeet((int)key.GetEnumFromKey());
            gameController.gameDataSerializer.Save();
            uiController.UpdateCurrencyCounters();

            Singleton<FacebookManager>.Instance.Log("fb_buy_feet_item", 1, new Dictionary<string, object>() { { "fb_feet", (int)key.GetEnumFromKey() } });
        }
    }

    void OnPurchaseFailed()
    {
        //do nothing
    }
}
