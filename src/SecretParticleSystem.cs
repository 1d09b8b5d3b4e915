	/*
	 * Destroys its object timeToLive seconds after start, 5 by default.
	 */
	using UnityEngine;

public class SecretParticleSystem : MonoBehaviour {
	[SerializeField]
	private float timeToLive = 5f;

	void Start () 
	{
		Destroy(gameObject, timeToLive);
	}
}
