/*
 * Captures the screen with selected UI objects hidden and previews it in a popup with cancel and
 * share actions. TakeScreenshotAndShow hides the active entries of disableItems and starts a
 * coroutine. That coroutine reads the frame into a texture at end of frame, restores those
 * entries, shows the preview and fades out a white flash. Cancel destroys the texture and hides
 * the popup. Share writes the texture as a PNG, passes it to the native share sheet and then
 * cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;

public class ScreenshotPanel : PopupDialog
{
    [SerializeField]
    private RawImage screenshotImage = null;
    [SerializeField]
    private Image flash = null;
    [SerializeField]
    private GameObject[] disableItems = null;

    /// <summary>
    /// Records which items were active before capture, so only those are switched back on
    /// afterwards.
    /// </summary>
    private bool[] disableItemsStates;
    private bool waitingForScreenshot;
    
    private bool grab = false;
    private Texture2D screenShot = null;

    AudioManager audioManager;

    void Start()
    {
        audioManager = Singleton<AudioManager>.Instance;
    }

    public void TakeScreenshotAndShow()
    {
        // Ignores requests while a capture is running; cancel or the end of the flash clears the
        // flag.
        if (waitingForScreenshot)
        {
            return;
        }

        gameObject.SetActive(true);

        //disable items for screenshot
        waitingForScreenshot = true;

        disableItemsStates = new bool[disableItems.Length];

        for (int i = 0; i < disableItemsStates.Length; i++)
        {
            disableItemsStates[i] = disableItems[i].activeSelf;
            if (disableItemsStates[i])
            {
                disableItems[i].SetActive(false);
            }
        }

        StartCoroutine(WaitForScreenshotAndShow());
    }

    IEnumerator WaitForScreenshotAndShow()
    {
        //wait for end of frame
        int resWidth = Screen.width;
        int resHeight = Screen.height;
        screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

        // ReadPixels needs the finished frame, and waiting until end of frame also makes sure the
        // hidden items are already absent from it.
        yield return new WaitForEndOfFrame();

        //capture screenshot
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();

        yield return new WaitForEndOfFrame();

        //turn back on disabled items
        for (int i = 0; i < disableItemsStates.Length; i++)
        {
            if (disableItemsStates[i])
            {
                disableItems[i].SetActive(true);
            }
        }

        screenshotImage.texture = screenShot;
        screenshotImage.enabled = true;

        Show();


        flash.gameObject.SetActive(true);
        flash.color = Color.white;

        //play sound
        audioManager.PlaySFXClip(AudioManager.CAMERA_FLASH, true);

        float progress = 0;

        while (progress < 1)
        {
            flash.color = Color.Lerp(Color.white, Color.clear, progress);
            // At a rate of 0.6 per second the flash fades from white to clear in about 1.7
            // seconds.
            progress += Time.deltaTime * 0.6f;
            yield return null;
        }
        flash.gameObject.SetActive(false);

        waitingForScreenshot = false;
    }

    public void OnClickedCancel()
    {
        Destroy(screenShot);
        waitingForScreenshot = false;
        Hide();
    }

    public void OnClickedShare()
    {
        // The name comes only from the current UTC short date with slashes replaced, so captures
        // made on the same day overwrite one another.
        string shotName = string.Format("bunnywith-screenshot-{0}.png", DateTime.UtcNow.ToShortDateString().Replace('/', '-'));
        string filePath = string.Format("{0}/{1}", Application.persistentDataPath, shotName);

        byte[] bytes = screenShot.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);

        //share
        NativeShare.Share(null, filePath, null, null);

        // Reuses the cancel path to destroy the texture and hide the popup once sharing has been
        // handed off.
        OnClickedCancel();
    }
}
