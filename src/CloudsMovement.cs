	/*
	 * Moves each configured cloud toward its target every frame at its own speed. A cloud wraps to
	 * the opposite edge once it passes ±maxHorizontalOffset in its direction of travel.
	 */
	using UnityEngine;

public class CloudsMovement : MonoBehaviour
{
	[SerializeField]
	private CloudSprite[] clouds;
	[SerializeField]
	private float maxHorizontalOffset = 14f;

	void Update ()
	{
		for (int i = 0; i < clouds.Length; i++)
		{
			CloudSprite obj = clouds[i];
			Vector3 localPos = obj.transform.localPosition;

			if (obj.horizontalSpeed > 0f && obj.transform.localPosition.x >= maxHorizontalOffset)
			{
				localPos.x = -maxHorizontalOffset;
			}
			else if (obj.horizontalSpeed < 0f && obj.transform.localPosition.x <= -maxHorizontalOffset)
			{
				localPos.x = maxHorizontalOffset;
			}

			// A negative speed gives MoveTowards a negative step, which moves the cloud away from
			// target. The wrap checks above choose the edge by the sign of the speed.
			localPos = Vector3.MoveTowards(localPos, obj.target, Time.deltaTime * obj.horizontalSpeed);
			obj.transform.localPosition = localPos;
		}
	}
}

[System.Serializable]
public class CloudSprite
{
	public Transform transform;
	public float horizontalSpeed;
	public Vector3 target;
}
