/*
 * Popup that describes one weapon. Show picks the select button or the locked button from the
 * saved lock state, fills in the image, name and text, then opens the dialog. Unlocked weapons get
 * a "How to use" line from WeaponsController's description table; locked ones get a black
 * silhouette and the item's hint. Select uses the weapon through GameController and then runs the
 * callback passed to Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemInfoController : PopupDialog
{
    [SerializeField]
    private Image itemImage;

    [SerializeField]
    private TMP_Text itemName;

    [SerializeField]
    private TMP_Text itemDescription;

    [SerializeField]
    private GameObject selectButtonGO;

    [SerializeField]
    private GameObject lockedButtonGO;

    [SerializeField]
    private PopupDialog itemIsLockedPopupDialog;

    private Weapon item;

    // hack
    private GameController gameController;

    private Action onSelect;

    public void Show(Weapon item, Action selectCallback)
    {
        this.item = item;
        this.onSelect = selectCallback;

        // The controller is looked up on first use, so Show works even if it is the first method
        // called on this object.
        if (gameController == null)
            gameController = Singleton<GameController>.Instance;

        bool unlocked = gameController.itemsLockedData.IsUnlocked((int)item.codeName, false);
        selectButtonGO.SetActive(unlocked);
        lockedButtonGO.SetActive(!unlocked);

        // change description if locked
        itemImage.sprite = item.sprite;
        itemName.text = item.name;
        if (unlocked)
        {
            itemImage.color = Color.white;
            itemDescription.text = string.Format("How to use: {0}", WeaponsController.howToUseDescriptions[item.howToUse]);
        }
        else
        {
            itemImage.color = Color.black;
            itemDescription.text = item.hint;
        }

        Show();
    }

    /// <summary>
    /// Uses the item stored by the last Show call.
    /// </summary>
    public void Select()
    {
        // call to use the item in the controller
        GameController gc = Singleton<GameController>.Instance;
        gc.UseWeapon(item, Vector3.zero);

        // on select callback if not null
        if (onSelect != null)
            onSelect();
    }

    public void ShowItemIsLockedPopup()
    {
        itemIsLockedPopupDialog.Show();
    }
}
