/*
 * List entry that only displays a room's image, assigned through Init.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RoomListItem : MonoBehaviour
{
    [SerializeField]
    private Image image = null;

    public void Init(Room data)
    {
        image.sprite = data.image;
    }
}
