using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints an overlay image that blends over the art beneath it.
/// </summary>
public class OverlayBlendControl : MonoBehaviour
{
    [SerializeField]
    private Image overlayImage = null;

    public void SetColor(Color color)
    {
        overlayImage.color = color;
    }
}
