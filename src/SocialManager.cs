using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Shares what is on screen through the device's share sheet.
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
    private const string ShotName = "bunnywith-shot.png";

    /// <summary>
    /// The capture waits for the end of the frame, once everything is drawn.
    /// </summary>
    public void ShareScreenshot(string text)
    {
        StartCoroutine(CaptureAndShare(text));
    }

    private IEnumerator CaptureAndShare(string text)
    {
        yield return new WaitForEndOfFrame();

        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();

        string filePath = string.Format("{0}/{1}", Application.persistentDataPath, ShotName);
        File.WriteAllBytes(filePath, screenShot.EncodeToPNG());
        Destroy(screenShot);

        NativeShare.Share(text, filePath, null, null);
    }
}
