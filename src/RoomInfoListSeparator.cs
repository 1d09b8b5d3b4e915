using TMPro;
using UnityEngine;

/// <summary>
/// A header row in a room's objectives list.
/// </summary>
public class RoomInfoListSeparator : MonoBehaviour
{
    [SerializeField]
    private TMP_Text titleText = null;

    public void Init(string title)
    {
        titleText.text = title;
    }
}
