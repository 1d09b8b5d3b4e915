/*
 * Base behaviour for one tutorial step. Init caches shared controllers, and subclasses override
 * RunStep to start work and the Allow hooks to block input or bunny damage; by default all are
 * allowed. EndStep runs BeforeEnd, then onEnd.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialStep : MonoBehaviour
{
	
	protected GameController gameController;
	protected TutorialArrow arrow;
	protected bool running = true;
	public UnityAction onEnd;

	public TutorialStep () {
		
	}
	
	/// <summary>
	/// gameController and arrow stay null until this runs.
	/// </summary>
	public void Init()
	{
		gameController = Singleton<GameController>.Instance;
		arrow = Singleton<TutorialController>.Instance.Arrow;
	}
	
	public virtual void RunStep() {
		
	}
	
	/// <summary>
	/// Unlike EndStep, this never invokes onEnd.
	/// </summary>
	public void ForceEnd()
	{
		running = false;
		BeforeEnd();
	}

	protected virtual void BeforeEnd() {
		
	}
	
	protected void EndStep() {
		
		BeforeEnd();
				
		if(onEnd != null) {
			onEnd();
		}

	}
	
	public virtual bool AllowInputDownOnGameObject(GameObject go)
	{
		return true;
	}
	
	public virtual void InputDownOnGameObject(GameObject go)
	{
		
	}
	
	public virtual bool AllowDamageBunny()
	{
		return true;
	}
	
	public virtual bool AllowKillingBunny()
	{
		return true;
	}
	
	public virtual void DamageBunny(int amount)
	{
	}
		
		
	
}
