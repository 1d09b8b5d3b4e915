	using UnityEngine;

public abstract class Interaction : MonoBehaviour {
	public bool isASecret = false;
	protected bool pEnabled = true;

	/// <summary>
	/// Only stores pEnabled; a subclass reads it to ignore contacts while disabled.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		pEnabled = enabled;
	}

	public virtual void OnInputDown()
	{
	}
}
