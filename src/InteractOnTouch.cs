/*
 * Base class that turns an OnInputDown call into the overridable OnTouch hook, which is empty
 * here.
 */
using UnityEngine;

public class InteractOnTouch : MonoBehaviour 
{	
	public void OnInputDown()
	{
		OnTouch();
	}

	protected virtual void OnTouch()
	{
	}
}
