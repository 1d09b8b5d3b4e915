using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image fillImage = null;

    /// <summary>
    /// 0 is empty and 1 is full.
    /// </summary>
    public void SetValue(float value)
    {
        fillImage.fillAmount = value;
    }
}
