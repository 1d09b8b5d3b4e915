using UnityEngine;

/// <summary>
/// Per-room settings: art, music, boundary object, unlock cost and camera framing.
/// </summary>
public class Room : MonoBehaviour
{
    public Sprite image;
    public string musicName;
    public Limits limits;

    /// <summary>
    /// Hearts required before the following room opens.
    /// </summary>
    public int totalHeartsToUnlockNextRoom = 1000;

    /// <summary>
    /// Where does the player start
    /// </summary>
    public Vector2 defaultPosition = Vector2.zero;

    /// <summary>
    /// Camera orthographic size used for this room.
    /// </summary>
    public float cameraSize = 10f;

    /// <summary>
    /// Y coord of top of screen limit.
    /// </summary>
    public float topY = 10f;

    /// <summary>
    /// Y coord of bottom of screen limit.
    /// </summary>
    public float botY = 10f;

    /// <summary>
    /// X coord of right of screen limit.
    /// </summary>
    public float rightX = 10f;

    /// <summary>
    /// X coord of left of screen limit.
    /// </summary>
    public float leftX = 10f;
}
