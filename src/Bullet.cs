/*
 * A projectile component. Shoot activates the object, launches it through its Rigidbody2D and
 * stores the owner's hit and destroy callbacks. Unity's trigger and collision callbacks are
 * filtered by hitType and continuous, then passed to Hit. Hit places stickers, reports the hit,
 * damages and pushes the player, then hides, sticks or destroys the bullet and plays a sound.
 * Update counts down the lifetime and ends with DestroySelf, which notifies the owner. With
 * ping-pong enabled, a coroutine waits until the bullet is pingPongDistance away from its spawner,
 * and FixedUpdate then flies it back and parents it to the spawner.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Hit handles these as follows: Destroy removes the object, optionally shattering it; Hide
/// deactivates it; Stick freezes it and parents it to whatever it hit.
/// </summary>
public enum OnHitActionType { Destroy, Hide, Stick }
/// <summary>
/// Chooses which physics callbacks reach Hit; CollisionAndTrigger passes both filters.
/// </summary>
public enum HitType { Trigger, Collision, CollisionAndTrigger}

public class DestroyOnHit : MonoBehaviour
{
    [SerializeField]
    protected HitType hitType = HitType.Collision;
    [SerializeField]
    protected bool pingPongMovement;
    [SerializeField]
    protected float pingPongDistance = 10;
    /// <summary>
    /// Assigned only in Shoot when ping-pong is on; PongMovement and FixedUpdate read it.
    /// </summary>
    protected Transform spawner;
    [SerializeField]
    protected float pongSpeed = 10;
    [SerializeField]
    private Vector3 offsetEulerAngles;


    [SerializeField]
    protected bool continuous;
    [SerializeField]
    protected bool sticky;
    [SerializeField]
    protected float stickerCooldown = 0.2f;
    [SerializeField]
    protected Sticker stickerPrefab;
    [SerializeField]
    protected OnHitActionType onHitAction;
    [SerializeField]
    protected float forceHitOnAction;
    [SerializeField]
    protected bool breakable;

    [SerializeField]
    protected bool onlyOnPlayer;

    [SerializeField]
    protected Rigidbody2D body;
    [SerializeField]
    protected Collider2D collider;
    [SerializeField]
    protected SpriteRenderer renderer;

    [SerializeField]
    protected float hitThreshold;
    [SerializeField]
    protected float damage;
    private GameController gameController;


    [Tooltip("Comma separated values")]
    [SerializeField]
    protected string soundFxName;
    /// <summary>
    /// Built in Start from soundFxName with spaces removed, so "a, b" becomes ["a", "b"].
    /// </summary>
    private string[] soundFXsNames;
    [SerializeField]
    protected bool playSoundFxOnDestroy;


    [Tooltip("After this time the bullet will be destroyed, use -1 to disable")]
    [SerializeField]
    protected float totalLifeTime = 5;

    /// <summary>
    /// Receives whether the target is the player, the bullet position and the bullet velocity (zero
    /// when there is no body). Hit invokes it directly, so Shoot must supply it before the first
    /// hit.
    /// </summary>
    protected Action<bool, Vector2, Vector2> OnHit;
    protected Action<DestroyOnHit> OnDestroyed;

    private float stickerCooldownTime = 0f;

    /// <summary>
    /// True during the return leg, while FixedUpdate moves the bullet back toward the spawner.
    /// </summary>
    private bool startPong;

    void Start ()
    {
        gameController = Singleton<GameController>.Instance;

        soundFXsNames = soundFxName.Replace(" ", string.Empty).Split(new char[] { ',' });
    }

    public void Shoot(Vector2 force, Action<bool, Vector2, Vector2> hit, Action<DestroyOnHit> destroyed, Transform spawner, bool autoconnect=false)
    {
        gameObject.SetActive(true);

        if (body!=null)
        {
            // Dynamic bodies get the vector through AddForce, kinematic bodies take it as their
            // velocity, and static bodies get neither.
            if (body.bodyType == RigidbodyType2D.Dynamic)
            {
                body.AddForce(force);
            }
            else if (body.bodyType == RigidbodyType2D.Kinematic)
            {
                body.velocity = force;
            }

            if (pingPongMovement)
            {
                this.spawner = spawner;
                // Starts the bullet at the spawner with its rotation plus the offset, then
                // detaches it so it travels in world space.
                transform.position = spawner.position;
                transform.eulerAngles = spawner.eulerAngles + offsetEulerAngles;
                transform.SetParent(null, true);
                // Started by name so that Hit can stop it with StopCoroutine(nameof(...)).
                StartCoroutine(nameof(PongMovement));
            }
        }

        OnHit = hit;
        OnDestroyed = destroyed;

        if (autoconnect)
        {
            // Uses spawner.position, so a spawner is required whenever autoconnect is true.
            Singleton<GameController>.Instance.TryToConnectInteratable(GetComponent<Interactible>(), spawner.position);
        }
    }

    IEnumerator PongMovement()
    {
        while(Vector3.Distance(transform.position, spawner.position) < pingPongDistance)
        {
            yield return null;
        }

        startPong = true;
    }

    void Update()
    {
        // A value of -1 means the bullet lives forever; any other negative value expires on the
        // first frame.
        if (totalLifeTime == -1) return;

        totalLifeTime -= Time.deltaTime;

        if (totalLifeTime <= 0)
        {
            DestroySelf();
        }

    }

    private void FixedUpdate()
    {
        if (startPong)
        {
            // Arrival is accepted within 0.15 units, because stepping by a fixed amount would
            // otherwise overshoot and oscillate around the spawner.
            if (Vector3.Distance(transform.position, spawner.position) > 0.15f)
            {
                Vector3 direction = (spawner.position - transform.position).normalized;
                // Each physics step moves pongSpeed * deltaTime; with pongSpeed 10 and a 0.02 s
                // step, that is 0.2 units per step.
                body.MovePosition(transform.position + direction * pongSpeed * Time.deltaTime);
            }
            else
            {
                // On arrival the bullet clears its motion, snaps onto the spawner and parents to
                // it, which ends the return leg.
                startPong = false;
                body.velocity = Vector2.zero;
                body.angularVelocity = 0;
                transform.position = spawner.position;
                transform.SetParent(spawner, true);
            }

            // Keeps the bullet aligned with the spawner's rotation for the whole return.
            transform.eulerAngles = spawner.eulerAngles + offsetEulerAngles;
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Collision-only bullets ignore triggers. Enter handles non-continuous bullets and Stay
        // handles continuous ones, so each contact goes through exactly one path.
        if (hitType == HitType.Collision) return;

        if (!continuous)
        {
            Trigger(coll);
        }
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (hitType == HitType.Collision) return;

        if (continuous)
        {
            Trigger(coll);
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (hitType == HitType.Trigger) return;

        if (!continuous)
        {
            Collision(coll);
        }
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        if (hitType == HitType.Trigger) return;

        if (continuous)
        {
            Collision(coll);
        }
    }

    private void Trigger(Collider2D coll)
    {
        // The player is detected by the "Player" tag. With no Collision2D, damage falls back to
        // the bullet's position.
        Hit(coll.tag == "Player", coll.gameObject, null);
    }

    private void Collision(Collision2D coll)
    {
        if (hitThreshold > 0)
        {
            // Example: with a threshold of 5, an impact at relative speed 3 is ignored.
            if (coll.relativeVelocity.magnitude < hitThreshold) return;
        }

        Hit(coll.gameObject.tag == "Player", coll.gameObject, coll);
    }

    /// <summary>
    /// Hit runs the filtered effects first, then the ping-pong reset, the on-hit action and the
    /// sound. The on-hit action runs even when the player filter rejected the hit.
    /// </summary>
    protected virtual void Hit(bool isPlayer, GameObject target, Collision2D coll, bool forced=false, bool silent=false)
    {
        bool playSound = false;
        
        // A forced hit bypasses onlyOnPlayer.
        if (forced || !onlyOnPlayer || isPlayer)
        {
            if (sticky && isPlayer)
            {
                // A sticky bullet with no sticker prefab returns here, before the callbacks,
                // damage and on-hit action.
                if (stickerPrefab == null) return;
                stickerCooldownTime += Time.deltaTime;
                if(stickerCooldown  == -1 || stickerCooldownTime >= stickerCooldown)
                {
                    // A sticker is placed only when the bullet's centre lies inside the hit
                    // collider. That collider comes from the Collision2D, or from the target when
                    // the hit was a trigger.
                    if ((coll != null ? coll.collider : target.GetComponent<Collider2D>()).OverlapPoint(transform.position))
                    {
                        stickerCooldownTime = 0;
                        Sticker sticker = Instantiate(stickerPrefab);
                        sticker.transform.position = transform.position;
                        sticker.transform.SetParent(target.transform);
                    }
                }
            }

            playSound = true;

            if (body == null)
            {
                OnHit.Invoke(isPlayer, transform.position, Vector2.zero);
            }
            else
            {
                OnHit.Invoke(isPlayer, transform.position, body.velocity);
            }

            if (isPlayer)
            {
                // For collisions, damage lands at the first contact point; for triggers and forced
                // hits, at the bullet's position.
                gameController.DamagePlayer(damage, coll != null ? coll.contacts[0].point : (Vector2)transform.position, false);

                if (forceHitOnAction != 0)
                {
                    Rigidbody2D targetRB = target.GetComponent<Rigidbody2D>();

                    if (targetRB!=null)
                    {
                        // The push points from the bullet toward the target, and its magnitude
                        // grows with the distance between them.
                        targetRB.AddForceAtPosition((target.transform.position - transform.position) * forceHitOnAction*50, targetRB.transform.InverseTransformPoint(transform.position));
                    }
                }
            }
        }

        // Any hit, whether on the player or not, cuts the outward flight short and starts the
        // return immediately.
        if (pingPongMovement)
        {
            StopCoroutine(nameof(PongMovement));
            startPong = true;
        }

        if (onHitAction == OnHitActionType.Destroy)
        {
            // Destroy replaces the earlier sound decision with playSoundFxOnDestroy.
            playSound = playSoundFxOnDestroy;
            if (breakable)
            {
                var exploderObject = Exploder2D.Utils.Exploder2DSingleton.Exploder2DInstance;
                // Integer Random.Range excludes its maximum, so the shatter uses 3 to 5 fragments.
                exploderObject.TargetFragments = UnityEngine.Random.Range(3, 6);
                exploderObject.gameObject.transform.position = Exploder2D.Exploder2DUtils.GetCentroid(gameObject);
                exploderObject.Explode();
                // Fires OnDestroyed but leaves the GameObject in place after the shatter.
                DestroySelf(false);
            }
            else
            {
                DestroySelf();
            }
        }
        else if (onHitAction == OnHitActionType.Hide)
        {
            gameObject.SetActive(false);
        }
        else if (onHitAction == OnHitActionType.Stick)
        {
            // Stick needs both body and collider assigned; disabling the collider stops any
            // further hits.
            body.bodyType = RigidbodyType2D.Kinematic;
            body.velocity = Vector2.zero;
            body.angularVelocity = 0;
            collider.enabled = false;
            transform.SetParent(target.transform);
        }

        if (playSound && soundFxName != null && !silent)
        {
            // Picks one name from the list at random for each hit.
            Singleton<AudioManager>.Instance.PlaySFXClip(soundFXsNames[UnityEngine.Random.Range(0, soundFXsNames.Length)], true, 1);
        }
    }

    /// <summary>
    /// Forced hits count as non-player, so they fire OnHit and the on-hit action without stickers,
    /// damage or knockback.
    /// </summary>
    public void ForceHit(GameObject target)
    {
        Hit(false, target, null, true);
    }

    IEnumerator DoWaitAndDestroy()
    {
        yield return new WaitForSeconds(3.0f);
        DestroySelf();
    }

    /// <summary>
    /// The owner is notified before the object is destroyed, while it is still valid.
    /// </summary>
    public void DestroySelf(bool destroyGameObject=true)
    {
        if (OnDestroyed!=null)
        {
            OnDestroyed.Invoke(this);
        }

        if (destroyGameObject)
        {
            Destroy(gameObject);
        }
    }
}
