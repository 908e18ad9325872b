/*
 * Opens the all-time Google Play Games leaderboard when the player is signed in. Otherwise it
 * starts authentication and polls until the external sign-in returns, then either shows the
 * leaderboard or reports a cancellation. Each outcome sends events to both Flurry and Upsight.
 * Without network, only a no-connectivity popup is spawned.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Controls the global leaderboard button.
/// </summary>
public class GlobalLeaderboardButton : MonoBehaviour {
	
	/// <summary>
	/// Click event for the global leaderboard
	/// </summary>
	public void ClickEvent()
	{
		if (Interface.Instance.NetworkReachable)
		{
			if (PlayGameServices.isSignedIn())
			{
				FlurryCombo.Instance.LogEvent("Google_View_Global_Leaderboard");
				UpsightManager.CustomEvent("View_Global_Leaderboard", "Social_Media", null, "Google");
				SocialMediaManager.Instance.GPGShowLeaderboard(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime);
			}
			else
			{
				FlurryCombo.Instance.LogEvent("Google_Login_Begin_Global_Leaderboard");
				UpsightManager.CustomEvent("Begin_Global_Leaderboard_Button", "Social_Media", null, "Google", "Login");
				
				SocialMediaManager.Instance.GPGAuthenticate();
				// Authentication completes asynchronously, so the coroutine, not this method,
				// decides whether the leaderboard opens.
				StartCoroutine(WaitForAuthentication());
			}
		}
		else
		{
			Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5f, 0, 0), Quaternion.identity);
		}
	}
	
	/// <summary>
	/// Waits for authentication and then shows the global leaderboard.
	/// </summary>
	/// <returns>Required yield return.</returns>
	private IEnumerator WaitForAuthentication()
	{
        // There is no initial frame skip here, so if OtherAppFocus is already false on the first
        // check, the sign-in state is read in the same frame as the click.
        while (SocialMediaManager.Instance.OtherAppFocus)
		{
			yield return null;
		}
		
        if (PlayGameServices.isSignedIn())
		{
			FlurryCombo.Instance.LogEvent("Google_View_Global_Leaderboard");
			UpsightManager.CustomEvent("View_Global_Leaderboard", "Social_Media", null, "Google");
			SocialMediaManager.Instance.GPGShowLeaderboard(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime);
		}
		else
		{
			FlurryCombo.Instance.LogEvent("Google_Login_Cancelled");
			UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Google", "Login");
		}
	}
}
