/*
 * Currency item that flies to the hearts target and calls the callback given to Init once it
 * arrives.
 */
using System;
using UnityEngine;

public class RayItem : CurrencyItem {

    private Action mOnReachTarget;

    // Use this for initialization
    void Start () {
        Show();
    }

    public void Init(Action onReachTarget)
    {
        mOnReachTarget = onReachTarget;
    }

    protected override Vector3 TargetPosition()
    {
        return gameController.flyingHeartsTargetTransform.position;
    }

    /// <summary>
    /// Runs after the flight ends and just before the object is destroyed.
    /// </summary>
    protected override void AfterHide()
    {
        if (mOnReachTarget != null)
        {
            mOnReachTarget();
        }
    }


}
