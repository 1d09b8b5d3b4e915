/*
 * A clickable head that bobs once and plays a voice line when tapped, and that a taser hit hides
 * for good, after which a clown picture takes over interaction. Clicks are ignored while the bob
 * or the voice line is still running, each guarded by its own flag that an iTween callback or a
 * coroutine clears. The taser trigger turns the animator on and fires its hide trigger. An
 * animation event then calls FinishedHideAnimation, which shakes the camera and wakes the picture.
 */
using UnityEngine;
using System.Collections;

public class InteractionBlueHead : Interaction
{
    [SerializeField] private Animator animator;
    [SerializeField] private Collider2D collider2D;
    [SerializeField] private GameObject blueHeadSpriteGO;

    [SerializeField] private Interactible clownPictureInteractible;
    [SerializeField] private SpriteRenderer clownPictureSpriteRenderer;

    private bool hidden;
    private bool moving;
    private bool playingVoiceLine;

    /// <summary>
    /// The bob offset is 0.1 local units upward. With moveTime 0.2, one trip up and back takes
    /// about 0.4 seconds.
    /// </summary>
    private Vector3 moveDelta = new Vector3(0, 0.1f, 0);
    private Vector3 defaultPosition;
    private float moveTime = 0.2f;

    private AudioManager audioManager;

    void Start()
    {
        defaultPosition = blueHeadSpriteGO.transform.localPosition;
        // The animator stays off until a taser hit turns it on for the hide animation.
        animator.enabled = false;
        audioManager = Singleton<AudioManager>.Instance;
    }

    public override void OnInputDown()
    {
        // Nothing resets hidden, so after a taser hit the head ignores clicks for good.
        if (playingVoiceLine || moving || hidden)
            return;

        // This bob ping-pongs once, up and back. The oncomplete callback stops it and clears the
        // moving flag when the head is back at rest.
        iTween.MoveTo(blueHeadSpriteGO, iTween.Hash("position", defaultPosition + moveDelta, "looptype", iTween.LoopType.pingPong,
                                                    "time", moveTime, "easetype", iTween.EaseType.linear,
                                                    "oncompletetarget", gameObject, "oncomplete", "FinishedMovingAnimation",
                                                    "islocal", true, "space", Space.Self));
        moving = true;

        AudioClip nothankyou = audioManager.FindSFX(AudioManager.VOICE_NOTHANKYOU);
        audioManager.PlaySFXClip(nothankyou);
        playingVoiceLine = true;
        // The flag stays set for the length of the clip, so another click can't start an
        // overlapping line.
        StartCoroutine(WaitForVoiceLine(nothankyou.length));
    }

    private IEnumerator WaitForVoiceLine(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        playingVoiceLine = false;
    }

    // BLUEHEAD COLLISION:
    public void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.tag == "WeaponTaser")
        {
            audioManager.PlaySFXClip(AudioManager.TASER_SHOCK, true, 0.75f);
            audioManager.PlaySFXClip(AudioManager.VOICE_OUCHNOFAIR, false, 1f);

            animator.enabled = true;
            hidden = true;
            // Turning the collider off stops further trigger contacts from replaying the hide.
            collider2D.enabled = false;
            animator.SetTrigger("hide");
        }
    }

    /// <summary>
    /// Callback from the animation event when all the shock particles are finished plying
    /// </summary>
    public void FinishedHideAnimation()
    {
        iTween.PunchPosition(Camera.main.gameObject, Vector3.one * 0.8f, 1.4f);
        clownPictureInteractible.WakeUp();
        clownPictureInteractible.gameObject.SetLayer(0, true);
        clownPictureSpriteRenderer.sortingLayerName = "Default";
        clownPictureSpriteRenderer.sortingOrder = 4;
        // Destroying the picture's TurnOnTouch component removes that behaviour once the picture
        // is woken.
        Object.Destroy(clownPictureInteractible.GetComponent<TurnOnTouch>());
    }

    private void FinishedMovingAnimation()
    {
        // Oncomplete comes at each end of the ping-pong; only back at rest is the bob over.
        if (blueHeadSpriteGO.transform.localPosition != defaultPosition)
            return;
        iTween.Stop(blueHeadSpriteGO);
        moving = false;
    }
}
