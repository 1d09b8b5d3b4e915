	/*
	 * On touch, plays an optional sound and slides the object over moveTime between its start
	 * position and that position plus moveDelta. With pingPong set, it then slides straight back
	 * within the same coroutine.
	 */
	using System.Collections;

using UnityEngine;

public class MoveOnTouch : InteractOnTouch
{
	[SerializeField]
	private string soundEffect;

	[SerializeField]
	private bool pingPong;

	[SerializeField]
	private float moveTime = 0.2f;
	[SerializeField]
	private Vector2 moveDelta = Vector2.zero;

	private Vector2 defaultPosition;

	void Start()
	{
		defaultPosition = transform.localPosition;
	}

	protected override void OnTouch()
	{
		if(soundEffect != null)
			Singleton<AudioManager>.Instance.PlaySFXClip(soundEffect, true);

		StartCoroutine(Move());
	}

	private IEnumerator Move()
	{
		float elapsedTime = 0f;
		Vector2 originPosition = transform.localPosition;
		// The target depends on where the object is now. At the start position it goes to start +
		// moveDelta, and anywhere else it goes back to start. For example, with moveDelta (0, 1)
		// an object at (2, 3) moves to (2, 4), and the next touch returns it to (2, 3).
		Vector2 targetPosition = originPosition == defaultPosition ? defaultPosition + moveDelta : defaultPosition;

		while (elapsedTime < moveTime)
		{
			elapsedTime += Time.deltaTime;

			transform.localPosition = Vector2.Lerp(originPosition, targetPosition, elapsedTime / moveTime);

			yield return null;
		}

		// Setting the exact target keeps the equality test on the next touch matching. It also
		// covers a moveTime of zero or less, where the loop never runs.
		transform.localPosition = targetPosition;

		if (pingPong)
		{
			elapsedTime = 0f;
			originPosition = transform.localPosition;
			targetPosition = originPosition == defaultPosition ? defaultPosition + moveDelta : defaultPosition;

			while (elapsedTime < moveTime)
			{
				elapsedTime += Time.deltaTime;

				transform.localPosition = Vector2.Lerp(originPosition, targetPosition, elapsedTime / moveTime);

				yield return null;
			}

			transform.localPosition = targetPosition;
		}
	}
}
