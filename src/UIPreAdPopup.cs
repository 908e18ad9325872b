/*
 * Five-second countdown popup that then reverses its scale tween, plays a video ad and updates the
 * daily ad counters.
 */
using UnityEngine;

public class UIPreAdPopup : MonoBehaviour
{
	[SerializeField] private UILabel _timerLabel;
	[SerializeField] private TweenScale _scaleTween;

	private bool _startedVideo;
	private float _popupTimer = 5f;


	private void Update ()
	{
		_popupTimer -= Time.deltaTime;
		_timerLabel.text = Mathf.RoundToInt(_popupTimer).ToString();

		// _startedVideo keeps the ad from starting again as the timer keeps falling below zero.
		if (_popupTimer <= 0 && !_startedVideo)
		{
			_scaleTween.PlayReverse();
			StartVideo();
			_startedVideo = true;
		}
	}

	public void StartVideo()
	{
		SkyVuAdManager.Instance.ShowNativeXAd("EndRunVideo");
		Interface.Instance.VideosAdsShownToday++;
		Interface.Instance.NumOfRunsWithoutVideoAd = 0;
	}
}
