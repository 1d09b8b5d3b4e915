/*
 * Component with no behaviour whose game objects Bunny.UpdateDamages switches on and off to show
 * wear.
 */
using UnityEngine;


public class BunnyDamage : MonoBehaviour {

    public BunnyDamage()
    {
    }
}
