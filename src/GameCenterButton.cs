/*
 * Keeps a Google Play sign-in button and its panel in step with the game state. Start finds the
 * UISprite and UIButton, disabling itself if either is missing, then runs OnEnable, which sets the
 * sprite names, hides the sprite and shows the panel. Each Update hides the panel while
 * GameGlobal.isPlaying and shows it again otherwise. It also copies the static userName into the
 * label when it changes, forcing it to "Google Play" while GameCenterManager reports no sign-in.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour
{
    UISprite sprite;
    UIButton button;

    public static bool isHovering;

    public UIPanel googlePlayPanel;
    public UILabel goolePlayUsernameLabel;
    public static string userName;
    string lastUserName;

    bool didEnable = false;

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent<UISprite>();
        if (sprite == null)
        {
            sprite = GetComponentInChildren<UISprite>();
        }

        if (sprite == null)
        {
            Debug.Log("Expected to find a UISprite on " + name);
            enabled = false;
            return;
        }

        button = GetComponentInChildren<UIButton>();

        if (button == null)
        {
            Debug.Log("Expected to find a UIButton on " + name);
            enabled = false;
            return;
        }

        // OnEnable has already run before Start with the button still null, so it is run again now
        // that the button is known.
        didEnable = false;
        Debug.Log("refreshing onEnable");
        OnEnable();
    }

    void OnEnable()
    {
        if (sprite == null)
        {
            sprite = GetComponentInChildren<UISprite>();
        }

        if (sprite != null)
        {
            sprite.spriteName = "gp_controller_onWhite";
        }

        if (button != null)
        {
            button.normalSprite = "gp_controller_onWhite";
            Debug.Log("Updated NORMAL sprite");
        }
        else
        {
            Debug.Log("Button == NIL");
        }
        sprite.enabled = false;//hides the sprite on enable

        if (googlePlayPanel != null)
        {
            googlePlayPanel.gameObject.SetActive(true);
        }

        didEnable = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!didEnable)
        {
            OnEnable();
        }

        if (GameGlobal.isPlaying == true && googlePlayPanel != null && googlePlayPanel.gameObject.activeInHierarchy)
        {
            googlePlayPanel.gameObject.SetActive(false);
            // Returning here skips the label refresh for this frame.
            return;
        }
        else
        {
            if (GameGlobal.isPlaying == false && googlePlayPanel != null)
            {
                if (!googlePlayPanel.gameObject.activeInHierarchy)
                {
                    googlePlayPanel.gameObject.SetActive(true);
                }
            }
        }

        if (GameCenterManager.isSignedIn == false)
        {
            userName = "Google Play";
        }

        // Comparing against lastUserName means the label is written only when the name changes,
        // not every frame.
        if (userName != null && userName != lastUserName)
        {
            lastUserName = userName;
            if (goolePlayUsernameLabel != null)
            {
                goolePlayUsernameLabel.text = userName;
            }
        }
    }
}
