/*
 * Fills the bunny detail popup and routes its buttons to GameController. Show must run first: it
 * stores the bunny, the room and three optional callbacks, fills level, hearts and feet from
 * GameController data, and opens a live preview through BunnyCamera. Unlocked bunnies get revive
 * and share buttons. Locked bunnies appear black and get either a buy button or a room-locked
 * notice, depending on whether their room is unlocked. Each click handler does its GameController
 * work and then calls its callback if one was given, and AfterHide destroys the preview.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class BunnyInfoController : PopupDialog {

    [SerializeField]
    private TMP_Text nameText;
    [SerializeField]
    private TMP_Text levelText;
    [SerializeField]
    private TMP_Text feetText;
    [SerializeField]
    private Image typeImage;
    [SerializeField]
    private ProgressBar heartsProgressbar;
    [SerializeField]
    private TMP_Text heartsText;
    [SerializeField]
    private TMP_Text locationText;
    [SerializeField]
    private GameObject roomLockedGO;
    [SerializeField]
    private Button reviveButton;
    [SerializeField]
    private Button shareButton;

    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private TMP_Text buyButtonText;

    [SerializeField]
    private PopupDialog roomLockedPopup;

    [SerializeField]
    private BunnyCamera bunnyCamera;
    [SerializeField]
    private RectTransform bunnyImageTrans;

    private Bunny bunnyInstance;

    private GameController gameController;

    private Action onBuy;
    private Action onShare;
    private Action onClone;

    private Bunny bunny;
    private RoomInfo room;

    protected override void OnStart()
    {
        // The preview camera is disabled when the popup starts; BunnyCamera.TurnOn handles showing
        // it.
        bunnyCamera.enabled = false;
    }

    public void Show( Bunny bunny, RoomInfo room, Action buyAction, Action shareAction, Action cloneAction )
    {
        if (gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }

        onBuy = buyAction;
        onShare = shareAction;
        onClone = cloneAction;

        this.bunny = bunny;
        this.room = room;

        nameText.text = bunny.fullName;
        levelText.text = gameController.bunniesData.GetLevel(bunny).ToString();
        
        //If not unlocked, black
        typeImage.color = gameController.GetColorForBunny( bunny );

        int heartsFromBunny = gameController.bunniesData.GetHearts(bunny);
        int totalHeartsFromBunny = gameController.GetTotalHeartsFromBunny(bunny, -1);
        // The bar gets the fraction of hearts collected. For example, 3 of 12 gives 0.25 and the
        // text "3/12".
        heartsProgressbar.SetValue(heartsFromBunny / (float)totalHeartsFromBunny);
        heartsText.text = string.Format("{0}/{1}", heartsFromBunny, totalHeartsFromBunny);
        feetText.text = gameController.GetFeetRewardFromBunny(bunny, -1).ToString();

        locationText.text = string.Format( "Location: {0}", room.humanReadableName );

        // The dialog opens first, then TurnOn builds a new preview copy, and its sprite colour is
        // set below from the unlock state.
        Show();

        //instantiate prefab
        bunnyInstance = bunnyCamera.TurnOn( bunny, bunnyImageTrans );

        if ( gameController.bunniesData.IsUnlocked(bunny) )
        {
            //try changing color of instance
            bunnyInstance.SetSpritesColor(Color.white);

            //show revive button
            reviveButton.gameObject.SetActive(true);

            //show share button
            shareButton.gameObject.SetActive(true);

            //hide buy button
            buyButton.gameObject.SetActive(false);

            //hide room locked GO
            roomLockedGO.SetActive(false);
        }
        else
        {
            //LOCKED!

            bunnyInstance.SetSpritesColor(Color.black);

            //hide revive button
            reviveButton.gameObject.SetActive(false);

            //hide share button
            shareButton.gameObject.SetActive(false);

            // A locked bunny can be bought only when its room is unlocked; otherwise the
            // room-locked notice replaces the buy button.
            if (gameController.roomsLockedData.IsUnlocked((int)room.codeName, false))   //We don't want to propmt hasHearts popup
            {
                //show buy button
                buyButtonText.text = gameController.GetBunnycostInFeet(bunny).ToString();

                buyButton.gameObject.SetActive(true);

                //hide room locked GO
                roomLockedGO.SetActive(false);
            }
            else
            {
                //show room locked GO

                roomLockedGO.SetActive(true);

                //hide buy button
                buyButton.gameObject.SetActive(false);
            }
        }
    }

    protected override void AfterHide()
    {
        bunnyCamera.TurnOff();
    }

    //COMMUNICATE WITH GAME CONTROLLER
    public void OnClickedBuy()
    {
        // The bunny is handed to the new-bunny panel and logged only when Pay succeeds, but onBuy
        // runs whether or not the payment went through.
        if( gameController.Pay( gameController.GetBunnycostInFeet(bunny) ))
        {
            gameController.bunniesController.newBunnyPanel.Show(gameController.GetBunnyPrefabWithCodeName(bunnyInstance.codeName));
            Singleton<FacebookManager>.Instance.Log("fb_buy_bunnywith", 1, new Dictionary<string, object>() { { "fb_bunnywith", bunnyInstance.fullName } });
        }

        if (onBuy != null)
        {
            onBuy();
        }
    }


    public void OnClickedShare()
    {
        // Produces, for example, "Look at my Bunnywith " followed by the full name and "!", and
        // passes the prefix separately to the share controller.
        string prefix = "Look at my";
        string message = string.Format("{0} Bunnywith {1}!", prefix, bunny.fullName);

        gameController.bunnywithShareController.ShareImageForBunnywith(bunny, message, prefix);

        if (onShare != null)
        {
            onShare();
        }
    }

    public void OnClickedCloneBunny()
    {
        // Without a preview instance there is no codeName to look up, so nothing happens.
        if (bunnyInstance == null)
        {
            return;
        }

        // Revives from the prefab found by the preview's codeName, not from the preview instance
        // itself.
        gameController.ReviveBunnyFromPrefab(gameController.GetBunnyPrefabWithCodeName(bunnyInstance.codeName));

        Singleton<FacebookManager>.Instance.Log("fb_revive_bunnywith", 1, new Dictionary<string, object>() { { "fb_bunnywith", bunnyInstance.fullName } });

        if (onClone != null)
        {
            onClone();
        }
    }

    /// <summary>
    /// Closes the room-locked popup, the bunnies panel and this dialog before opening the map.
    /// </summary>
    public void CloseAndOpenMap()
    {
        roomLockedPopup.Hide();
        gameController.bunniesController.panel.Hide();
        Hide();

        gameController.uiController.OpenMap();

    }

}
