/*
 * Shows the button at start only when the offer wall and ads are both enabled. A click with
 * network starts a coroutine that clears the ad-playing and other-app-focus flags after AD_TIMEOUT
 * seconds; clicks are ignored while the focus flag is set.
 */
using UnityEngine;
using System.Collections;

public class FreeGems : MonoBehaviour
{
	private void Start()
	{
		if(SkyVuAdManager.Instance.OfferWallEnabled && Interface.Instance.CanShowAds)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	public void ClickEvent()
	{
		if(!SocialMediaManager.Instance.OtherAppFocus)
		{
			if(Interface.Instance.NetworkReachable)
			{
				StartCoroutine(AdTimeout());
			}
			else
			{
				Instantiate(Interface.Instance.PopupNoConnectivity,
				            new Vector3(-50.5f,0,0), Quaternion.identity);
			}
		}
	}
	
	private IEnumerator AdTimeout()
	{
		yield return new WaitForSeconds(Interface.AD_TIMEOUT);
		SkyVuAdManager.Instance.PlayingAd = false;
		SocialMediaManager.Instance.OtherAppFocus = false;
	}
}
