/*
 * Drives a social-login button and swaps it for a logged-in button once TwitterCombo reports a
 * session. OnEnable and ClickEvent do the swap at once if already logged in. Otherwise ClickEvent
 * starts a login through SocialMediaManager and a coroutine that waits for the other app to give
 * back focus before checking the result. While this component is enabled, four TwitterManager
 * events are routed to SocialMediaManager callbacks, and they are unhooked again in OnDisable.
 */
using UnityEngine;
using System.Collections;

public class TwitterLogin : MonoBehaviour
{
    [SerializeField]
    private GameObject _loggedInButton;

    [SerializeField]
    private UISprite _twitterConnectSprite;
    [SerializeField]
    private UIButton _twitterConnectButton;
    private const string JAPANESE_SPRITE_NAME = "twiiter_connect_buttonJAP";

    #region Unity Callbacks

    private void Awake()
    {

    }

    private void OnEnable()
    {
        // Both a session and network reachability are required before the logged-in button is
        // shown on enable.
        if (TwitterCombo.isLoggedIn() && Interface.Instance.NetworkReachable)
        {
            _loggedInButton.SetActive(true);
            gameObject.SetActive(false);
        }
        // These four additions are matched one-for-one by removals in OnDisable, so enabling and
        // disabling repeatedly does not stack handlers.
        TwitterManager.loginSucceededEvent += SocialMediaManager.Instance.TWTLoginSucceededCallback;
        TwitterManager.loginFailedEvent += SocialMediaManager.Instance.TWTLoginFailedCallback;
        TwitterManager.requestDidFinishEvent += SocialMediaManager.Instance.TWTRequestSucceededCallback;
        TwitterManager.requestDidFailEvent += SocialMediaManager.Instance.TWTRequestFailedCallback;
    }

    #endregion
    #region External Calls
    public void ClickEvent()
    {
        if (Interface.Instance.NetworkReachable)
        {
            if (TwitterCombo.isLoggedIn())
            {
                _loggedInButton.SetActive(true);
                gameObject.SetActive(false);
            }
            else
            {
                // Appends to a shared debug text with a newline so messages accumulate line by
                // line.
                SocialMediaManager.Instance.DebugMsg += @"We are not logged in to Twitter.  Attempting to login." + "\n";
                SocialMediaManager.Instance.TWTLogin();
                // The login call does not report its result here; WaitForLogin polls for it.
                StartCoroutine(WaitForLogin());
            }
        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5F, 0, 0), Quaternion.identity);
        }
    }
    #endregion

    #region Internal Methods


    /// <summary>
    /// Skips one frame so OtherAppFocus can change after the login call, then waits while it stays
    /// true, and then reads the login state. If still not logged in, the attempt is treated as
    /// cancelled and reported to analytics rather than retried.
    /// </summary>
    private IEnumerator WaitForLogin()
    {
        yield return null;
        while (SocialMediaManager.Instance.OtherAppFocus)
        {
            yield return null;
        }
        if (TwitterCombo.isLoggedIn())
        {
            _loggedInButton.SetActive(true);
            gameObject.SetActive(false);
        }
        else
        {
            FlurryCombo.Instance.LogEvent("Twitter_Login_Cancelled");

            UpsightManager.CustomEvent("Cancelled", "Social_Media", st2: "Twitter", st3: "Login");
        }
    }

    #endregion

    #region Unity Callbacks
    private void OnDisable()
    {
        // Removes exactly the handlers added in OnEnable.
        TwitterManager.loginSucceededEvent -= SocialMediaManager.Instance.TWTLoginSucceededCallback;
        TwitterManager.loginFailedEvent -= SocialMediaManager.Instance.TWTLoginFailedCallback;
        TwitterManager.requestDidFinishEvent -= SocialMediaManager.Instance.TWTRequestSucceededCallback;
        TwitterManager.requestDidFailEvent -= SocialMediaManager.Instance.TWTRequestFailedCallback;
    }
    #endregion
}
