	using UnityEngine;

public abstract class Interaction : MonoBehaviour {
	public bool isASecret = false;
	protected bool pEnabled = true;

	/// <summary>
	/// Only stores pEnabled; the subclasses shown never read it.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		pEnabled = enabled;
	}

	public virtual void OnInputDown()
	{
	}
}
