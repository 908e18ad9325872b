/*
 * Twitter post-score button, registered as the static instance while enabled. OnEnable subscribes
 * SocialMediaManager's login and request handlers to four TwitterManager events, and OnDisable
 * removes the same four, so enable and disable must stay paired to avoid duplicate callbacks. A
 * click posts a picture when already logged in. Otherwise it starts login and polls until external
 * focus ends, then posts or reports a cancellation. The class also plays a bird animation and fly
 * tween on request, and has a helper that rewrites an AnimationCurve's first and last key values.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A button for posting a picture of the player's score to Twitter.
/// </summary>
public class TwitterPostScore : MonoBehaviour
{
	/// <summary>
	/// Singleton instance.
	/// </summary>
	public static TwitterPostScore Instance;

	/// <summary>
	/// Its UISpriteAnimation is played by PlayFlyingAnimation.
	/// </summary>
	[SerializeField]
	private Transform _bird;
	
	[SerializeField]
	private Transform _offScreenPoint;
	
	[SerializeField]
	private TweenTransform _flyTween;
	
	/// <summary>
	/// Exposed only through Clicked; nothing in this class reads or sets it.
	/// </summary>
	private bool _clicked;

    public bool Clicked
    {
        get
        {
            return _clicked;
        }
        set
        {
            _clicked = value;
        }
    }

	/// <summary>
	/// Registers the instance and the Twitter callbacks.
	/// </summary>
	void OnEnable()
	{
        // Set on every enable and not cleared in OnDisable, so the most recently enabled instance
        // stays registered.
        Instance = this;
        
        TwitterManager.loginSucceededEvent += SocialMediaManager.Instance.TWTLoginSucceededCallback;
        TwitterManager.loginFailedEvent += SocialMediaManager.Instance.TWTLoginFailedCallback;
        TwitterManager.requestDidFinishEvent += SocialMediaManager.Instance.TWTRequestSucceededCallback;
        TwitterManager.requestDidFailEvent += SocialMediaManager.Instance.TWTRequestFailedCallback;
	}

    /// <summary>
    /// Click event for TwitterPostScore button.
    /// </summary>
    public void ClickEvent()
    {
        if (Interface.Instance.NetworkReachable)
        {
            if (TwitterCombo.isLoggedIn())
            {
                // Progress messages accumulate in SocialMediaManager's shared DebugMsg string.
                SocialMediaManager.Instance.DebugMsg += "We are logged in to Twitter.  Attempting to post picture.\n";
                StartCoroutine(SocialMediaManager.Instance.TWTPostPicture());
            }
            else
            {
                SocialMediaManager.Instance.DebugMsg += "We are not logged in to Twitter.  Attempting to login.\n";
                SocialMediaManager.Instance.TWTLogin();
                StartCoroutine(WaitForLogin());
            }
        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5f, 0, 0), Quaternion.identity);
        }
    }

    private IEnumerator WaitForLogin()
    {
        // Skips one frame so OtherAppFocus is first read after the frame in which TWTLogin was
        // called.
        yield return null;

        while(SocialMediaManager.Instance.OtherAppFocus)
        {
            yield return null;
        }

        if (TwitterCombo.isLoggedIn())
        {
			StartCoroutine(SocialMediaManager.Instance.TWTPostPicture());
        }
        else
        {
            FlurryCombo.Instance.LogEvent("Twitter_Login_Cancelled");
            UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Twitter", "Login");
        }
    }

    /// <summary>
    /// Builds a replacement curve whose first key takes startingPosition; the curve needs at least
    /// one key. The default endingPosition of -1000 means "none given", which fails the test
    /// against -999 and scales the last key instead: a value of 200 with conversion 0.5 becomes
    /// 100. A given endingPosition of 800 with conversion 2 gives 800 - 6 = 794. The parameter is
    /// ref because the caller's reference is replaced.
    /// </summary>
    private void ScaleKeyframesToScreenSize(ref AnimationCurve curve, float conversion, float startingPosition, float endingPosition = -1000)
    {
		//ConvertKeys
		Keyframe[] keys = curve.keys;
		
		//Scale starting position
		keys[0].value = startingPosition;
		
		//Scale ending position if one is given and the end of the curve offslide
		if (endingPosition > -1000 + 1)
		{
			keys[keys.Length-1].value = endingPosition - conversion*3;
		}
		else
		{
			keys[keys.Length-1].value *= conversion;
		}
		
		//Apply New Keys
		curve = new AnimationCurve(keys);
    }

    public void PlayFlyingAnimation()
    {
        _bird.GetComponent<UISpriteAnimation>().Play();
        // Enabling the TweenTransform component is what starts its motion.
        _flyTween.enabled = true;
	}

    void OnDisable()
    {
        // Must remove exactly the handlers OnEnable added, and SocialMediaManager.Instance has to
        // still exist when this runs.
        TwitterManager.loginSucceededEvent -= SocialMediaManager.Instance.TWTLoginSucceededCallback;
        TwitterManager.loginFailedEvent -= SocialMediaManager.Instance.TWTLoginFailedCallback;
        TwitterManager.requestDidFinishEvent -= SocialMediaManager.Instance.TWTRequestSucceededCallback;
        TwitterManager.requestDidFailEvent -= SocialMediaManager.Instance.TWTRequestFailedCallback;
    }
}
