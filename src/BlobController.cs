	/*
	 * Holds public actions that play the spit particle effect. EatGnome also plays a bite sound,
	 * and SpitBomb also activates the assigned bomb object.
	 */
	using UnityEngine;

public class BlobController : MonoBehaviour {
	public ParticleSystem spitPS;
	[SerializeField]
	private GameObject _bombGO;

	public void PlaySpitPS()
	{
		spitPS.Play();
	}

	public void EatGnome()
	{
		spitPS.Play();
		Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.MONSTER_BITE, true);
	}

	public void SpitBomb()
	{
		spitPS.Play();
		Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.MONSTER_BITE, true);
		_bombGO.SetActive(true);
	}
}
