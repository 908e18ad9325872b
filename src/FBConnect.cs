/*
 * Facebook connect button that hands off to a separate logged-in button once a Parse user exists.
 * A click without network spawns a no-connectivity popup. With a user already present, it swaps
 * buttons at once. Otherwise it starts a Facebook fetch or login, shows the login overlay, and
 * polls in a coroutine until the external app returns. The swap (activate _loggedInButton,
 * deactivate self) happens in OnEnable, ClickEvent and WaitForLogin, and the three must stay
 * consistent.
 */
using UnityEngine;
using System.Collections;
using Parse;

/// <summary>
/// Controls the Facebook Connect Button.
/// </summary>
public class FBConnect : MonoBehaviour
{
	/// <summary>
	/// Optional: every swap null-checks it, so leaving it unassigned only hides this button.
	/// </summary>
	[SerializeField]
	private GameObject _loggedInButton;
	
	void OnEnable()
	{
		if(ParseUser.CurrentUser != null && Interface.Instance.NetworkReachable)
		{
			if (_loggedInButton != null)
			{
				_loggedInButton.SetActive(true);
			}
			
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Controls the click event.
	/// </summary>
	public void ClickEvent()
	{
		if(Interface.Instance.NetworkReachable)
        {
            if(ParseUser.CurrentUser == null)
            {
				// A valid Facebook session needs only a user-info fetch instead of a full login,
				// but both branches then wait and show the overlay.
				if (FacebookCombo.isSessionValid())
				{
                    SkyVuLoginManager.Instance.FetchUserInfo();
                    StartCoroutine(WaitForLogin());
                    SkyVuLoginManager.Instance.ShowLoginOverlay();
				}
                else
                {
                    Debug.Log("Facebook session is not valid");
                    UpsightManager.CustomEvent("Begin_Connect_Button", "Social_Media", null, "Facebook", "Login");
                    SkyVuLoginManager.Instance.Login();
                    StartCoroutine(WaitForLogin());
                    SkyVuLoginManager.Instance.ShowLoginOverlay();
                }
            }
            else
            {
                Debug.Log("Parse user already logged in");
                if (_loggedInButton != null)
                {
                    _loggedInButton.SetActive(true);
                }
                
                gameObject.SetActive(false);
            }
            
		}
		else
		{
			Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5f,0,0), Quaternion.identity);
		}
	}
	
	/// <summary>
	/// Waits for login.
	/// </summary>
	/// <returns>Forced return on type for unity coroutine.</returns>
	private IEnumerator WaitForLogin()
	{
        // Skips one frame so OtherAppFocus is first read after the frame in which login was
        // started.
        yield return null;
        
        while(SocialMediaManager.Instance.OtherAppFocus)
		{
			yield return null;
		}
		
		// Either a logged-in Parse user or a valid Facebook session counts as success; anything
		// else is reported as a cancelled login.
		if(SkyVuParse.UserManager.IsLoggedIn || FacebookCombo.isSessionValid())
		{
			if (_loggedInButton != null)
			{
				_loggedInButton.SetActive(true);
			}
			
			gameObject.SetActive(false);
		}
		else
		{
			FlurryCombo.Instance.LogEvent("Facebook_Login_Cancelled");
			UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Facebook", "Login");
		}
	}
}
