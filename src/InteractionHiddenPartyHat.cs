/*
 * A glass dome that breaks after repeated clicks to free a party hat, then plays a demon laugh on
 * later clicks. The first three clicks show a crack and grow its mask. The fourth click explodes
 * the dome through the shared Exploder2D instance and sets glassOpened. From then on, a click
 * wakes the party hat Interactible once and starts the laugh coroutine unless it is already
 * running.
 */
using System;
using UnityEngine;
using System.Collections;

public class InteractionHiddenPartyHat : Interaction
{
    [SerializeField] private GameObject glassDomeGO;
    [SerializeField] private GameObject crackGO;
    [SerializeField] private Transform crackMaskTransform;
    [SerializeField] private Animator animator;
    [SerializeField] private Interactible partyHatInteractible;

    private int currentClickCount = 0;
    private int clickCountBeforeBreaking = 3;
    private bool glassOpened = false;
    private bool partyHatActive;
    private bool playingLaugh;

    private AudioManager audioManager;

    void Start()
    {
        audioManager = Singleton<AudioManager>.Instance;
    }

    public override void OnInputDown()
    {
        if (glassOpened)
        {
            if (!partyHatActive)
            {
                partyHatActive = true;
                partyHatInteractible.WakeUp();
            }

            if (!playingLaugh)
            {
                StartCoroutine(PlayDemonLaugh());
            }
            return;
        }

        // With a limit of 3, clicks one to three crack the glass and click four breaks it.
        if (currentClickCount < clickCountBeforeBreaking)
        {
            currentClickCount++;

            crackGO.SetActive(true);
            // The mask keeps its size on click one. Clicks two and three each grow it by 1.5,
            // ending at 2.25 times its first scale.
            if (currentClickCount > 1)
            {
                // ratio between players mask scale and new scale, because this is how Exploder2D will alter the scale to break
                crackMaskTransform.localScale *= 1.5f;
            }

            audioManager.PlaySFXClip(AudioManager.ITEM_BREAK, true, 1f);
        }
        else
        {
            crackGO.SetActive(false);
            Exploder2D.Exploder2DObject exploderObject = Exploder2D.Utils.Exploder2DSingleton.Exploder2DInstance;
            exploderObject.TargetFragments = UnityEngine.Random.Range(3, 6);
            exploderObject.gameObject.transform.position = Exploder2D.Exploder2DUtils.GetCentroid(glassDomeGO);
            // DestroyOriginalObject lets the explosion remove the dome itself.
            exploderObject.DestroyOriginalObject = true;
            exploderObject.Explode();
            audioManager.PlaySFXClip(AudioManager.LIGHTBULB_BREAKING, true, 1f);
            glassOpened = true;
        }
    }

    private IEnumerator PlayDemonLaugh()
    {
        AudioClip demonLaughClip = audioManager.FindSFX(AudioManager.DEMON_LAUGH);
        audioManager.PlaySFXClip(demonLaughClip);
        animator.SetBool("laughing", true);
        // playingLaugh stays set for the length of the clip, which blocks overlapping laughs.
        playingLaugh = true;
        yield return new WaitForSeconds(demonLaughClip.length);
        playingLaugh = false;
        animator.SetBool("laughing", false);
    }
}
