/*
 * Without a network it spawns the no-connectivity popup; otherwise it logs two analytics events,
 * unlocks an achievement on each such click, and plays back the last recording.
 */
using UnityEngine;

public class Replay : MonoBehaviour
{	
	// Send action to Everyplay to playback replay
	public void ClickEvent()
	{
		if(Interface.Instance.NetworkReachable)
		{
			FlurryCombo.Instance.LogEvent("watch_everyplay");
			UpsightManager.CustomEvent("Watch_Replay", "Social_Media", null, "Everyplay", null);
			SocialMediaManager.Instance.UnlockAchievement(Achievement.MilkingYourself, true);
			Everyplay.PlayLastRecording ();
		}
		else
		{
			Instantiate(Interface.Instance.PopupNoConnectivity,
						new Vector3(-50.5f, 0, 0), Quaternion.identity); 
		}
	}
}
