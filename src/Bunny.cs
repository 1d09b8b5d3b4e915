/*
 * Drives a ragdoll bunny built from rigidbodies, colliders and hinge joints around a central spine
 * body. While it is not connected, FixedUpdate turns the spine back upright, pushes it up once it
 * has settled, and when it is nearly still makes it hop toward the x position of followTransform
 * plus a random wander offset that Update refreshes every one to five unscaled seconds. Connected
 * and Disconnected switch the parts between free and limited movement and clear the stand-up flag.
 * UpdateDamages maps a 0..1 progress onto how many damage objects are shown and steps through pain
 * voice lines. SetStaticForUI turns the bunny into a frozen preview.
 */
using UnityEngine;


public class Bunny : MonoBehaviour {

    public BunnyCodeName codeName;
    public BunnyType type;
    public string fullName;
    public Sprite sprite;
    public bool unlockByDefault;

    public int feetRewardOnKill = 2;

    public Interactible spine;
    public SpriteRenderer[] spriteRenderers;
    public Anima2D.SpriteMeshInstance[] spriteMeshInstances;
    public Rigidbody2D[] rigidBodies2D;
    public Collider2D[] colliders;
    public Interactible[] parts;
    public HingeJoint2D[] joints;
    public BunnyDamage[] damages;

    [SerializeField]
    private float standUpStrengh = 500.0f;  //500
    [SerializeField]
    private float standUpTurnStrengh = 20.0f;   //20

    /// <summary>
    /// Set by Update once vertical speed settles; Connected and Disconnected both clear it, so
    /// after either the bunny must settle again before it is pushed up.
    /// </summary>
    private bool mTryToStandUp;
    private bool mIsConnected;
    private bool isOnUI;

    private Transform followTransform;
    /// <summary>
    /// Counts down in unscaled time, so the wander offset keeps changing while the game is
    /// time-scaled or paused.
    /// </summary>
    private float wanderTime = 3.0f;
    private float wanderOffsetX;

    private bool lockDamageState;

    /// <summary>
    /// Progress threshold for the next pain line; it rises by 0.25 after each line played.
    /// </summary>
    private float currentPainSFXStep;
    private int currentPainSFXIndex;

    private AudioManager audioManager;


    // Use this for initialization
    void Start () {
        audioManager = Singleton<AudioManager>.Instance;

        mTryToStandUp = false;
        lockDamageState = false;
        SetFollowCamera(true);
    }
	
	// Update is called once per frame
	void Update () {

        if (isOnUI)
        {
            return;
        }

        // Standing up is armed only while free, and only once the spine's vertical speed is below
        // 0.05.
        if (!mIsConnected && !mTryToStandUp)
        {
            if (Mathf.Abs(spine.Body().velocity.y ) < 0.05f )
            {
                mTryToStandUp = true;
            }
        }


        //If magnitude is higher than 50, reset position.
        Vector3 position = spine.transform.position;
        // A spine more than 50 units from the world origin is put back at the origin with no
        // velocity.
        if (position.magnitude > 50.0f )
        {
            spine.transform.position = Vector2.zero;
            spine.Body().velocity = Vector2.zero;
        }


        wanderTime -= Time.unscaledDeltaTime;

        if (wanderTime < 0)
        {
            // A new interval and offset are drawn together, so the hop target shifts by up to 5
            // units either side of followTransform.
            wanderTime = Random.Range(1.0f, 5.0f);
            wanderOffsetX = Random.Range(-5.0f, 5.0f);
        }
     }


    /// <summary>
    /// UpdateDamages(0) hides every damage object unless LockDamageState has locked them. It then
    /// makes the bodies static and switches off colliders and interactible parts so the preview
    /// cannot be moved.
    /// </summary>
    public void SetStaticForUI()
    {
        isOnUI = true;
        UpdateDamages(0);

        for (int i = 0; i < rigidBodies2D.Length; i++)
        {
            rigidBodies2D[i].bodyType = RigidbodyType2D.Static;
        }

        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].enabled = false;
        }
    }

    public void SetFollowCamera(bool enabled)
    {
        if ( enabled)
        {
            followTransform = Camera.main.transform;
        }else
        {
            // When not following the camera, the bunny drifts toward the current room's transform.
            followTransform = Singleton<GameController>.Instance.currentRoom.transform;
        }
    }

    private void FreeParts( bool isFree )
    {
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].Free( isFree );
        }

        for (int i = 0; i < joints.Length; i++)
        {
            // Free parts also lose their joint limits, so a connected bunny can bend past its
            // usual angles.
            joints[i].useLimits = !isFree;
        }
    }

    public void Connected()
    {
        mTryToStandUp = false;
        mIsConnected = true;
        FreeParts( true );
    }
    public void Disconnected()
    {
        mIsConnected = false;
        mTryToStandUp = false;
        FreeParts( false );
    }

    void FixedUpdate()
    {
        if (!mIsConnected)
        {
            // Applies a torque against the spine's z angle, as passed through UserInput.Fix,
            // pulling it back toward upright.
            spine.AddTorque(-1.0f * standUpTurnStrengh * UserInput.Fix(spine.transform.localEulerAngles.z));
            
            if (mTryToStandUp)
            {
                // Multiplied by Time.deltaTime, so the lift per physics step depends on the frame
                // delta.
                spine.AddForce( Vector2.up * standUpStrengh * Time.deltaTime );
            }

            // A hop starts only when both angular speed and linear speed are under 0.1. For
            // example, follow at x=3, spine at x=0 and offset 1 give 4 × (100..200) sideways plus
            // 500 upward.
            if (Mathf.Abs(spine.Body().angularVelocity) < 0.1f )
            {
                if ( spine.Body().velocity.magnitude < 0.1f )
                {
                    spine.AddForce( Vector2.right * (followTransform.position.x - spine.transform.position.x + wanderOffsetX) * Random.Range(100.0f, 200.0f) + Vector2.up*500 );
                }
            }
        }
    }

    public void SetSpritesColor( Color color )
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].color = color;
        }

        for (int i = 0; i < spriteMeshInstances.Length; i++)
        {
            spriteMeshInstances[i].color = color;
        }
    }

    public override bool Equals(object other)
    {
        // Equality requires the exact Bunny type and compares codeName only, so two instances of
        // the same bunny are equal.
        if (other == null || other.GetType() != typeof(Bunny))
        {
            return false;
        }
        return ((Bunny)other).codeName == codeName;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public void UpdateDamages(float progress)
    {
        if (lockDamageState)
        {
            return;
        }

        int maxVisibleDamages = 0;
        if( progress > 0.1f )
        {
            // Damage appears only above 10% progress and spreads over the remaining 90%. For
            // example, 10 damages at progress 0.55 give ceil(10 × 0.45 / 0.9) = 5, and progress 1
            // shows all 10.
            maxVisibleDamages = Mathf.CeilToInt( damages.Length * ( (progress-0.1f) / 0.9f ) );
            
            if( audioManager != null )
            {
                // At most one line plays per call. The step goes 0, 0.25, 0.5, 0.75, so at most
                // four lines play, and never more than PAIN_LINES holds.
                if (progress > currentPainSFXStep && currentPainSFXStep < 1.0f && currentPainSFXIndex < AudioManager.PAIN_LINES.Length)
                {
                    currentPainSFXStep += 0.25f;

                    audioManager.PlaySFXClip(AudioManager.PAIN_LINES[currentPainSFXIndex++], true, 1.0f);
                }
            }
        }

        // The counter counts down, so the first maxVisibleDamages entries are turned on and the
        // rest are turned off.
        for (int i=0; i<damages.Length; i++)
        {
            damages[i].gameObject.SetActive( maxVisibleDamages>0 );
            --maxVisibleDamages;
        }
    }

    public void LockDamageState( bool locked = true )
    {
        lockDamageState = locked;
    }
}
