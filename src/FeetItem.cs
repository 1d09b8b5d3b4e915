/*
 * Feet currency item that flies to the feet counter. Init must run before Start, because Show
 * reads autoHide, and the amount is credited through BeforeHiding as the flight begins.
 */
using UnityEngine;


public class FeetItem : CurrencyItem
{
    private int amount;

    public void Init(int amount, bool autoHide )
    {
        this.amount = amount;
        this.autoHide = autoHide;
    }

    // Use this for initialization
    void Start()
    {
        Show();
    }

    
    protected override Vector3 TargetPosition()
    {
        return gameController.flyingFeetTargetTransform.position;
    }

    protected override void BeforeHiding()
    {
        // Called when the flight starts, not when it lands.
        gameController.ChangeFeet( amount );
    }


}
