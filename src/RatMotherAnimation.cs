/*
 * Plays the rat mother's entrance and its sounds when StartAnimation is called. It also offers
 * public hooks to show the speech bubble, which takes an int rather than a bool, and to shake the
 * camera.
 */
using UnityEngine;

public class RatMotherAnimation : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject bubbleSpeech;
    [SerializeField] private CameraShake cameraShake;

    private AudioManager audioManager;

    void Start()
    {
        // This replaces the serialized CameraShake with whichever one the scene holds, and the
        // result may be null.
        cameraShake = FindObjectOfType<CameraShake>();
        audioManager = Singleton<AudioManager>.Instance;
    }

    public void StartAnimation()
    {
        animator.SetTrigger("enter");
        audioManager.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false, 1f);
        audioManager.PlaySFXClip(AudioManager.VOICE_MYBABY, true, 1f);
    }

    public void ShowBubbleSpeech(int enable)
    {
        // A value of 1 shows the bubble; any other value hides it.
        bubbleSpeech.SetActive(enable == 1);
    }

    public void TriggerCameraShake()
    {
        if (cameraShake != null)
        {
            cameraShake.ShakeCamera(5f, 0.2f);
        }
    }
}
