	/*
	 * Keeps a bubble drifting with random pushes until destroyTimer seconds have passed. When
	 * clicked, it reports its position to onClickedBubble and destroys itself.
	 */
	using System.Collections;
using UnityEngine;

public class BubbleMovement : MonoBehaviour {
	[SerializeField]
	private float destroyTimer;
	[SerializeField]
	private Rigidbody2D rigidbody2D;

	public System.Action<Vector3> onClickedBubble;

	void Start () 
	{
		StartCoroutine(Nudge());
		Destroy(gameObject, destroyTimer);
	}

	private IEnumerator Nudge() 
	{
		while(true)
		{
			// The force is along the diagonal with a random size from -10 to 10, so it can push
			// either way.
			rigidbody2D.AddForce(Vector3.one * Random.Range(-10f, 10f));
			yield return new WaitForSeconds(Random.Range(2.5f, 5f));
		}
	}

	private void OnMouseDown() 
	{
		if (onClickedBubble != null)
		{
			onClickedBubble(transform.position);
		}

		Destroy(gameObject);
	}
}
