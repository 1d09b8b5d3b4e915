	/*
	 * On input, spawns a bubble as a child at a fixed local position and subscribes ClickedBubble
	 * to it. Clicking that bubble moves the splat particles to where it was and emits a few of
	 * them with a pop sound.
	 */
	using UnityEngine;

public class InteractionFishHead : Interaction {
	[SerializeField]
	private GameObject bubblePrefab;
	[SerializeField]
	private Vector3 bubbleSpawnLocalPosition;
	[SerializeField]
	private ParticleSystem bubbleSplatPS;

	AudioManager audioManager;

	void Start () 
	{
		audioManager = Singleton<AudioManager>.Instance;
	}

	public override void OnInputDown()
	{
		GameObject bubble = Instantiate(bubblePrefab, transform); 
		bubble.transform.localScale = Vector3.one;
		bubble.transform.localPosition = bubbleSpawnLocalPosition;
		bubble.GetComponent<BubbleMovement>().onClickedBubble = ClickedBubble;

		audioManager.PlaySFXClip(AudioManager.BUBBLE_BLOW, true);
	}

	private void ClickedBubble(Vector3 position)
	{
		bubbleSplatPS.transform.position = position;
		// Random.Range with int arguments excludes the upper bound, so this emits 4, 5 or 6
		// particles.
		bubbleSplatPS.Emit(Random.Range(4, 7));
		audioManager.PlaySFXClip(AudioManager.BUBBLE_POP, true);
	}
}
