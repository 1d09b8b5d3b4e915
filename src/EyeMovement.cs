	/*
	 * Offsets an eye from its starting local position by a fixed-length step toward a target,
	 * recomputed every physics step. Without an assigned target, it follows the current bunny's
	 * spine and retries each FixedUpdate until GameController has one.
	 */
	using UnityEngine;

public class EyeMovement : MonoBehaviour
{
	[SerializeField]
	private Transform target;
	private Vector3 originalPosition;
	private GameController gameController ;

	[SerializeField]
	private float normalizeMultiplier = 0.5f;

	void Start () 
	{
		gameController = Singleton<GameController>.Instance;
		originalPosition = transform.localPosition;
		if (target == null && gameController.currentBunny != null) 
		{
			target = gameController.currentBunny.spine.transform;
		}
	}

	void FixedUpdate () 
	{
		if (target != null) 
		{
			// The unit direction is scaled to normalizeMultiplier, so the offset has that length
			// (0.5 by default) before z is zeroed.
			Vector3 normalizedDistance = (target.position - transform.position).normalized * normalizeMultiplier;

			normalizedDistance.z = 0;
			transform.localPosition = originalPosition + normalizedDistance;
		} else if (gameController.currentBunny != null) 
		{
			target = gameController.currentBunny.spine.transform;
		}
	}
}
