/*
 * Shows a floating "+n" or "-n" label for value changes and hides it after a timeout. NotifyChange
 * starts one WaitAndHide coroutine per burst of changes. Further changes during that burst add to
 * the shown total and reset the shared timer. When the timer reaches maxWaitTime, the coroutine
 * clears its handle and hides the label.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class InfoValueNotification : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _addedText;

    [SerializeField]
    private float _addedValueVisibleSeconds = 1f;

    private int valueDisplayed;
    private float maxWaitTime = 5f;
    private float currentWaitTime;

    private Coroutine waitCoroutine;

    private void Start()
    {
        _addedText.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Deactivation stops the timer while the text shows; it runs again from here.
        if (waitCoroutine != null)
        {
            waitCoroutine = StartCoroutine(WaitAndHide());
        }
    }

    public void NotifyChange(int value, int total)
    {
        // no need to do coroutines if no value to display
        if (value == 0 || !gameObject.activeInHierarchy)
        {
            return;
        }

        if (waitCoroutine == null)
        {
            valueDisplayed = value;

            waitCoroutine = StartCoroutine(WaitAndHide());
        }
        else
        {
            valueDisplayed += value;
            // Resetting the shared timer extends the running coroutine instead of starting a
            // second one; for example, +3 then -5 within the window shows "-2".
            currentWaitTime = 0;
        }

        _addedText.gameObject.SetActive(true);

        if (valueDisplayed < 0)
        {
            _addedText.text = valueDisplayed.ToString();
        }
        else
        {
            _addedText.text = $"+{valueDisplayed}";
        }
    }

    private IEnumerator WaitAndHide()
    {
        currentWaitTime = 0;

        while (currentWaitTime < maxWaitTime)
        {
            currentWaitTime += Time.deltaTime;

            yield return null;
        }

        currentWaitTime = 0;
        waitCoroutine = null;

        _addedText.gameObject.SetActive(false);
    }
}
