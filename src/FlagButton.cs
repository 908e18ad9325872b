/*
 * On click, opens a flag-record popup when no post has succeeded yet, the network is reachable and
 * a user is logged in; the popup's success event sets the flag that blocks later popups. A
 * logged-out click opens nothing.
 */
using UnityEngine;

public class FlagButton : MonoBehaviour
{
	[SerializeField] private GameObject _popupPrefab;
	[SerializeField] private GameObject _flagButton;

	private bool _alreadyPosted = false;

	public void Click()
	{
		if(!_alreadyPosted)
		{
			if(Interface.Instance.NetworkReachable)
			{
				if(SkyVuParse.UserManager.IsLoggedIn)
				{
					GameObject flagRecordPopup = Instantiate(_popupPrefab) as GameObject;
					UIFlagRecordPopup script = flagRecordPopup.GetComponent<UIFlagRecordPopup>();
					script.OnSuccessfulPost += DisablePosting;
				}
			}
			else
			{
				Instantiate(Interface.Instance.PopupNoConnectivity,
				            new Vector3(-50.5f,0,0), Quaternion.identity); 
			}
		}

		// Runs on every click, whether or not a popup opened.
		if(Interface.Instance.ShowSubmitTutorial)
			EventManager.OnAdvanceSubmitTutorial.Invoke(null, null, null);
	}

	private void DisablePosting()
	{
		_alreadyPosted = true;
	}
}
