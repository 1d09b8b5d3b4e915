using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private Vector3 offset;
    private Coroutine shakeCoroutine;

    /// <summary>
    /// Offsets the transform by random amounts of up to amount units, fading to nothing over time
    /// seconds, then takes the offset back off. Only the offset is changed, so whatever else moves
    /// the transform keeps doing so.
    /// </summary>
    public void ShakeCamera(float amount, float time)
    {
        // A new shake carries on from the offset of the one it interrupts.
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }

        shakeCoroutine = StartCoroutine(Shake(amount, time));
    }

    private IEnumerator Shake(float amount, float time)
    {
        float elapsedTime = 0f;

        while (elapsedTime < time)
        {
            Vector3 nextOffset = Random.insideUnitSphere * amount * (1f - elapsedTime / time);
            nextOffset.z = 0f;
            transform.localPosition += nextOffset - offset;
            offset = nextOffset;

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        transform.localPosition -= offset;
        offset = Vector3.zero;
        shakeCoroutine = null;
    }
}
