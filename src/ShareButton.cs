/*
 * A UI button that hides itself when SocialManager is unavailable; otherwise ShareScreenShot
 * disables the button and sprite, waits a frame and asks SocialManager to share a screenshot.
 * shareComplete, passed as the callback, re-enables both and logs an event on success. isSharing
 * is static, so one share in progress blocks every ShareButton.
 */
using System.Collections;
using UnityEngine;

public class ShareButton : MonoBehaviour
{
    public static bool isSharing;
    private UIButton shareButton;
    private UISprite shareSprite;
    
    void Start()
    {
        if (!SocialManager.available)
        {
            gameObject.SetActive(false);            
        }
        else
        {
            shareButton = GetComponent<UIButton>();
            shareSprite = GetComponentInChildren<UISprite>();
            
            if (shareButton == null) { Debug.LogWarning("No UIButton attached to " + name); }
            if (shareSprite == null) { Debug.LogWarning("No UISprite attached to " + name); }

                   
        }
        // Reset on Start even when the button was hidden.
        isSharing = false;
    }


    // Update is called once per frame
    void Update ()
    {
    }

    public void ShareScreenShot()
    {
        if (SocialManager.available && !isSharing)
        {
            isSharing = true;
            if (shareSprite != null)shareSprite.enabled = false;
            shareButton.enabled = false;
            StartCoroutine(delayShareScreenShot());
        }
    }

    IEnumerator delayShareScreenShot()
    {
        // Waits one frame after hiding the sprite before the capture is requested.
        yield return null;
        SocialManager.ShareScreenShot(shareComplete);
    }

    /// <summary>
    /// Reports a failure after the given seconds if the share is still running.
    /// </summary>
    IEnumerator timeout(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (isSharing)
        {
            shareComplete(false);
        }
    }

    public void shareComplete(bool result)
    {
        if (isSharing)
        {
            // Stops a coroutine started by name "timeout".
            StopCoroutine("timeout");
        }
        
        Debug.Log("Share complete: " + result);
        isSharing = false;
        shareButton.enabled = true;
        if (shareSprite != null) shareSprite.enabled = true;

        if (result)
        {
            GameGlobal.LogEvent("ShareComplete", string.Empty);
        }
    }

}
