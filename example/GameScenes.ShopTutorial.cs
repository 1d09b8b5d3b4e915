using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's shop, with the button that opens it and the store's purchase manager, and
/// the tutorial's arrow. The example's tutorial has no steps; a host that sets TutorialSteps
/// gives the tutorial controller the steps it makes under the tutorial's container.
/// </summary>
public static partial class GameScenes
{
    public static ShopPanel Shop;
    public static Button ShopButton;
    public static Button[] ShopBuyButtons;
    public static PopupDialog ShopLoading, ShopTutorial;
    public static Func<Transform, TutorialStep[]> TutorialSteps;

    private static void BuildShopTutorial(Transform ui)
    {
        Game.gameObject.AddComponent<IAPurchaseManager>();

        Shop = Dialog<ShopPanel>(ui, "ShopPanel");
        Transform p = Shop.transform;
        ProductKey[] keys = { ProductKey.FEET_5, ProductKey.FEET_15, ProductKey.FEET_50, ProductKey.FEET_125 };
        ShopBuyButtons = new Button[keys.Length];
        PurchaseButton[] storeButtons = new PurchaseButton[keys.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            ShopBuyButtons[i] = Btn(p, keys[i].ToString());
            storeButtons[i] = new PurchaseButton { button = ShopBuyButtons[i], buttonText = Text(ShopBuyButtons[i].transform, "Price"), key = keys[i] };
        }
        ShopLoading = Dialog<PopupDialog>(p, "Loading");
        ShopTutorial = Dialog<PopupDialog>(p, "Tutorial");
        Set(Shop, ("uiController", ui.GetComponent<UIController>()), ("shopBunnywithGO", Panel(p, "Bunnywith")), ("glowGO", Panel(p, "Glow")),
            ("tutorialPanel", ShopTutorial), ("yellowStarsParticles", Child(p, "YellowStars", typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("whiteStarsParticles", Child(p, "WhiteStars", typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("storeButtons", storeButtons), ("loadingDialog", ShopLoading));
        ShopButton = Btn(ui, "ShopButton");
        ShopButton.onClick.AddListener(Shop.Show);

        Set(Game.GetComponent<TutorialController>(), ("arrow", Panel(ui, "TutorialArrow").AddComponent<TutorialArrow>()));
        if (TutorialSteps != null)
        {
            Set(Game.GetComponent<TutorialController>(), ("steps", TutorialSteps(Panel(ui, "Tutorial").transform)));
        }
    }
}
