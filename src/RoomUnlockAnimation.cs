/*
 * Plays a room unlock as one coroutine in phases. The lock brightens, grows and wobbles, then
 * swaps to the unlocked sprite with particles and waits two seconds. The sprite then shakes harder
 * and shrinks away with the particles, and finally the room image fades from dark to white. The
 * speed field is reused as each phase's timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RoomUnlockAnimation : MonoBehaviour
{
    [SerializeField]
    private Transform lockImageTransform;

    [SerializeField]
    private Image lockImage;

    [SerializeField]
    private GameObject unlockedSpriteGO;

    [SerializeField]
    private ParticleSystem firefliesPS;

    [SerializeField]
    private ParticleSystem unlockedPS;

    [SerializeField]
    private Image roomIsometric;

    [SerializeField]
    private float speed;

    private bool rotate;

    public void PlayAnimation()
    {
        StartCoroutine(PlayAnimationCoroutine());
    }

    private IEnumerator PlayAnimationCoroutine()
    {
        // speed rises by 2.5 per second, so from 0 this phase takes 2.4 s; a higher serialized
        // start value shortens it.
        while (speed < 6.0f)
        {
            speed += Time.deltaTime * 2.5f;

            lockImage.color = Color.Lerp(Color.black, Color.white, speed / 6f);
            lockImageTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.5f, speed / 6f);

            // The cosine term swings up to about ±28.6 degrees and is clamped to ±15, wobbling
            // faster as speed grows.
            float angleAmount = Mathf.Cos(Time.time * speed) * 180 / Mathf.PI * 0.5f;
            angleAmount = Mathf.Clamp(angleAmount, -15f, 15f);
            lockImageTransform.rotation = Quaternion.Euler(0f, 0f, angleAmount);

            yield return null;
        }

        firefliesPS.gameObject.SetActive(true);
        firefliesPS.Play();

        unlockedPS.gameObject.SetActive(true);

        unlockedSpriteGO.transform.localScale = lockImageTransform.localScale;
        unlockedSpriteGO.transform.rotation = lockImageTransform.rotation;

        lockImageTransform.gameObject.SetActive(false);
        unlockedSpriteGO.SetActive(true);

        // Later phases move the unlocked sprite through this same reference.
        lockImageTransform = unlockedSpriteGO.transform;

        yield return new WaitForSeconds(2f);

        speed = 0f;

        var originalPosition = lockImageTransform.localPosition;

        while (speed < 5.0f)
        {
            speed += Time.deltaTime * 2f;

            // The offset radius grows to 5 over 2.5 s.
            lockImageTransform.localPosition = originalPosition + Random.insideUnitSphere * speed;

            yield return null;
        }

        speed = 0;

        var unlockedPSTransform = unlockedPS.transform;

        // A 0.3 s shrink of the sprite and the particle transform down to zero.
        while (speed < 0.6f)
        {
            speed += Time.deltaTime * 2f;

            var lerpedVector = Vector3.Lerp(Vector3.one, Vector3.zero, speed / 0.6f);

            lockImageTransform.localScale = lerpedVector;
            unlockedPSTransform.localScale = lerpedVector;

            yield return null;
        }

        lockImageTransform.gameObject.SetActive(false);
        unlockedPS.gameObject.SetActive(false);

        speed = 0;

        while (speed < 1.5f)
        {
            speed += Time.deltaTime;

            // Fades over 1.5 s from the darkened colour that RoomButton.SetLockedState uses.
            roomIsometric.color = Color.Lerp(new Color(0, 0, 0, 0.8f), Color.white, speed / 1.5f);

            yield return null;
        }
    }
}
