/*
 * List entry that shows either a bunny or a weapon with its lock state; each Init stores the
 * reference, sets the sprite and description, then applies UpdateState.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RoomInfoListItem : MonoBehaviour
{
    [SerializeField]
    private Image image = null;
    [SerializeField]
    private GameObject lockedIconGO = null;
    [SerializeField]
    private GameObject unlockedIconGO = null;
    [SerializeField]
    private TMP_Text descriptionText = null;

    /// <summary>
    /// Only the field matching the Init that was called is set; the other keeps its previous value.
    /// </summary>
    public Weapon item;
    public Bunny bunny;

    public void InitWithBunny(Bunny bunny, bool unlocked)
    {
        this.bunny = bunny;

        image.sprite = bunny.sprite;
        descriptionText.text = $"Bunnywith {bunny.fullName}";

        UpdateState(unlocked);
    }

    public void InitWithItem(Weapon item, bool unlocked)
    {
        this.item = item;

        image.sprite = item.sprite;
        descriptionText.text = $"\"{item.hint}\"";

        UpdateState(unlocked);
    }

    public void UpdateState(bool unlocked)
    {
        lockedIconGO.SetActive(!unlocked);
        unlockedIconGO.SetActive(unlocked);
        // Locked entries tint the sprite black so it shows as a silhouette, while white leaves the
        // sprite's own colors.
        image.color = unlocked ? Color.white : Color.black;
    }
}
