/*
 * Heart drop that gets a random kick and is collected on a tap or after waitTimeToDestroy seconds.
 * DestroySelf runs only once because of the alive flag: it stops the timer, credits damageValue
 * hearts unless called through DestroyHeart, tells GameController, and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HeartItem : Interaction{

    private bool alive;


    [SerializeField]
    private Rigidbody2D body;
    [SerializeField]
    private float waitTimeToDestroy = 30;

    [SerializeField]
    private Vector2 targetScale = Vector2.one;

    private Coroutine waitCoroutine;
    private GameController gameController;
    private AudioManager audioManager;

    private int damageValue;

    void Start()
    {
        alive = true;

        gameController = Singleton<GameController>.Instance;
        audioManager = Singleton<AudioManager>.Instance;

        transform.localScale = targetScale;

        // Start uses targetScale, so SetValue must be called before it to take effect.
        waitCoroutine = StartCoroutine(WaitThenMoveAndHide(waitTimeToDestroy));
    }

    public void SetValue( int damageValue )
    {
        this.damageValue = damageValue;

        // Scale is 0.4 per point, clamped to 0.2..1. For example, value 1 gives 0.4, value 2 gives
        // 0.8, and 3 or more gives 1.
        targetScale = Vector2.one * Mathf.Clamp(damageValue * 0.4f, 0.2f, 1.0f );
    }

    private IEnumerator WaitThenMoveAndHide(float waitTime)
    {
        //added force
        body.AddForce(new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(200, 400)));

        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        // A timeout counts as a pickup, since notifyDamage defaults to true.
        DestroySelf();
    }

    public override void OnInputDown()
    {
        if (alive)
        {
            audioManager.PlaySFXClip(AudioManager.PICKUP_HEARTS);
            DestroySelf();
        }
    }

    public void DestroyHeart()
    {
        // Removes the heart without crediting any hearts.
        DestroySelf( false );
    }

    private void DestroySelf( bool notifyDamage = true)
    {
        if (!alive)
        {
            return;
        }

        alive = false;

        if (waitCoroutine != null)
        {
            StopCoroutine(waitCoroutine);
        }

        if (notifyDamage)
        {
            gameController.ChangeHearts(damageValue);
        }
       
        gameController.DestroyHeartAt( this, transform.position );

        Destroy(gameObject);
    }

    public override bool Equals(object other)
    {
        if (other == null || !(other is GameObject))
        {
            return false;
        }
        // Matches only a GameObject whose instance id equals this heart's own game object, not
        // another HeartItem.
        return ((GameObject)other).GetInstanceID() == gameObject.GetInstanceID();
    }


    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
