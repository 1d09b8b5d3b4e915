	/*
	 * Turns a beach ball into its popped form when an object tagged WeaponSissors enters its
	 * trigger, then sets off a short scene. ExplodeBall hides the intact sprite and shows the
	 * deflated one, plays particles and sounds, and starts two coroutines: one wakes and pushes
	 * the released Interactible, and the other moves motherGO back out later. The exploded flag
	 * and the disabled collider keep the pop from running twice.
	 */
	using System.Collections;
using UnityEngine;

public class BeachBallInteraction : Interaction {
	[SerializeField]
	private Collider2D collider2d;
	[SerializeField]
	private SpriteRenderer beachBallSpriteRenderer;
	[SerializeField]
	private GameObject deflatedSpriteGO;
	[SerializeField]
	private Interactible ballInteractible;
	[SerializeField]
	private GameObject motherGO;
	[SerializeField]
	private ParticleSystem explosionPS;

	[SerializeField]
	private int touchTimesUntilExploding;
	private bool exploded = false;

	AudioManager audioManager;

	void Start () 
	{
		audioManager = Singleton<AudioManager>.Instance;	
	}

	private void OnTriggerEnter2D(Collider2D coll) 
	{
		if(exploded == false && coll.gameObject.tag == "WeaponSissors") {
			ExplodeBall(); 
		}
	}

	private void ExplodeBall()
	{
		collider2d.enabled = false;
		exploded = true;
		beachBallSpriteRenderer.enabled = false;
		deflatedSpriteGO.SetActive(true);
		explosionPS.Play();
		ballInteractible.gameObject.SetActive(true);

		audioManager.PlaySFXClip(AudioManager.BALOON_POP, true);
		StartCoroutine(WakeUpBall());

		motherGO.SetActive(true);
		// Slides motherGO to local y -1.35 over 0.4 s. When it finishes, iTween calls
		// OnCompletedMotherShow on this object by its name, so renaming that method breaks the
		// callback.
		iTween.MoveTo(motherGO, iTween.Hash("oncompletetarget", this.gameObject, "oncomplete", "OnCompletedMotherShow", "easetype", iTween.EaseType.easeInQuad, 
													"islocal", true, "y", -1.35f, "time", 0.4f));

		audioManager.PlaySFXClip(AudioManager.VOICE_NOOOO, true);
        StartCoroutine(WaitAndHideMother());
	}

    private void OnCompletedMotherShow()
    {
        iTween.PunchPosition(Camera.main.gameObject, new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)), 1.4f);
    }

    private IEnumerator WakeUpBall()
    {
        // WakeUp waits until the end of the frame in which the piece was activated. The push of
        // (500, 500) waits for the next physics step.
        yield return new WaitForEndOfFrame();
        ballInteractible.WakeUp();
        yield return new WaitForFixedUpdate();
        ballInteractible.AddForce(Vector2.one * 500f);
    }

    private IEnumerator WaitAndHideMother()
    {
        yield return new WaitForSeconds(3f);
        iTween.MoveTo(motherGO, iTween.Hash("easetype", iTween.EaseType.linear, "islocal", true, "y", -18f, "time", 1.2f));
	}
}
