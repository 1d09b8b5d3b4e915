/*
 * Component with no behaviour, used as the type of Player.currentSpine.
 */
using UnityEngine;

public class Spine : MonoBehaviour
{
    public Spine()
    {
    }
}
