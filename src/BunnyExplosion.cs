using UnityEngine;

/// <summary>
/// Controls behaviour for an explosion particle system
/// </summary>
public class BunnyExplosion : MonoBehaviour
{

    /// <summary>
    /// Starts hidden; PlayAt shows it and AnimationEnded hides it again.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void PlayAt( Vector2 position )
    {
        transform.position = position;
        gameObject.SetActive( true );
    }

    public void AnimationEnded()
    {
        gameObject.SetActive( false );
    }


}
