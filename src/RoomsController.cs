/*
 * Popup for the room list; before each show it destroys every child of the scroll view's content,
 * so the list opens empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RoomsController : PopupDialog
{
    [SerializeField]
    private RectTransform panelTrans = null;
    [SerializeField]
    private ScrollRect rooms = null;
    [SerializeField]
    private RoomListItem listItemPrefab = null;

    protected override void BeforeShow()
    {
        foreach (Transform child in rooms.content.transform)
        {
            // Destroy takes effect at the end of the frame, so the children still exist while this
            // loop runs.
            Destroy(child.gameObject);
        }
    }
}
