using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the panels and plain popups. A dialog sits active in its scene so OnStart runs at load,
/// then hides itself unless shown already. Show scales it in and Hide scales it out; AfterShow and
/// AfterHide run once the scaling ends.
/// </summary>
public class PopupDialog : MonoBehaviour
{
    [SerializeField]
    private float animationTime = 0.2f;

    private bool shown;
    private Coroutine animationCoroutine;

    void Start()
    {
        OnStart();

        if (!shown)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void Show()
    {
        BeforeShow();

        shown = true;
        gameObject.SetActive(true);

        Animate(true);
    }

    /// <summary>
    /// A dialog that is not shown stays as it is, so its hide hooks run once per show.
    /// </summary>
    public void Hide()
    {
        if (!shown)
        {
            return;
        }

        BeforeHide();

        shown = false;

        Animate(false);
    }

    public bool IsShown()
    {
        return shown;
    }

    private void Animate(bool show)
    {
        // A show during a hide, or a hide during a show, takes over from the running one.
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }

        animationCoroutine = StartCoroutine(DoAnimate(show));
    }

    private IEnumerator DoAnimate(bool show)
    {
        float elapsedTime = 0f;

        while (elapsedTime < animationTime)
        {
            // Unscaled time lets dialogs open and close while the game's time scale is zero.
            float progress = elapsedTime / animationTime;
            transform.localScale = Vector3.one * (show ? progress : 1f - progress);
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        transform.localScale = Vector3.one;
        animationCoroutine = null;

        if (show)
        {
            AfterShow();
        }
        else
        {
            gameObject.SetActive(false);
            AfterHide();
        }
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void BeforeShow()
    {
    }

    protected virtual void AfterShow()
    {
    }

    protected virtual void BeforeHide()
    {
    }

    protected virtual void AfterHide()
    {
    }
}
