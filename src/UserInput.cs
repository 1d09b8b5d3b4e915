using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The input loop of the main scene: a tap reaches the touched object's interaction, grabs an
/// Interactible and drags it with the pointer, or pans the camera when it grabs nothing; two
/// touches pinch the camera.
/// </summary>
public class UserInput : MonoBehaviour
{
    [SerializeField]
    private CameraFollow cameraFollow;

    /// <summary>
    /// How fast a held body closes the gap to the pointer, per second.
    /// </summary>
    [SerializeField]
    private float followStrength = 20f;

    private GameController gameController;

    private Interactible heldInteractible;
    private Bunny heldBunny;
    private bool heldWeapon;

    private Rigidbody2D connectedBody;
    private Vector2 connectedOffset;
    private Vector2 pointerPosition;

    private bool pointerActive;
    private bool panning;
    private bool touching;
    private bool pinching;
    private Vector2 lastScreenPosition;
    private float downTime;

    void Start()
    {
        gameController = Singleton<GameController>.Instance;
    }

    /// <summary>
    /// Turns an angle of 0..360 degrees into -180..180, so 350 becomes -10.
    /// </summary>
    public static float Fix(float angle)
    {
        if (angle > 180f)
        {
            angle -= 360f;
        }

        return angle;
    }

    /// <summary>
    /// The body follows the pointer, keeping the offset it had to the grab point.
    /// </summary>
    public void Connect(Rigidbody2D body, Vector2 point)
    {
        connectedBody = body;
        connectedOffset = body.position - point;
        pointerPosition = point;
    }

    public void Disconnect(Rigidbody2D body, Vector2 point)
    {
        if (connectedBody == body)
        {
            connectedBody = null;
        }
    }

    /// <summary>
    /// Holds the interactible as a grab does, until the pointer is let go.
    /// </summary>
    public void Hold(Interactible interactible, Vector2 point)
    {
        if (heldInteractible != null)
        {
            Release(point);
        }

        heldInteractible = interactible;
        heldBunny = interactible.GetComponentInParent<Bunny>();
        heldWeapon = gameController.currentWeapon != null && interactible.GetComponentInParent<Weapon>() == gameController.currentWeapon;

        interactible.Connect(point);

        if (heldBunny != null)
        {
            heldBunny.Connected();
        }

        if (heldWeapon)
        {
            gameController.weaponsController.OnPickUpItem();
        }
    }

    void Update()
    {
        if (Input.touchCount > 0 || touching)
        {
            UpdateTouches();
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                InputDown(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                InputDrag(Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
                InputUp(Input.mousePosition);
            }
        }
    }

    private void UpdateTouches()
    {
        var touchCount = Input.touchCount;

        if (touchCount >= 2)
        {
            // A second finger ends the grab or pan and starts a pinch from the current distance.
            if (!pinching)
            {
                InputUp(lastScreenPosition);
                pinching = true;
                cameraFollow.StopDrag();
            }

            cameraFollow.UpdatePinchPoints(Input.GetTouch(0), Input.GetTouch(1));
        }
        else if (touchCount == 1)
        {
            // After a pinch the last finger does nothing until every finger is lifted.
            if (!touching)
            {
                InputDown(Input.GetTouch(0).position);
            }
            else if (!pinching)
            {
                InputDrag(Input.GetTouch(0).position);
            }
        }
        else
        {
            if (pinching)
            {
                pinching = false;
                cameraFollow.StopDrag();
            }
            else
            {
                InputUp(lastScreenPosition);
            }
        }

        touching = touchCount > 0;
    }

    private void InputDown(Vector2 screenPosition)
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        pointerActive = true;
        downTime = Time.time;
        lastScreenPosition = screenPosition;
        pointerPosition = Camera.main.ScreenToWorldPoint(screenPosition);

        // The first object under the pointer that takes input gets the tap, if the tutorial
        // allows it.
        var colliders = Physics2D.OverlapPointAll(pointerPosition);
        for (var i = 0; i < colliders.Length; i++)
        {
            var go = colliders[i].gameObject;
            var interaction = go.GetComponent<Interaction>();
            var interactOnTouch = go.GetComponent<InteractOnTouch>();
            var interactible = go.GetComponent<Interactible>();

            if (interaction == null && interactOnTouch == null && interactible == null)
            {
                continue;
            }

            var step = Singleton<TutorialController>.Instance.CurrentStep;
            if (step != null)
            {
                if (!step.AllowInputDownOnGameObject(go))
                {
                    break;
                }

                step.InputDownOnGameObject(go);
            }

            if (interaction != null)
            {
                interaction.OnInputDown();
            }

            if (interactOnTouch != null)
            {
                interactOnTouch.OnInputDown();
            }

            if (interactible != null)
            {
                Hold(interactible, pointerPosition);
                return;
            }

            break;
        }

        panning = true;
        cameraFollow.SetDragTarget(ViewPoint(pointerPosition));
    }

    private void InputDrag(Vector2 screenPosition)
    {
        if (!pointerActive)
        {
            return;
        }

        lastScreenPosition = screenPosition;
        pointerPosition = Camera.main.ScreenToWorldPoint(screenPosition);

        if (panning)
        {
            cameraFollow.SetDragTarget(ViewPoint(pointerPosition));
        }
        else if (heldWeapon)
        {
            gameController.weaponsController.DraggingItem(pointerPosition);
        }
    }

    private void InputUp(Vector2 screenPosition)
    {
        if (pointerActive)
        {
            pointerPosition = Camera.main.ScreenToWorldPoint(screenPosition);

            // A shootable item in hand fires at every tap, harder the longer it was held.
            if (gameController.currentWeapon != null && gameController.currentWeapon.type == WeaponType.Shootable)
            {
                gameController.currentWeapon.Shoot(pointerPosition, Time.time - downTime);
            }
        }

        pointerActive = false;

        if (panning)
        {
            panning = false;
            cameraFollow.StopDrag();
        }

        if (heldInteractible != null)
        {
            Release(pointerPosition);
        }
    }

    /// <summary>
    /// Lets the held interactible go; the current weapon let go near the backpack is put away.
    /// </summary>
    private void Release(Vector2 point)
    {
        heldInteractible.Disconnect(point);

        if (heldBunny != null)
        {
            heldBunny.Disconnected();
        }

        if (heldWeapon)
        {
            var weaponsController = gameController.weaponsController;

            if (weaponsController.IsPutAwayItemAvailable() && Vector2.Distance(weaponsController.PutAwayItemPosition(), point) <= weaponsController.putAwayItemDistance)
            {
                gameController.PutAwayWeapon();
            }

            weaponsController.OnReleaseItem();
        }

        heldInteractible = null;
        heldBunny = null;
        heldWeapon = false;
    }

    /// <summary>
    /// A world point relative to the camera, which stays put under a still finger while the
    /// camera pans.
    /// </summary>
    private Vector2 ViewPoint(Vector2 worldPoint)
    {
        return worldPoint - (Vector2)Camera.main.transform.position;
    }

    void FixedUpdate()
    {
        if (connectedBody != null)
        {
            connectedBody.velocity = (pointerPosition + connectedOffset - connectedBody.position) * followStrength;
        }
    }
}
