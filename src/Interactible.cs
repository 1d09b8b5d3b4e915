/*
 * Drives a 2D physics object the player can grab. Connect and Disconnect hand the body to the game
 * controller's user input and toggle the connected flag. While the object is not grabbed, freed or
 * force-locked, FixedUpdate pushes it toward restAngle with a damped torque and adds up the time
 * spent past the angle limits. Once that time reaches crossedJointsAllowedTime, a coroutine makes
 * the body static, turns the collider off and rotates the object to restAngle. Objects set to
 * sleep start static with a trigger collider until WakeUp makes them dynamic.
 */
using System.Collections;
using UnityEngine;

public class Interactible : MonoBehaviour
{
    [SerializeField]
    private Rigidbody2D body;

    [SerializeField]
    private Collider2D collider;

    [SerializeField]
    private SpriteRenderer[] spriteRenderers;

    public Animator anim;

    [SerializeField]
    private float restAngleMotorForce = 200;

    /// <summary>
    /// True between Connect and Disconnect; FixedUpdate leaves the body alone meanwhile.
    /// </summary>
    private bool connected;

    public bool isFree;

    private float torqueSpeed;

    /// <summary>
    /// Set for the whole force-rotate coroutine, so FixedUpdate neither applies torque nor starts
    /// the coroutine again.
    /// </summary>
    private bool isForceLocked;

    [SerializeField]
    private bool useAngleLimits;

    [SerializeField]
    private float maxAngleLimit;

    [SerializeField]
    private float minAngleLimit;

    /// <summary>
    /// Scratch Euler angles shared by FixedUpdate and the force-rotate coroutine.
    /// </summary>
    private Vector3 rotation;

    [SerializeField]
    private bool sleepUntilInteraction;

    [SerializeField]
    private InteractionType sleepUnlitInteractionType;

    [SerializeField]
    private bool useRestAngleMotor;

    [SerializeField]
    private float restAngle;

    [SerializeField]
    private string layerToChangeTo;

    [SerializeField]
    private string spriteLayerToChangeTo;

    [SerializeField]
    private string soundFxOnPlayerHit;

    [SerializeField]
    private ParticleSystem particlesOnPlayerHit;

    [SerializeField]
    [Tooltip("if -1 then Play()")]
    private int emitAmountParticlesOnPlayerHit;

    private GameController gameController;
    private AudioManager audioManager;

    /// <summary>
    /// Tolerance in seconds that the angles can be crossed so that it will activate force rotation to rest angle
    /// </summary>
    private float crossedJointsAllowedTime = 1f;

    /// <summary>
    /// Adds up across steps and is not reset when the angle returns inside the limits; only
    /// reaching the tolerance or calling Free(false) clears it.
    /// </summary>
    private float crossedJointsTime;

    private void Start()
    {
        gameController = Singleton<GameController>.Instance;
        audioManager = Singleton<AudioManager>.Instance;

        if (sleepUntilInteraction)
        {
            body.bodyType = RigidbodyType2D.Static;
            collider.isTrigger = true;
        }
    }

    public void Connect(Vector2 position)
    {
        // Connect may run before Start has cached the controller.
        if (gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }

        gameController.userInput.Connect(body, position);

        connected = true;

        // Clearing the flag means the grab wake-up happens only once.
        if (sleepUntilInteraction && sleepUnlitInteractionType == InteractionType.ON_GRAB)
        {
            sleepUntilInteraction = false;

            WakeUp();
        }
    }

    public void Disconnect(Vector2 position)
    {
        connected = false;
        gameController.userInput.Disconnect(body, position);
    }

    private void FixedUpdate()
    {
        if (isForceLocked || isFree || connected)
        {
            return;
        }

        if (useRestAngleMotor)
        {
            // DeltaAngle gives the signed shortest difference, so for restAngle 0 and z 350 it is
            // -10, which is scaled to -8.
            var restAngleMotor = Mathf.DeltaAngle(restAngle, transform.localEulerAngles.z) * 0.8f;

            // Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 s step and force
            // 200, this adds 32 to torqueSpeed and 0.64 is applied as torque. Then 20% of
            // torqueSpeed (6.4) carries over, which damps the push.
            torqueSpeed += -restAngleMotor * restAngleMotorForce * Time.deltaTime;

            body.AddTorque(torqueSpeed * Time.deltaTime);
            torqueSpeed *= 0.2f;
        }

        if (useAngleLimits)
        {
            rotation = transform.localEulerAngles;

            // A negative result means z has gone past maxAngleLimit; the next test catches z below
            // minAngleLimit.
            if (Mathf.DeltaAngle(rotation.z, maxAngleLimit) < 0)
            {
                crossedJointsTime += Time.deltaTime;
            }

            if (Mathf.DeltaAngle(rotation.z, minAngleLimit) > 0)
            {
                crossedJointsTime += Time.deltaTime;
            }

            if (crossedJointsTime >= crossedJointsAllowedTime)
            {
                crossedJointsTime = 0;
                body.angularVelocity = 0;

                // The coroutine sets isForceLocked before its first yield, so later steps return
                // early and do not start it twice.
                StartCoroutine(DoForceRotateToRestAngle());
            }
        }

        // q and -q describe the same rotation, so negating all four parts when w is negative keeps
        // the orientation while holding the quaternion in one hemisphere.
        var rot = transform.rotation;
        if (rot.w < 0)
        {
            rot = new Quaternion(-rot.x, -rot.y, -rot.z, -rot.w);
        }
        transform.rotation = rot;
    }

    public void AddForce(Vector2 force)
    {
        body.AddForce(force);
    }

    public void AddTorque(float force)
    {
        body.AddTorque(force);
    }

    public float X
    {
        get { return transform.position.x; }
    }

    public Rigidbody2D Body()
    {
        return body;
    }

    public void WakeUp()
    {
        // A non-trigger collider means the object is already awake, so repeat calls do nothing.
        if (!collider.isTrigger)
        {
            return;
        }

        collider.enabled = true;
        collider.isTrigger = false;
        body.bodyType = RigidbodyType2D.Dynamic;

        body.WakeUp();

        if (!string.IsNullOrEmpty(layerToChangeTo))
        {
            gameObject.SetLayer(LayerMask.NameToLayer(layerToChangeTo), true);
        }

        if (!string.IsNullOrEmpty(spriteLayerToChangeTo) && spriteRenderers != null && spriteRenderers.Length > 0)
        {
            for (var i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].sortingLayerName = spriteLayerToChangeTo;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            if (!string.IsNullOrEmpty(soundFxOnPlayerHit))
            {
                audioManager.PlaySFXClip(soundFxOnPlayerHit, true, 1f);
            }

            if (particlesOnPlayerHit != null)
            {
                // Only the first contact is used to place the particles.
                particlesOnPlayerHit.transform.position = coll.contacts[0].point;

                if (emitAmountParticlesOnPlayerHit == -1)
                {
                    particlesOnPlayerHit.Play();
                }
                else
                {
                    particlesOnPlayerHit.Emit(emitAmountParticlesOnPlayerHit);
                }
            }
        }
    }

    public void Jump(Vector2 force)
    {
        body.AddForce(force);
    }

    public void Free(bool free)
    {
        isFree = free;

        // Returning to non-free restarts the limit tolerance from zero.
        if (!free)
        {
            crossedJointsTime = 0;
        }
    }

    /// <summary>
    /// Forces a value of the rotation property until the object is not colliding with anything
    /// </summary>
    private IEnumerator DoForceRotateToRestAngle()
    {
        // deactivates wiggle so that it doesnt interfere with the angle force rotation
        isForceLocked = true;
        body.bodyType = RigidbodyType2D.Static;

        // disables collider too
        if (collider != null)
        {
            collider.enabled = false;
        }

        yield return null;

        var time = 0f;
        var totalTime = 0.5f;

        rotation = transform.localEulerAngles;
        var originAngle = rotation.z;

        // Runs for 0.5 s whether or not the object touches anything. LerpAngle clamps t to 1, so
        // the last step lands on restAngle even when time overshoots. It also turns the short way,
        // so 350 to 10 passes through 0.
        while (time < totalTime)
        {
            time += Time.deltaTime;

            rotation.z = Mathf.LerpAngle(originAngle, restAngle, time / totalTime);

            transform.localEulerAngles = rotation;

            yield return null;
        }

        // The body and collider come back before the lock clears, so FixedUpdate resumes on a live
        // body.
        body.bodyType = RigidbodyType2D.Dynamic;

        if (collider != null)
        {
            collider.enabled = true;
        }

        isForceLocked = false;
    }
}
