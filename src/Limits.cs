/*
 * Places four boundary colliders around the camera's view at start and scales a background to
 * match. Each boundary sits one colliderHalfWidth beyond the extent. The extents come from the
 * main camera's orthographic size plus 5, and from the screen aspect.
 */
using UnityEngine;

public class Limits : MonoBehaviour
{
    public Transform floor;
    public Transform leftWall;
    public Transform rightWall;
    public Transform ceiling;
    public Transform background;
    private float colliderHalfWidth = 8f;

    void Start()
    {
        float yBorderWorldDist = VertExtent();
        float xBorderWorldDist = HorzExtent();

        // With orthographicSize 10, the vertical extent is 15, so the floor's centre sits at y
        // -23.
        floor.position      = new Vector2(0, -yBorderWorldDist - colliderHalfWidth);
        floor.localScale    = new Vector2(xBorderWorldDist, 5);
        ceiling.position    = new Vector2(0, yBorderWorldDist + colliderHalfWidth);
        ceiling.localScale  = new Vector2(xBorderWorldDist, 5);
        leftWall.position   = new Vector2(-xBorderWorldDist - colliderHalfWidth, 0);
        leftWall.localScale = new Vector2(5, yBorderWorldDist);    
        rightWall.position  = new Vector2(xBorderWorldDist + colliderHalfWidth, 0);
        rightWall.localScale= new Vector2(5, yBorderWorldDist);
        background.localScale   = new Vector2(xBorderWorldDist, yBorderWorldDist);
    }

    /// <summary>
    /// Returns y coordinate of the edge of the screen.
    /// </summary>
    /// <returns>The extent.</returns>
    public static float VertExtent()
    {
        // The result is 5 world units beyond the half-height the camera shows.
        return Camera.main.orthographicSize + 5f;
    }

    /// <summary>
    /// Returns x coordinate of the edge of the screen.
    /// </summary>
    /// <returns>The extent.</returns>
    public static float HorzExtent()
    {
        // For size 10 on a 16:9 screen, this gives 15 * 16 / 9 * 2 ≈ 53.3.
        return VertExtent() * Screen.width / Screen.height * 2;  // x2: hack
    }

    public void UpdateCeiling(float topY)
    {
        // Only the ceiling moves here; the other bounds keep their positions from Start.
        ceiling.position = new Vector2(0, topY + colliderHalfWidth);
    }
}
