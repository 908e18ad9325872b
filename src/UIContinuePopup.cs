/*
 * Offers a dying player a continue, bought with gems or a video, before a six-second countdown
 * runs out. The gem price grows with each continue already used. The video option is offered only
 * for the first continue. Either purchase stops the timer and switches to a ready state whose
 * button leads to ContinueGame. If the timer expires, or the player closes the popup, ClosePopup
 * accepts the death, unpauses the replay and destroys the popup.
 */
using UnityEngine;
using System.Collections;

public class UIContinuePopup : MonoBehaviour 
{
    /// <summary>
    /// Base price per continue. The actual cost is this times the number of continues used plus
    /// one.
    /// </summary>
    private const int GEM_COST = 100;

    #region Exposed Fields
    [SerializeField]
    private GameObject _gemButton;

    [SerializeField]
    private GameObject _videoButton;

    [SerializeField]
    private GameObject _readyButton;

    [SerializeField]
    private GameObject _closeButton;

    [SerializeField]
    private UILabel _statusMessage;

    [SerializeField]
    private UILabel _timerLabel;

    [SerializeField]
    private UILabel _gemLabel;

    [SerializeField]
    private UILabel _titleLabel;

    [SerializeField]
    private TweenScale _scaleTween;
    #endregion
    #region Private Fields
    private bool _timerRunning = true;

    /// <summary>
    /// Countdown in seconds. It drives both the label and the automatic close.
    /// </summary>
    private float _popupTimer = 6.0f;

    /// <summary>
    /// Set by ClosePopup so the timer cannot trigger a second close in the same frame.
    /// </summary>
    private bool _clicked;
    private int _currentGemCost;
    #endregion

    #region Unity Callbacks
    private void Awake()
    {
        // E.g. with no continues used the cost is 100, and after one it is 200.
        _currentGemCost = GEM_COST * (LocalPlayer.Instance.ContinuesUsed + 1);
        _gemLabel.text = _currentGemCost.ToString();
        if (LocalPlayer.Instance.ContinuesUsed >= 1)
        {
            _videoButton.SetActive(false);
        }
    }
    private void Update()
    {
        if (_timerRunning)
        {
            _popupTimer -= Time.deltaTime;

            // Shows the rounded remaining time, e.g. 5.6 shows as 6.
            _timerLabel.text = Mathf.RoundToInt(_popupTimer).ToString();

            if (_popupTimer <= 0 && !_clicked)
            {
                ClosePopup();
            }
        }
    }
    #endregion

    #region External Calls

    public void GemsContinue()
    {
        if (Interface.Instance.GemScore < _currentGemCost)
        {
            _statusMessage.enabled = true;
            _statusMessage.text = Language.Get(Enums.TextKeys.SHOP_NOT_ENOUGH.ToString());
        }
        else
        {
            // Stops the timer before charging, so the countdown cannot close the popup after
            // payment.
            _timerRunning = false;
            Interface.Instance.GemScore -= _currentGemCost;
            SwitchToReady();
        }
    }

    public void VideoContinue()
    {
        StartCoroutine(BuyWithVideo());
    }

    public void ClosePopup()
    {
        // This is the decline path. The death goes through and the replay resumes.
        LocalPlayer.Instance.ContinueDeath();
        ReplayPlayer.Instance.UnPause();
        _clicked = true;

        if (EventManager.OnUIButtonClicked != null)
            EventManager.OnUIButtonClicked(UIButtonType.ClosePopup);

        Destroy(gameObject);
    }

    /// <summary>
    /// Respawns the player, then plays the scale tween backward to animate the popup out.
    /// </summary>
    public void ContinueGame()
    {
        LocalPlayer.Instance.RespawnPlayer();
        _scaleTween.PlayReverse();
    }
    #endregion

    #region Internal Methods
    /// <summary>
    /// Waits while an ad is playing, then treats the continue as earned. It does not start the ad
    /// itself. Without a network, the timer keeps running and the popup stays open.
    /// </summary>
    private IEnumerator BuyWithVideo()
    {
        if (Interface.Instance.NetworkReachable)
        {
            _timerRunning = false;
            while (SkyVuAdManager.Instance.PlayingAd)
            {
                yield return null;
            }
            SwitchToReady();
        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5F, 0, 0), Quaternion.identity);
        }
    }

    private void SwitchToReady()
    {
        _timerLabel.enabled = false;
        _gemButton.SetActive(false);
        _videoButton.SetActive(false);
        _closeButton.SetActive(false);
        _titleLabel.text = Language.Get(Enums.TextKeys.CONTINUE_READY.ToString());
        _readyButton.SetActive(true);
    }
    #endregion
}
