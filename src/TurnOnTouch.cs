	/*
	 * On touch, plays an optional sound and rotates the object's local z angle over turnTime.
	 * turnAngle is an absolute angle, not an offset from the start angle.
	 */
	using System.Collections;

using UnityEngine;

public class TurnOnTouch : InteractOnTouch
{
	[SerializeField]
	private string soundEffect;

	[SerializeField]
	private float turnAngle;

	[SerializeField]
	private float turnTime = 0.2f;
	private float defaultZ;

	void Start()
	{
		defaultZ = transform.localEulerAngles.z;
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
        float originZ = transform.localEulerAngles.z;
        // The object turns to turnAngle only when z still exactly equals the start angle, and
        // otherwise goes back to it. The final assignment below sets the exact value so this check
        // can match next time.
        float targetZ = originZ == defaultZ ? turnAngle : defaultZ;

        Vector3 angles = transform.localEulerAngles;

        while (elapsedTime < turnTime)
        {
			elapsedTime += Time.deltaTime;

			angles.z = Mathf.Lerp(originZ, targetZ, elapsedTime / turnTime);

			transform.localEulerAngles = angles;

			yield return null;
		}

		angles.z = targetZ;
		transform.localEulerAngles = angles;
	}
}
