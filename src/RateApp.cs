using UnityEngine;

/// <summary>
/// Controls the rate app button.
/// </summary>
public class RateApp : MonoBehaviour
{	
	/// <summary>
	/// Click event to rate the app.
	/// </summary>
	public void ClickEvent ()
	{
		if(Interface.Instance.NetworkReachable)
		{
			FlurryCombo.Instance.LogEvent("Visit_AppStore_Page");
			UpsightManager.CustomEvent("Visit_AppStore_Page", "External_Links", null);
			
			EtceteraAndroid.openReviewPageInPlayStore(false);
			PlayerPrefs.SetInt("ClickedRate", 1);
			Interface.Instance.ClickedRateButton = true;
			PlayerPrefs.Save();
			
			gameObject.SetActive(false);
		}
		else
		{
			Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5f, 0, 0), Quaternion.identity);
		}
	}
}
