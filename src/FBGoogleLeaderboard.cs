using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controls the Google leaderboard.
/// </summary>
public class FBGoogleLeaderboard : SocialLeaderboard
{
    static List<Frenemy> _sFrenemies = new List<Frenemy>();

    public static FBGoogleLeaderboard Instance;

    public override void Awake()
    {
        base.Awake();

        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            Instance = this;
            
#if !THIRD_PARTY
            if (_sFrenemies.Count != 0)
            {
                RefreshFrenemies(new List<Frenemy>(_sFrenemies)); // creates leaderboard with stored friends
            }
#endif
        }
    }

    /// <summary>
    /// Click event for the leaderboard button.
    /// </summary>
    public override void ClickEvent()
    {
        if (Interface.Instance.NetworkReachable)
        {
            Interface.Instance.LastLeaderboardLoaded = "google";

            if (PlayGameServices.isSignedIn())
            {
                FlurryCombo.Instance.LogEvent("Leaderboard_Switch_To_Google");
                UpsightManager.CustomEvent("Leaderboard_Switch_To", "Social_Media", null, "Google");
                base.ClickEvent();
                SocialMediaManager.Instance.GPGLoadLeaderboardScores(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime, true, true);
            }
            else
            {
				FlurryCombo.Instance.LogEvent("Google_Login_Begin_Leaderboard_Button");
				UpsightManager.CustomEvent("Begin_Leaderboard_Button", "Social_Media", null, "Google", "Login");
				
                SocialMediaManager.Instance.GPGAuthenticate();
                StartCoroutine(WaitForAuthentication());
            }
        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity);
        }
    }

    /// <summary>
    /// Waits for authentication and then queries for a high score.
    /// </summary>
    /// <returns>Required yield return.</returns>
    private IEnumerator WaitForAuthentication()
    {
        SocialMediaManager.Instance.StartOtherAppFocus();

        while (SocialMediaManager.Instance.OtherAppFocus)
        {
            yield return null;
        }

        if (PlayGameServices.isSignedIn())
        {
            SocialMediaManager.Instance.GPGLoadLeaderboardScores(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime, true, true);
            base.ClickEvent();
        }
        else
        {
            FlurryCombo.Instance.LogEvent("Google_Login_Cancelled");
            UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Google", "Login");
        }
    }

#if !THIRD_PARTY
    public override void RefreshFrenemies(List<Frenemy> frenemies)
    {
        if (frenemies.Count >= 10)
        {
            SocialMediaManager.Instance.UnlockAchievement(Achievement.SocialGoat, true);
        }

        base.RefreshFrenemies(frenemies);

        _sFrenemies.Clear();

        foreach(Frenemy friend in frenemies)
        {
            _sFrenemies.Add(friend);
        }
    }
#endif
}
