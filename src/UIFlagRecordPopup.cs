/*
 * Runs the popup that posts a recorded run, paid with gems or a video, or free if the last free
 * post was over 48 hours ago or the submit tutorial is active. Posting requires network access and
 * a signed-in user. If no user is present, it logs in first and waits for focus to return before
 * posting. WaitForPost saves the run, charges gems when chosen and raises OnSuccessfulPost. It
 * then replaces the popup with an instructions or congratulations prefab and records the time of a
 * free post.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIFlagRecordPopup : MonoBehaviour
{
    [SerializeField]
    private UILabel _statusMessage;

    [SerializeField]
    private int _gemCost = 100;

    [SerializeField]
    private GameObject _buyWithGems;

    [SerializeField]
    private GameObject _buyWithVideo;
    [SerializeField]
    private GameObject _congratsPrefab;
    [SerializeField]
    private GameObject _instructionsPrefab;

    [SerializeField]
    private UIButton _exitButtonCollider;
    [SerializeField]
    private UIButton _backgroundCollider;

    /// <summary>
    /// When true, the gem button posts without charging.
    /// </summary>
    private bool _isFlagFree = false;
    /// <summary>
    /// Decides whether WaitForPost deducts _gemCost. It is set just before each posting path.
    /// </summary>
    private bool _payWithGems = false;

    public Action OnSuccessfulPost;
    private void Awake()
    {
        // LastFreeRunPost holds DateTime ticks. A stored value of 0 means the year 1, so the post
        // counts as free.
        DateTime lastPost = new DateTime(Interface.Instance.LastFreeRunPost);
        TimeSpan difference = DateTime.Now.Subtract(lastPost);
        // E.g. a last free post 50 hours ago makes this one free, while 30 hours ago does not.
        if (difference.TotalHours > 48.0f || Interface.Instance.CurrentGameState == Enums.GameState.SubmitRunTutorial)
        {
            _isFlagFree = true;
            _buyWithGems.GetComponentInChildren<UILabel>().text = Language.Get(Enums.TextKeys.FLAG_POPUP_FREE.ToString());
            // Drops the button's anchor and zeroes its x so the single free button sits centred.
            _buyWithGems.GetComponent<UISprite>().SetAnchor((Transform)null);
            _buyWithGems.transform.localPosition = new Vector3(0, _buyWithGems.transform.localPosition.y, _buyWithGems.transform.localPosition.z);
            _buyWithVideo.SetActive(false);
        }

        // This check runs after the free check, so a low score hides both buttons even when
        // posting is free.
        if (Interface.Instance.Score < Interface.Instance.MinimumScoreToPost)
        {
            _statusMessage.enabled = true;
            _statusMessage.text = Language.Get(Enums.TextKeys.FLAG_POPUP_ERROR_SCORE.ToString());
            _buyWithGems.SetActive(false);
            _buyWithVideo.SetActive(false);
        }
    }

    private void Start()
    {
        if (Interface.Instance.ShowSubmitTutorial)
        {
            // The gem button is the tutorial's target, and the other three buttons are passed
            // alongside it.
            EventManager.OnAdvanceSubmitTutorial(_buyWithGems, new UIButton[] { _buyWithVideo.GetComponent<UIButton>(), _exitButtonCollider, _backgroundCollider }, null);
        }
    }
    
    public void ClickBuyWithGems()
	{
        if(!_isFlagFree && Interface.Instance.GemScore < _gemCost)
        {
            _statusMessage.enabled = true;

            _statusMessage.text = Language.Get(Enums.TextKeys.FLAG_POPUP_ERROR_GEMS.ToString());
        }
        else
        {
            // A free post never charges, even when the player has enough gems.
            _payWithGems = !_isFlagFree;
            PostRecord();
        }
	}

    public void ClickBuyWithVideo()
	{
        _payWithGems = false;
        StartCoroutine(BuyWithVideo());
	}

    /// <summary>
    /// Waits for any playing ad to finish, then posts. It does not start an ad.
    /// </summary>
    private IEnumerator BuyWithVideo()
    {
        if (Interface.Instance.NetworkReachable)
        {
            while (SkyVuAdManager.Instance.PlayingAd)
            {
                yield return null;
            }
            PostRecord();
        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5F, 0, 0), Quaternion.identity);
        }
	}

    private void PostRecord()
    {
        if (Interface.Instance.NetworkReachable)
        {
            _statusMessage.enabled = true;
            _statusMessage.text = Language.Get(Enums.TextKeys.FLAG_POPUP_POSTING.ToString());
            // With no current user, a valid session only needs user info fetched. Otherwise a full
            // login is started. In both cases WaitForLogin decides whether to post.
            if (Parse.ParseUser.CurrentUser == null)
            {
                if (FacebookCombo.isSessionValid())
                {
                    SkyVuLoginManager.Instance.FetchUserInfo();
                    StartCoroutine(WaitForLogin());
                }
                else
                {
                    SkyVuLoginManager.Instance.Login();
                    StartCoroutine(WaitForLogin());
                }
            }
            else
            {
                StartCoroutine(WaitForPost());
            }
        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5F, 0, 0), Quaternion.identity);
        }
    }

    IEnumerator WaitForLogin()
	{
        yield return null;
		while (SocialMediaManager.Instance.OtherAppFocus)
		{
			yield return null;
		}
		// Either a signed-in user or a valid session is enough to go on to posting.
		if (Parse.ParseUser.CurrentUser != null || FacebookCombo.isSessionValid())
        {
            StartCoroutine(WaitForPost());
        }
        else
        {
            FlurryCombo.Instance.LogEvent("Facebook_Login_Cancelled");

            UpsightManager.CustomEvent("Cancelled", "Social_Media", st2: "Facebook", st3: "Login");
        }            
	}

    /// <summary>
    /// Gems are deducted here without rechecking the balance. For a gem purchase, the check was
    /// made on click.
    /// </summary>
    IEnumerator WaitForPost()
    {
        ReplayRecorder.Instance.SaveRunToCache();
        if (_payWithGems)
            Interface.Instance.GemScore -= _gemCost;
        // Waits a frame after saving before notifying listeners.
        yield return null;
        if (OnSuccessfulPost != null)
            OnSuccessfulPost();
        // DestroyObject is deferred, so the rest of this method still runs this frame.
        DestroyObject(gameObject);
        if (Interface.Instance.ShowSubmitTutorial)
        {
            Instantiate(_instructionsPrefab,new Vector3(-50.5F, 0, 0),Quaternion.identity);
        }
        else
        {
            Instantiate(_congratsPrefab,new Vector3(-50.5F, 0, 0),Quaternion.identity);
        }
        // Only free posts restart the 48-hour window.
        if (_isFlagFree)
        {
            Interface.Instance.LastFreeRunPost = DateTime.Now.Ticks;
        }
    }
}
