/*
 * Drives the main orthographic camera each frame. Update eases the size toward a target,
 * recomputes room-bound position limits while the size changes, and picks a goal position from a
 * followed transform, an active drag or the last goal. It clamps that goal into the limits and
 * eases the camera toward it. All easing uses unscaled time, so the camera still moves when
 * timeScale is 0. Input code drives it through the drag methods, UpdatePinchPoints, StopDrag and
 * ChangeSize; every size change goes through SetTargetSize's clamp.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    private enum FollowingType
    {
        Nothing, Bunny, Room
    }

    /// <summary>
    /// Holds the goal position; z stays at -10 so the camera sits in front of the 2D scene.
    /// </summary>
    private Vector3 position = new Vector3(0, 0, -10);

    private FollowingType _following;

    public Transform targetTransform;
    [SerializeField]
    private float speed;
    public float yOffset;

    private Coroutine changeSizeCoroutine;

    private Coroutine panToCoroutine;

    public GameController gameController;

    private float mTargetCameraSize = 10;

    private bool dragging;
    private Vector2 dragCameraOrigin;
    private Vector2 dragOrigin;
    private Vector2 dragTarget;

    private float mDefaultCameraSize;

    private float mPinchReferenceCameraSize;
    /// <summary>
    /// A value of -1 means no pinch is in progress; the first pinch call captures the reference
    /// values and StopDrag clears them.
    /// </summary>
    private float mPinchReferencePointsDistance = -1;
    private float currentMaxX;
    private float currentMinX;
    private float currentMaxY;
    private float currentMinY;

    private float cameraRatio;
    public float maxZoom;

    private Transform transformToFollow;

    void Start()
    {
        cameraRatio = (float)Screen.width / Screen.height;
        // The upper size limit shrinks with wider screens; 1920x1080 gives 10 / 1.778 = 5.625.
        maxZoom = 10 / cameraRatio;

        if (gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }

        if (gameController.currentBunny != null)
        {
            targetTransform = gameController.currentBunny.spine.transform;
        }
    }

    void Update()
    {
        // Without a room there are no bounds, so the camera stays frozen.
        if (gameController.currentRoom == null)
        {
            return;
        }

        if (Camera.main.orthographicSize != mTargetCameraSize)
        {
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, mTargetCameraSize, Time.unscaledDeltaTime * speed);
            // The limits depend on the visible half-extents, so they must be recomputed while the
            // size is changing.
            UpdateLimits();
        }

        if (transformToFollow != null)
        {
            position.x = Mathf.Clamp(transformToFollow.position.x, currentMinX, currentMaxX);
            position.y = Mathf.Clamp(transformToFollow.position.y, currentMinY, currentMaxY);
        }
        else if (dragging)
        {
            // Dragging moves the camera opposite to the pointer: moving the pointer +2 in x moves
            // the goal -2.
            position.x = Mathf.Clamp(dragCameraOrigin.x + dragOrigin.x - dragTarget.x, currentMinX, currentMaxX);
            position.y = Mathf.Clamp(dragCameraOrigin.y + dragOrigin.y - dragTarget.y, currentMinY, currentMaxY);
        }
        else
        {
            position.x = Mathf.Clamp(position.x, currentMinX, currentMaxX);
            position.y = Mathf.Clamp(position.y, currentMinY, currentMaxY);
        }

        transform.position = Vector3.Lerp(transform.position, position, speed * Time.unscaledDeltaTime);
    }

    public void FollowTransform(Transform transform)
    {
        transformToFollow = transform;
    }

    public void StopFollowTransform()
    {
        transformToFollow = null;
    }

    public void ChangeSize(float to)
    {
        SetTargetSize(to);
    }

    public void SetCameraDefaultSize(float size)
    {
        mDefaultCameraSize = size;
    }

    /// <summary>
    /// The limits are the room edges inset by the camera's half-extents; for example, rightX 20
    /// with a half-width of 8 gives a maxX of 12. When the view is as tall as the room top, or
    /// nearly as wide as the room, that axis is locked at 0.
    /// </summary>
    public void UpdateLimits()
    {
        if (CurrentCameraHeight() >= gameController.currentRoom.topY)
        {
            currentMaxY = 0;
            currentMinY = 0;
        }
        else
        {
            currentMaxY = gameController.currentRoom.topY - CurrentCameraHeight();
            currentMinY = gameController.currentRoom.botY + CurrentCameraHeight();
        }

        currentMaxX = gameController.currentRoom.rightX - CurrentCameraWidth();
        currentMinX = gameController.currentRoom.leftX + CurrentCameraWidth();

        if (currentMaxX < 0.5f)
        {
            currentMaxX = 0;
        }
        if (currentMinX > -0.5f)
        {
            currentMinX = 0;
        }

        // The room ceiling is given at least the camera's half-height.
        gameController.currentRoom.limits.UpdateCeiling(Mathf.Max(currentMaxY, CurrentCameraHeight()));
    }

    private float CurrentCameraWidth()
    {
        // Half-width equals orthographicSize times the aspect ratio.
        return Camera.main.orthographicSize * cameraRatio;
    }

    private float CurrentCameraHeight()
    {
        return Camera.main.orthographicSize;
    }

    public void SetDragOrigin(Vector2 point)
    {
        // The drag is anchored at the current goal position rather than the camera's actual
        // position, so an ongoing ease does not make it jump.
        dragCameraOrigin = position;
        dragOrigin = point;
        dragTarget = dragOrigin;
        dragging = true;
    }

    public void SetDragTarget(Vector2 point)
    {
        if (!dragging)
        {
            // The first target call starts a drag implicitly, so callers can skip SetDragOrigin.
            SetDragOrigin(point);
        }

        dragTarget = point;
    }

    public void StopDrag()
    {
        dragging = false;
        mPinchReferencePointsDistance = -1;
    }

    public void UpdatePinchPoints(Touch touch1, Touch touch2)
    {
        if (mPinchReferencePointsDistance == -1)
        {
            mPinchReferencePointsDistance = (touch1.position - touch2.position).magnitude;
            mPinchReferenceCameraSize = Camera.main.orthographicSize;
        }

        float pinchMagnitude = (touch1.position - touch2.position).magnitude;
        // Each pixel of change in finger spread moves the size by 0.1; spreading the fingers 50 px
        // further apart lowers the size by 5, which zooms in.
        float pinchDiff = (pinchMagnitude - mPinchReferencePointsDistance) * 0.1f;

        SetTargetSize(mPinchReferenceCameraSize - pinchDiff);
    }

    private void SetTargetSize(float size)
    {
        // The size is clamped to the range from 3 below the default size up to maxZoom; for
        // example, a default of 8 gives [5, maxZoom].
        mTargetCameraSize = Mathf.Clamp(size, mDefaultCameraSize - 3, maxZoom);
    }

    public float GetTargetCameraSize()
    {
        return mTargetCameraSize;
    }

    public float CameraRightX()
    {
        return transform.position.x + CurrentCameraWidth();
    }

    public float CameraLeftX()
    {
        return transform.position.x - CurrentCameraWidth();
    }
}
