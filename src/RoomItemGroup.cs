/*
 * Exposes a room-name text element for other components to set.
 */
using TMPro;
using UnityEngine;

public class RoomItemGroup : MonoBehaviour
{
    public TMP_Text roomNameText;
}
