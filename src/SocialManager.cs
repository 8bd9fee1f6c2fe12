/*
 * A static sharing helper, marked available in its static constructor. ShareURL forwards a caption
 * and URL to PBInfo.ShareScreenShot without an image. ShareScreenShot deletes the previous capture
 * and requests a new one. A coroutine on PBInfo.Instance then polls until the file exists, waits
 * briefly, shares it with text built from the app title and calls the callback.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class SocialManager
{
    /// <summary>
    /// Counts 0.1 s waits in shareScreenShot; being static, it is shared by overlapping shares.
    /// </summary>
    private static int elapsedTime;

    static SocialManager()
    {
        available = true;
        Debug.Log("SocialManager always available on this device");
    }

    public static bool available { get; private set; }


    /// <summary> shares a URL with the native dialog. </summary>
    public static void ShareURL(string caption, string URL, bool forceFacebook = false)
    {
        if (!available)
        {
            return;
        }

        PBInfo.ShareScreenShot(null, caption, URL, forceFacebook);
    }

    /// <summary> Shares a screen shot with the native share dialog. </summary>
    public static void ShareScreenShot(Action<bool> shareComplete)
    {
        if (!available)
        {
            Debug.Log("Share not available!");
            shareComplete(false);
            return;
        }

        // Deleting the old file first means the existence poll below detects the new capture, not
        // a previous one.
        File.Delete(Application.persistentDataPath + "/screenshot.png");
        Application.CaptureScreenshot("screenshot.png");
        Debug.Log("SCREENSHOT SAVED TO: " + Application.persistentDataPath + "/screenshot.png");

        PBInfo.Instance.StartCoroutine(shareScreenShot(shareComplete));
    }

    /// <summary>
    /// Strips spaces and both quote kinds, then uppercases, so "My Game" becomes "#MYGAME".
    /// </summary>
    static string hashTagFromName(string name)
    {
        name = name.Replace(" ", string.Empty);
        name = name.Replace("\"", string.Empty);
        name = name.Replace("'", string.Empty);
        name = name.Trim();
        return "#" + name.ToUpper();
    }

    static IEnumerator shareScreenShot(Action<bool> shareComplete = null)
    {
        elapsedTime = 0;
        // Gives up after 41 polls of 0.1 s, about 4 seconds, and calls shareComplete(false).
        while (!File.Exists(Application.persistentDataPath + "/screenshot.png"))
        {
            yield return new WaitForSeconds(0.1f);
            elapsedTime++;

            if (elapsedTime > 40)
            {
                Debug.Log("Screenshot took to long to create...");
                shareComplete(false);
                yield break;
            }
        }

        Debug.Log("screenshot exists: " + Application.persistentDataPath + "/screenshot.png");

        elapsedTime = 0;
        // Five more 0.1 s waits, about half a second, pass before the file is shared.
        while (elapsedTime < 5)
        {
            yield return new WaitForSeconds(0.1f);
            elapsedTime++;
        }

        var defaultExtraText = "Check out my '" + PBProjectProperties.AppTitle + "' score, by " +
            PBProjectProperties.CompanyURL + ", " + hashTagFromName(PBProjectProperties.AppTitle);
        PBInfo.ShareScreenShot(Application.persistentDataPath + "/screenshot.png", defaultExtraText, "Re:" +
            PBProjectProperties.AppTitle, false);
        // Reports true once PBInfo.ShareScreenShot has been called.
        shareComplete(true);
    }
}
