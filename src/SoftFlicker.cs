/*
 * Drives the required Light's intensity between minIntensity and maxIntensity, using Perlin noise
 * sampled at twice the game time.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class SoftFlicker : MonoBehaviour
{
    public float minIntensity = 0.25f;
    public float maxIntensity = 0.5f;

    private Light _light;
    private float random;

    void Start()
    {
        _light = GetComponent<Light>();
        // A random row of the noise field keeps several lights from flickering in step.
        random = Random.Range(0.0f, 65535.0f);
    }

    void Update()
    {
        float noise = Mathf.PerlinNoise(random, Time.time * 2.0f);
        _light.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
    }
}
