/*
 * Shows a text box that follows a world transform at a vertical offset, easing toward it each
 * frame, and hides itself when its timer runs out or the target is null. Show snaps it into place
 * and activates it; Hide fires the animator's "hide" trigger, and AfterHide deactivates the
 * object.
 */
using UnityEngine;
using TMPro;

public class DialogBox : MonoBehaviour
{
	[SerializeField]
	private float followSpeed;

	[SerializeField]
	private TMP_Text text;

	[SerializeField]
	private Animator anim;

	/// <summary>
	/// Stays true from Hide until AfterHide or Show, so the Hide calls that Update makes every
	/// frame fire the trigger only once.
	/// </summary>
	private bool hiding;

	private Vector2 position;
	private Transform followTransform;
	private float deltaY;
	private float time;

	// Use this for initialization
	void Start()
	{
		// hide it
		hiding = false;
		Hide();
	}

	// Update is called once per frame
	void Update()
	{
		if (followTransform == null)
		{
			Hide();
			time = 0f;
		}
		else
		{
			UpdatePosition();

			// remove if time is done
			time -= Time.unscaledDeltaTime;
			if (time <= 0f)
				Hide();
		}
	}

	private void UpdatePosition(bool forced = false)
	{
		position = followTransform.position;
		position.y += deltaY;

		if (forced)
			this.transform.position = position;
		else
			this.transform.position = Vector2.Lerp(this.transform.position, position, Time.unscaledDeltaTime * followSpeed);
	}

	public void Hide()
	{
		if (hiding)
			return;

		hiding = true;

		followTransform = null;

		anim.SetTrigger("hide");
	}

	public void AfterHide()
	{
		hiding = false;
		gameObject.SetActive(false);
	}

	public void Show(Transform followTransform, string message, float time = 3f, float deltaY = 3f)
	{
		this.time = time;

		text.text = message;
		this.followTransform = followTransform;
		this.deltaY = deltaY;

		UpdatePosition(true);
		
		gameObject.SetActive(true);

		hiding = false;
	}
}
