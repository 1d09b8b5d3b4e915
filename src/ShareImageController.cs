/*
 * Produces a PNG and opens the native share sheet, either for a staged bunny card or for the
 * current screen. ShareImageForBunnywith places a bunny from the bunny camera on the card, fills
 * in its name and title, picks a random color pair and enables the share camera. ShareScreenshot
 * hides the general canvas instead. Both start WaitForScreenshotAndShare, which raises grab and
 * waits until OnPostRender copies the screen into tex, then encodes, writes and shares the file.
 * The sharing flag rejects new requests until a share finishes.
 */
using System.Collections;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShareImageController : MonoBehaviour
{
    /// <summary>
    /// A background color for BGImage and a tint applied to both overlay blend controls.
    /// </summary>
    [Serializable]
    private class ShareColorBlock
    {
        public Color backgroundColor;
        public Color tintColor;
    }

    [SerializeField]
    private RectTransform bunnyParent = null;
    [SerializeField]
    private Image BGImage = null;
    [SerializeField]
    private OverlayBlendControl bunnywithBGColorControl = null;
    [SerializeField]
    private OverlayBlendControl bunnywithNameBGColorControl = null;
    [SerializeField]
    private TMP_Text titleText = null;
    [SerializeField]
    private TMP_Text bunnywithNameText = null;
    [SerializeField]
    private BunnyCamera bunnyCamera = null;
    [SerializeField]
    private GameObject canvasGO = null;
    [SerializeField]
    private Camera shareCamera = null;
    [SerializeField]
    private ShareColorBlock[] colorTints = null;
    [SerializeField]
    private GraphicRaycaster canvasRaycaster = null;
    [SerializeField]
    private GameObject generalCanvasGO = null;

    /// <summary>
    /// Handshake between the coroutine and OnPostRender: the coroutine sets it, OnPostRender reads
    /// the screen and clears it.
    /// </summary>
    private bool grab = false;
    private Texture2D tex = null;

    private bool sharing;

    public void ShareImageForBunnywith(Bunny bunnyPrefab, string shareText, string titleText)
    {
        if (sharing)
        {
            return;
        }

        sharing = true;

        Bunny bunny = bunnyCamera.TurnOn(bunnyPrefab, bunnyParent);
        bunny.transform.SetParent(bunnyParent);
        // Enlarges the bunny by 20 percent of its current scale and moves it 5 units back along z
        // within its parent.
        bunny.transform.localScale *= 1.2f;
        bunny.transform.localPosition = Vector3.back * 5;

        bunnywithNameText.text = bunnyPrefab.fullName;
        // Marks the text layout dirty so the new name is laid out before the capture frame.
        bunnywithNameText.SetLayoutDirty();

        string shotName = string.Format("bunnywith-shareshot-{0}.png", DateTime.UtcNow.ToShortDateString().Replace('/', '-'));
        string filePath = string.Format("{0}/{1}", Application.persistentDataPath, shotName);

        //background coloring and titletext coloring
        ShareColorBlock cb = colorTints[UnityEngine.Random.Range(0, colorTints.Length)];
        BGImage.color = cb.backgroundColor;
        bunnywithBGColorControl.SetColor(cb.tintColor);
        bunnywithNameBGColorControl.SetColor(cb.tintColor);

        this.titleText.text = titleText;

        shareCamera.enabled = true;

        StartCoroutine(WaitForScreenshotAndShare(filePath, shareText));
    }

    public void ShareScreenshot()
    {
        if (sharing)
        {
            return;
        }
        sharing = true;

        generalCanvasGO.SetActive(false);

        string shotName = string.Format("bunnywith-screenshot-{0}.png", DateTime.UtcNow.ToShortDateString().Replace('/', '-'));
        string filePath = string.Format("{0}/{1}", Application.persistentDataPath, shotName);
        StartCoroutine(WaitForScreenshotAndShare(filePath));

        Singleton<FacebookManager>.Instance.Log("fb_click_share_screenshot", 1);
    }

    IEnumerator WaitForScreenshotAndShare(string filePath, string shareText = null)
    {
        canvasGO.transform.position = Vector3.zero;

        //save screenshot
        grab = true;

        // OnPostRender is only called on scripts attached to a camera, so this loop ends only when
        // this component sits on a rendering camera.
        while (grab)
        {
            yield return new WaitForEndOfFrame();
        }

        shareCamera.enabled = false;

        byte[] bytes = tex.EncodeToPNG();
        // Each capture creates a new texture in OnPostRender, so this one is destroyed right after
        // encoding.
        Destroy(tex);
        File.WriteAllBytes(filePath, bytes);

        //wait for file to be saved, if it has been a while
        if (!File.Exists(filePath))
        {
            Handheld.StartActivityIndicator();

            float timeOut = 3;

            do
            {
                yield return new WaitForSeconds(0.1f);
                timeOut -= 0.1f;
            } while (!File.Exists(filePath) && timeOut > 0);

            Handheld.StopActivityIndicator();
        }

        //share screenshot
        NativeShare.Share(shareText, filePath, "http://www.game.example", string.Empty);

        // Clears the flag and restores the general canvas; in the bunny card path that canvas was
        // never hidden, so this leaves it active.
        sharing = false;

        generalCanvasGO.SetActive(true);
    }

    // To avoid the black part appearing
    void OnPostRender()
    {
        if (grab)
        {
            // Sized to the screen at capture time with the default texture format.
            tex = new Texture2D(Screen.width, Screen.height);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            tex.Apply();
            grab = false;
        }
    }
}
