/*
 * Google sign-in button. On Start, if the player is already signed in, it hides its parent. Except
 * when NumOfRuns is 1, it also reloads the Google leaderboard scores and hides the Facebook
 * button, but only if Google or no leaderboard was last shown. On click it records "google" as the
 * last leaderboard, starts authentication, and polls until external focus ends. A successful
 * sign-in hides both the Facebook button and the parent.
 */
using UnityEngine;
using System.Collections;

public class GoogleLogin : UIButtonBase
{
    /// <summary>
    /// Must be assigned: both Start and the post-sign-in path use it without a null check.
    /// </summary>
    [SerializeField]
    private GameObject _facebookButton;

	void Awake()
	{
	}

    void Start()
	{
		if(PlayGameServices.isSignedIn())
		{
			if(Interface.Instance.NumOfRuns != 1)
			{
                // Only load Google leaderboard if that is last one loaded, or if no leaderboards have been loaded yet
                if(Interface.Instance.LastLeaderboardLoaded == "google" || 
                    Interface.Instance.LastLeaderboardLoaded == "none")
                {
                    SocialMediaManager.Instance.GPGLoadLeaderboardScores(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime, true, true);
                    _facebookButton.SetActive(false);
                }
			}
			
			// Runs whenever the player is signed in, regardless of run count or last leaderboard.
			transform.parent.gameObject.SetActive(false);
		}
	}

    public override void ClickEvent()
    {
        if (Interface.Instance.NetworkReachable)
        {
            Interface.Instance.LastLeaderboardLoaded = "google";
			
			FlurryCombo.Instance.LogEvent("Google_Begin_Sign_In_Button");
			UpsightManager.CustomEvent("Begin_Sign_In_Button", "Social_Media", null, "Google", "Login");
			
            SocialMediaManager.Instance.GPGAuthenticate();

            StartCoroutine(WaitForAuthentication());
        }
        else
        {
            // No position is passed, so the popup uses the prefab's own position and rotation.
            Instantiate(Interface.Instance.PopupNoConnectivity);
        }
    }

    /// <summary>
    /// Called when the GPG login is complete.
    /// </summary>
    private IEnumerator WaitForAuthentication()
    {
        SocialMediaManager.Instance.StartOtherAppFocus();

        // Polls once per frame; the sign-in result is read only after OtherAppFocus turns false.
        while (SocialMediaManager.Instance.OtherAppFocus)
        {
            yield return null;
        }

        if (PlayGameServices.isSignedIn())
        {
            _facebookButton.SetActive(false);
            transform.parent.gameObject.SetActive(false);
        }
        else
        {
            FlurryCombo.Instance.LogEvent("Google_Login_Cancelled");
            UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Google", "Login");
        }
    }
}
