/*
 * Single-instance leaderboard panel. It keeps its last friend list in a static list so that a
 * recreated instance can redraw it in Awake. RefreshFrenemies unlocks an achievement for ten or
 * more entries, draws through the base class, then replaces the stored copy. The click handler
 * records "facebook" as the last leaderboard, logs whether the Facebook app is installed, and
 * waits for external focus to end without acting afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controls the Google leaderboard.
/// </summary>
public class GoogleLeaderboard : SocialLeaderboard
{
    /// <summary>
    /// Static, so it outlives any instance and is shared by every GoogleLeaderboard.
    /// </summary>
    static List<Frenemy> _sFrenemies = new List<Frenemy>();

    public static GoogleLeaderboard Instance;

    public override void Awake()
    {
        base.Awake();

        // A duplicate destroys its own object; base.Awake has already run on it by this point.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            Instance = this;

            if (_sFrenemies.Count != 0)
            {
                // A copy is needed because RefreshFrenemies clears _sFrenemies and then refills it
                // from its argument; passing the static list itself would leave it empty.
                RefreshFrenemies(new List<Frenemy>(_sFrenemies)); // creates leaderboard with stored friends
            }
        }
    }

    /// <summary>
    /// Click event for the leaderboard button.
    /// </summary>
    public override void ClickEvent()
    {
        Interface.Instance.LastLeaderboardLoaded = "facebook";

        UpsightManager.CustomEvent("Begin_Leaderboard_Button", "Social_Media", null, "Facebook", "Login");
        if (AppChecker.IsAppInstalled("com.facebook.katana"))
        {
            Debug.Log("Facebook App is Installed. Using basic_info.");
        }
        else
        {
            Debug.Log("Facebook App is not Installed. Using public_profile,user_friends.");
        }

        StartCoroutine(WaitForLogin());
    }

    IEnumerator WaitForLogin()
    {
        yield return null;

        while (SocialMediaManager.Instance.OtherAppFocus)
        {
            yield return null;
        }
    }

    public override void RefreshFrenemies(List<Frenemy> frenemies)
    {
        // For example, 10 entries unlock the achievement and 9 do not. The check also runs on the
        // redraw from Awake.
        if (frenemies.Count >= 10)
        {
            SocialMediaManager.Instance.UnlockAchievement(Achievement.GoaterDone, true);
        }

        base.RefreshFrenemies(frenemies);

        _sFrenemies.Clear();

        foreach (Frenemy friend in frenemies)
        {
            _sFrenemies.Add(friend);
        }
    }
}
