using UnityEngine;

/// <summary>
/// Holds the bunny panels and the egg icon on the backpack.
/// </summary>
public class BunniesController : MonoBehaviour
{
    public BunnyInfoController infoPopupDialog;
    public NewBunnyPanel newBunnyPanel;
    public BunnyCollectionPanel panel;

    [SerializeField]
    private GameObject backpackEggGO = null;

    /// <summary>
    /// The egg shows on the backpack while no egg is out in the room.
    /// </summary>
    public void SetBackpackEggVisible(bool visible)
    {
        backpackEggGO.SetActive(visible);
    }
}
