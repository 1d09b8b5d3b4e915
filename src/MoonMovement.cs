/*
 * Swings the object from 32 to -32 degrees of local z rotation over 60 seconds, then snaps back to
 * 32 and repeats after each swing. Meanwhile, the shine's alpha flickers with Perlin noise.
 */
using UnityEngine;

public class MoonMovement : MonoBehaviour
{
    [SerializeField] private SpriteRenderer shineSpriteRenderer;

    void Start()
    {
        StartMovement();
    }

    private void StartMovement()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 32));
        iTween.RotateTo(gameObject, iTween.Hash("z", -32f, "time", 60f, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "OnMovementComplete"));
    }

    void OnMovementComplete()
    {
        StartMovement();
    }

    void Update()
    {
        Color shineColor = shineSpriteRenderer.color;
        // Perlin noise gives roughly 0 to 1, and the clamp keeps the shine's alpha at 0.4 or
        // above.
        shineColor.a = Mathf.Clamp(Mathf.PerlinNoise(Time.time, 0f), 0.4f, 1f);
        shineSpriteRenderer.color = shineColor;
    }
}
