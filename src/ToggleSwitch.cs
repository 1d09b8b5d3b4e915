using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// An on/off switch: its button flips it and raises onValueChanged; the knob slides between its off
/// and on positions.
/// </summary>
public class ToggleSwitch : MonoBehaviour
{
    [SerializeField]
    private Button button = null;
    [SerializeField]
    private RectTransform knob = null;
    [SerializeField]
    private Vector2 offPosition = Vector2.zero;
    [SerializeField]
    private Vector2 onPosition = Vector2.zero;
    [SerializeField]
    private float slideTime = 0.15f;

    public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

    private bool isOn;
    private Coroutine slideCoroutine;

    private void Awake()
    {
        button.onClick.AddListener(Flip);
    }

    /// <summary>
    /// Sets the state without raising onValueChanged; instant places the knob at once instead of
    /// sliding it.
    /// </summary>
    public void Set(bool isOn, bool instant)
    {
        this.isOn = isOn;

        if (slideCoroutine != null)
        {
            StopCoroutine(slideCoroutine);
            slideCoroutine = null;
        }

        if (instant)
        {
            knob.anchoredPosition = isOn ? onPosition : offPosition;
        }
        else
        {
            slideCoroutine = StartCoroutine(Slide(isOn ? onPosition : offPosition));
        }
    }

    private void Flip()
    {
        Set(!isOn, false);
        onValueChanged.Invoke(isOn);
    }

    private IEnumerator Slide(Vector2 target)
    {
        Vector2 start = knob.anchoredPosition;
        float elapsedTime = 0f;

        while (elapsedTime < slideTime)
        {
            elapsedTime += Time.unscaledDeltaTime;
            knob.anchoredPosition = Vector2.Lerp(start, target, elapsedTime / slideTime);
            yield return null;
        }

        slideCoroutine = null;
    }
}
