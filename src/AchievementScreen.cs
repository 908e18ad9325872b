/*
 * Handles the achievements button. Without a network it spawns the no-connectivity popup. When
 * signed in, it logs analytics and shows achievements at once. Otherwise it starts authentication
 * and a coroutine that later either shows achievements or logs a cancellation.
 */
using UnityEngine;
using System.Collections;


/* Opens the achievements screen, signing the user in first if needed */
public class AchievementScreen : MonoBehaviour
{
	private int percentComplete
	{
		// The key is the user ID plus a fixed suffix, so each user has a separate integer; GetInt
		// yields 0 when the key is absent.
		get{ return PlayerPrefs.GetInt(SocialMediaManager.Instance.UserID + "achievementPercentComplete"); }
		set{ PlayerPrefs.SetInt(SocialMediaManager.Instance.UserID + "achievementPercentComplete", value); }
	}

	public void ClickEvent()
	{
		if(Interface.Instance.NetworkReachable)
		{
			if (PlayGameServices.isSignedIn()) {
				FlurryCombo.Instance.LogEvent("Google_View_Achievements");
				UpsightManager.CustomEvent("View_Achievements", "Social_Media", null, "Google", null);
				SocialMediaManager.Instance.GPGShowAchievements();
			} else {
				FlurryCombo.Instance.LogEvent("Google_Login_Begin_Achievement_Button");
				UpsightManager.CustomEvent("Begin_Achievement_Button", "Social_Media", null, "Google", "Login");
				SocialMediaManager.Instance.GPGAuthenticate();
				StartCoroutine(WaitForAuthentication());
			}
		}
		else
		{
			Instantiate(Interface.Instance.PopupNoConnectivity,
			            new Vector3(-50.5f, 0, 0), Quaternion.identity); 
		}
	}

	private IEnumerator WaitForAuthentication()
	{
		// Polls once per frame while OtherAppFocus is set, so sign-in is read only after that flag
		// clears.
		while(SocialMediaManager.Instance.OtherAppFocus)
			yield return null;

		if (PlayGameServices.isSignedIn()) {
			FlurryCombo.Instance.LogEvent("Google_View_Achievements");
			UpsightManager.CustomEvent("View_Achievements", "Social_Media", null, "Google", null);
			SocialMediaManager.Instance.GPGShowAchievements();
		} else {
			FlurryCombo.Instance.LogEvent("Google_Login_Cancelled");
			UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Google", "Login");
		}
	}
}
