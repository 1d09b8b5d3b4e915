using UnityEngine;

/// <summary>
/// What a sticky bullet leaves on the bunny where it hits: a prefab that DestroyOnHit instantiates
/// and parents to the part it hit.
/// </summary>
public class Sticker : MonoBehaviour
{
}
