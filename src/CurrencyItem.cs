/*
 * Base for collectibles that fly to a screen target and then destroy themselves. Show sets the
 * scale and either drops the item with physics and a random kick, flying after waitTimeToFly or on
 * a tap, or starts the flight right away for non-droppable items. MoveAndHide moves the item along
 * a Coserp curve in unscaled time toward TargetPosition, re-read every frame. Subclasses override
 * TargetPosition, BeforeHiding and AfterHide, and must set autoHide before Show runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class CurrencyItem : Interaction {

    [Header("Droppable Item")]
    [SerializeField]
    private bool isDroppableItem;

    [SerializeField]
    private Rigidbody2D body;
    [SerializeField]
    private Collider2D collider;


    [Header("Flying Item")]
    [SerializeField]
    private Vector2 flyingScale;

    [Header("All")]
    [SerializeField]
    private Transform _trans;
    [SerializeField]
    private float waitTimeToFly = 30;
    [SerializeField]
    private float _timeToHide = 1f;
    [SerializeField]
    private Vector2 targetScale = Vector2.one;

    [SerializeField]
    private string onInputSFXName;

    /// <summary>
    /// When false, Show starts no timer and no flight; only a tap on a droppable item starts one.
    /// </summary>
    protected bool autoHide = true;

    private Vector3 mTargetPosition;
    private Vector3 mInitialPosition;
    private float mTime;
    private Coroutine waitCoroutine;

    protected bool flyingToTarget;

    protected GameController gameController;
    protected AudioManager audioManager;
    

    protected void Show()
    {
        gameController = Singleton<GameController>.Instance;

        audioManager = Singleton<AudioManager>.Instance;
        

        flyingToTarget = false;
        // Droppable items start at targetScale; non-droppable items are then switched to
        // flyingScale below.
        _trans.localScale = targetScale;

        if (isDroppableItem)
        {
            //start timer to fly

            if (body != null)
            {
                body.bodyType = RigidbodyType2D.Dynamic;
            }

            if (collider != null)
            {
                collider.enabled = true;
            }

            if (autoHide)
            {
                waitCoroutine = StartCoroutine(WaitThenMoveAndHide(waitTimeToFly));
            }
        }
        else
        {
            _trans.localScale = this.flyingScale;
            if (autoHide)
            {
                StartCoroutine(MoveAndHide());
            }
        }
    }

    virtual protected Vector3 TargetPosition()
    {
        return Vector3.zero;
    }

    private IEnumerator WaitThenMoveAndHide(float waitTime)
    {
        //added force
        body.AddForce(new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(200, 400)));

        // A wait of zero or less starts the flight at once.
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        StartCoroutine(MoveAndHide());
    }

    private IEnumerator MoveAndHide()
    {
        // BeforeHiding runs at the top of every MoveAndHide call, before the flyingToTarget guard.
        BeforeHiding();

        // Only the first call animates; the flag blocks later taps or a timer from starting a
        // second flight.
        if (!flyingToTarget)
        {
            flyingToTarget = true;

            if (waitCoroutine != null)
            {
                // Stops the pending drop timer so it cannot start the flight again after a tap.
                StopCoroutine(waitCoroutine);
            }


            if (body != null)
            {
                // Static body and disabled collider keep physics from moving the item while the
                // code drives its position.
                body.bodyType = RigidbodyType2D.Static;
            }

            if (collider != null)
            {
                collider.enabled = false;
            }


            mInitialPosition = _trans.position;
            
            float progress = 0;

            Vector3 originRotation = _trans.localEulerAngles;

            // Progress equals elapsed unscaled time divided by _timeToHide, for example 0.5 s of a
            // 1 s flight gives 0.5. The flight therefore also runs when timeScale is zero.
            while( mTime < _timeToHide )
            {
                mTime += Time.unscaledDeltaTime;
                progress = mTime / _timeToHide;

                _trans.position = Mathfx.Coserp(mInitialPosition, TargetPosition(), progress);             //Better not linear pace


                if (isDroppableItem)
                {
                    _trans.localScale = Vector2.Lerp(targetScale, flyingScale, progress);

                    // Droppable items shrink or grow toward flyingScale and rotate toward one
                    // degree on each axis.
                    _trans.localEulerAngles = Vector3.Lerp(originRotation, Vector3.one, progress);
                    
                }
               
                yield return null;

            } 

            // AfterHide runs once the item has reached its target and just before the object is
            // destroyed.
            AfterHide();
            
            Destroy(gameObject);
        }
    }


    virtual protected void AfterHide()
    {

    }

    override public void OnInputDown()
    {
        // Only a resting droppable item reacts to a tap; the sound plays only when a clip name is
        // set.
        if (isDroppableItem && !flyingToTarget)
        {
            //play sound
            if (!string.IsNullOrEmpty(onInputSFXName))
            {
                audioManager.PlaySFXClip(onInputSFXName);
            }
            

            StartCoroutine(MoveAndHide());

        }
    }


    public void SetIsDroppableItem( bool isDroppable )
    {
        isDroppableItem = isDroppable;
    }

    public void ForceScale( Vector2 newScale )
    {
        targetScale = newScale;
    }


    virtual protected void BeforeHiding()
    {

    }
}
