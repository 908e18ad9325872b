/*
 * Runs the game's social layer as one persistent singleton: it unlocks Play Game Services
 * achievements, uploads and reconciles the player's leaderboard score, fills the in-game friends
 * board, and posts a screenshot tweet. Achievement unlocks are recorded in PlayerPrefs under
 * per-user keys so each one is sent only once, and under bare ID keys so unlocks earned while
 * signed out are replayed after authentication. Score upload is a callback chain: load scores,
 * compare them with the local high score, submit if needed, then reload. Every flow that opens
 * another app or dialog starts a focus wait, and its completion or failure callback clears
 * OtherAppFocus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Prime31;

/// <summary>
/// Lives as the single Instance; every Play Game Services result arrives through the GPGManager
/// events subscribed in Awake, and the Twitter results arrive through the public TWT callback
/// methods.
/// </summary>
public class SocialMediaManager : MonoBehaviour {
	//Prime 31
	private string[] _bragMessageBegin = { "Took a spike to the knee at ", "About a week ago, play with us then we Tweetin. Died at ", "\"99 problems\" and Spike ", "\"I've got one more one more problem\" at spike #" };
	/// <summary>
	/// Paired with _bragMessageBegin by index, so both arrays must keep the same length;
	/// TWTPostPicture picks one index and puts the score between the two parts.
	/// </summary>
	private string[] _bragMessageEnd = { "! #TrumpRun challenge ", "! #GOAT #TrumpRun ", " is one of them! #TrumpRun free ", "! #TrumpRun " };
	/// <summary>
	/// Used instead of the begin/end pair when a replay is in Play mode, and carries no score.
	/// </summary>
	private string[] _bragChallengeMode = { "Race with me in #TrumpRun Challenge Mode!", "Eat my dust in Challenge Mode #TrumpRun", "You'll never beat my score in #TrumpRun Challenge Mode!" };
	//TwitterCombo
	private const string _twitterAPIKey = "YOUR_TWITTER_API_KEY";
	private const string _twitterAPISecret = "YOUR_TWITTER_API_SECRET";
	private const string _landingPage = "http://goo.gl/bwfkn7";
	private const string _goatLogo = "http://goatcdn.example/g/goat_icon.png";
	private const int _picTwitterLength = 26; //23 for image and 3 spaces (re-evaluate if we post a lot of text and a pic)
	
	[SerializeField]
	private int _numFriendsToGet;
	[SerializeField]
	private GameObject _gcUseApp;

	/// <summary>
	/// True while a leaderboard load is only a comparison of the server score with the local high
	/// score; LoadScoresSucceeded then clears it and skips filling the board.
	/// </summary>
	private bool _checkForHigherScore = false;
	private string _googleUserID = string.Empty;
    private string _gcPlayerID = string.Empty;

    /// <summary>
    /// Shared between GPGLoadProfilePics and GPGPopulateLeaderboard; it holds the most recent
    /// request, which works because the pictures are fetched one at a time.
    /// </summary>
    private WWW profilePic;

	private string _debugMsg = string.Empty;
	private List<object> _fbScores;

	private int _maxCharactersWithPic;

	//TWT
	private Texture2D tex;

	private Dictionary<string, object> _grantedPermissions = new Dictionary<string, object>();

	//Google Play Services
	public bool LeaderboardLoaded = false;
	/// <summary>
	/// Both enum values map to the same leaderboard ID, so either one reads and writes the same
	/// board.
	/// </summary>
	private Dictionary<Leaderboard, string> _leaderboardIDs = new Dictionary<Leaderboard, string> { { Leaderboard.GPGTopMountainGoats, "CgkIv_nvptUFEAIQKA" }, 
											{ Leaderboard.GCTopMountainGoats, "CgkIv_nvptUFEAIQKA" } 
	};
	private Dictionary<Achievement, string> _miscAchievements = new Dictionary<Achievement, string> { { Achievement.LocalGoatHero, "CgkIv_nvptUFEAIQGg" },
		                                          { Achievement.ThatsAllSheGoat, "CgkIv_nvptUFEAIQGw" },
												  { Achievement.MilkingYourself, "CgkIv_nvptUFEAIQGQ" },
												  { Achievement.ToInfinityAndTheLawn, "CgkIv_nvptUFEAIQEQ" },
												  { Achievement.AintNobodyGoatTimeForDat, "CgkIv_nvptUFEAIQFw" },
												  { Achievement.GoatsGoneWild, "CgkIv_nvptUFEAIQFg" },
												  { Achievement.TheyAlmostGoatMe, "CgkIv_nvptUFEAIQGA" },
												  { Achievement.BrokebackMountainGoat, "CgkIv_nvptUFEAIQFQ" },
												  { Achievement.WhateverFloatsYourGoat, "CgkIv_nvptUFEAIQEA" },
												  { Achievement.YoureGoingToGoFarKid, "CgkIv_nvptUFEAIQDQ" },
												  { Achievement.NoOneGoatShouldHaveAllThatPowa, "CgkIv_nvptUFEAIQHw" },
												  { Achievement.SocialGoat, "CgkIv_nvptUFEAIQHA" },
												  { Achievement.GoaterDone, "CgkIv_nvptUFEAIQHQ" },
												  { Achievement.DairyFarmer, "CgkIv_nvptUFEAIQHg" },
                                                  { Achievement.Motorgoated, "CgkIv_nvptUFEAIQIA" },
                                                  { Achievement.LosingYourWool, "CgkIv_nvptUFEAIQIQ"}};
    /// <summary>
    /// Keyed by the DeathType name; several death types share one ID, so any of them unlocks that
    /// same achievement.
    /// </summary>
    private Dictionary<string, string> _deathAchievements = new Dictionary<string, string> { { DeathType.KillFall.ToString(), "CgkIv_nvptUFEAIQDg" }, 
												  { DeathType.KillFloor.ToString(), "CgkIv_nvptUFEAIQDw" }, 
												  { DeathType.KillLeft.ToString(), "CgkIv_nvptUFEAIQDw" }, 
												  { DeathType.KillCeiling.ToString(), "CgkIv_nvptUFEAIQDw" }, 
												  { DeathType.KillNightFloor.ToString(), "CgkIv_nvptUFEAIQEg" }, 
												  { DeathType.KillNightCeiling.ToString(), "CgkIv_nvptUFEAIQEw" }, 
												  { DeathType.KillNightDoubleLeft.ToString(), "CgkIv_nvptUFEAIQFA" }, 
												  { DeathType.KillNightDoubleRight.ToString(), "CgkIv_nvptUFEAIQFA" }
                                               };
	/// <summary>
	/// Keyed by an exact score threshold; CheckForPointAchievement needs an exact key match, while
	/// CheckIncrementalScoreForAchievement unlocks every threshold at or below the score.
	/// </summary>
	private Dictionary<int, string> _scoreAchievements = new Dictionary<int, string> { { 5, "CgkIv_nvptUFEAIQAA" },
												  { 10, "CgkIv_nvptUFEAIQAQ" },
												  { 20, "CgkIv_nvptUFEAIQAg" },
												  { 30, "CgkIv_nvptUFEAIQAw" },
												  { 40, "CgkIv_nvptUFEAIQBA" },
												  { 50, "CgkIv_nvptUFEAIQBQ" },
												  { 60, "CgkIv_nvptUFEAIQBg" },
												  { 70, "CgkIv_nvptUFEAIQBw" },
												  { 80, "CgkIv_nvptUFEAIQCA" },
												  { 90, "CgkIv_nvptUFEAIQCQ" },
												  { 100, "CgkIv_nvptUFEAIQCg" },
												  { 200, "CgkIv_nvptUFEAIQCw" },
												  { 300, "CgkIv_nvptUFEAIQDA" }};
	/// <summary>
	/// Keyed by the exact gem count that unlocks each achievement; counts in between unlock
	/// nothing.
	/// </summary>
	private Dictionary<int, string> _gemCollectAchievements = new Dictionary<int, string> { { 100, "CgkIv_nvptUFEAIQIg" },
												  { 250, "CgkIv_nvptUFEAIQIw" },
												  { 1000, "CgkIv_nvptUFEAIQJA" },
												  { 2500, "CgkIv_nvptUFEAIQJQ" }
												};
	private Dictionary<int, string> _gemHoardAchievements = new Dictionary<int, string> { { 1000, "CgkIv_nvptUFEAIQJg" } };

	/// <summary>
	/// Stored per Google user ID and -1 when missing, so the first threshold reached is always
	/// higher than the stored value.
	/// </summary>
	private int _highestAchievementScore {
		get { return PlayerPrefs.GetInt(_googleUserID + "HighestAchievementScore", -1); }
		set { PlayerPrefs.SetInt(_googleUserID + "HighestAchievementScore", value); }
	}

	/// <summary>
	/// Per-user 0/1 flag set by SubmitScoreSucceeded; once it is 1, uploads compare with the server
	/// first instead of submitting straight away.
	/// </summary>
	private int _uploadedFirstScore {
		get { return PlayerPrefs.GetInt(_googleUserID + "uploadedFirstScore", 0); }
		set { PlayerPrefs.SetInt(_googleUserID + "uploadedFirstScore", value); }
	}

	public static SocialMediaManager Instance {
		get;
		private set;
	}

	/// <summary>
	/// Only these misc achievements are replayed from PlayerPrefs after sign-in; each must also be
	/// a key in _miscAchievements, or an error is logged.
	/// </summary>
	private List<Achievement> _unlockedOffline = new List<Achievement> { Achievement.SocialGoat, Achievement.GoaterDone, Achievement.DairyFarmer };

	public string DebugMsg {
		get { return _debugMsg; }
		set { _debugMsg = value; }
	}
	
	public Dictionary<string, object> GrantedPermissions {
		get { return _grantedPermissions; }
	}

	/// <summary>
	/// Saved under one global key rather than per user, as 1 for true and 0 for false.
	/// </summary>
	public bool TriedAuthenticatingGameCenter {
		get { return PlayerPrefs.GetInt("GCAuthTry", 0) == 1; }
		set { PlayerPrefs.SetInt("GCAuthTry", value ? 1 : 0); }
	}

	/// <summary>
	/// Cleared by every login, share and authentication callback; StartOtherAppFocus starts a new
	/// wait only while it is false.
	/// </summary>
	public bool OtherAppFocus {
		get;
		set;
	}		

	public GameObject GcUseApp {
		get { return _gcUseApp; }
	}

	/// <summary>
	/// Objects whose Renderers and NGUI UIWidgets TakeScreenshot disables for the captured frame.
	/// </summary>
	public List<GameObject> HideForScreenshot {
		get;
		set;
	}

	public string UserID {
		get {
			return _googleUserID;
		}
	}

	/// <summary>
	/// A second copy destroys itself and returns before anything else runs, so the events are never
	/// subscribed twice and the Twitter plugin is not initialised twice.
	/// </summary>
	void Awake() {
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;

		DontDestroyOnLoad(gameObject);

		// Allocated once at the screen size at startup and reused by every screenshot.
		tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

		HideForScreenshot = new List<GameObject>();

		TwitterCombo.init(_twitterAPIKey, _twitterAPISecret);

		AddEventListeners();
		// When a session already exists, authenticating again raises AuthenticationSucceeded,
		// which fills _googleUserID and replays offline unlocks.
		if(PlayGameServices.isSignedIn()) {
			GPGAuthenticate ();
		}

	}

	/// <summary>
	/// Every handler is subscribed here once; LoadScoresAfterSubmission is the one exception and is
	/// added and removed per submission instead.
	/// </summary>
	void AddEventListeners() {
	GPGManager.authenticationSucceededEvent += AuthenticationSucceeded;
		GPGManager.authenticationFailedEvent += AuthenticationFailed;
		GPGManager.userSignedOutEvent += GPGUserSignedOut;
		GPGManager.licenseCheckFailedEvent += LicenseCheckFailed;
		GPGManager.profileImageLoadedAtPathEvent += ProfileImageLoadedAtPath;
		GPGManager.finishedSharingEvent += FinishedSharing;
		GPGManager.unlockAchievementFailedEvent += UnlockAchievementFailed;
		GPGManager.unlockAchievementSucceededEvent += UnlockAchievementSucceeded;
		GPGManager.incrementAchievementFailedEvent += IncrementAchievementFailed;
		GPGManager.incrementAchievementSucceededEvent += IncrementAchievementSucceeded;
		GPGManager.revealAchievementFailedEvent += RevealAchievementFailed;
		GPGManager.revealAchievementSucceededEvent += RevealAchievementSucceeded;
		GPGManager.submitScoreFailedEvent += SubmitScoreFailed;
		GPGManager.submitScoreSucceededEvent += SubmitScoreSucceeded;
		GPGManager.loadScoresFailedEvent += LoadScoresFailed;
		GPGManager.loadScoresSucceededEvent += LoadScoresSucceeded;
	}

	void SetInit() {
	}

	/// <summary>
	/// Stops game time while the game is hidden and resumes at normal speed when it is shown again.
	/// </summary>
	private void OnHideUnity(bool isGameShown) {
		if (!isGameShown) {
			Time.timeScale = 0.0f;
		} else {
			Time.timeScale = 1.0f;
		}
	}

	public void UnlockAchievement(Achievement achieve, bool gpgShowAchievements = true, bool saveLocally = false) {
			GPGUnlockAchievement(achieve, gpgShowAchievements, saveLocally);
	}

	public void UnlockAchievement(string achievementID, bool gpgShowAchievements = true, bool saveLocally = false) {
		GPGUnlockAchievement(achievementID, gpgShowAchievements, saveLocally);
	}

	public void IncrementAchievement(Achievement achieve, int numSteps, float percentDone) {
		GPGIncrementAchievement(achieve, numSteps);
	}

	public void IncrementAchievement(string achievementID, int numSteps, float percentDone) {
		GPGIncrementAchievement(achievementID, numSteps);
	}

	/// <summary>
	/// Runs right after sign-in, once _googleUserID is set, so the per-user "already sent" keys
	/// that GPGUnlockAchievement checks belong to the right player.
	/// </summary>
	void CheckForOfflineAchievements() {
		CheckPlayerPrefsAchievements(new Dictionary<int, string>[] { _scoreAchievements, _gemCollectAchievements, _gemHoardAchievements });
		foreach(Achievement achieve in _unlockedOffline) {
			if(_miscAchievements.ContainsKey(achieve)) {
				if (PlayerPrefs.GetInt(_miscAchievements[achieve]) == 1) {
					UnlockAchievement(achieve, false);
				} }
			else Debug.LogError("Checking for misc Achievement, but it's not in the Dictionary");
		}

	}

	/// <summary>
	/// A value of 1 under a bare achievement ID means it was earned with saveLocally; it is
	/// replayed without the achievements popup.
	/// </summary>
	void CheckPlayerPrefsAchievements(params Dictionary<int, string>[] achievementDict) {
		foreach(Dictionary<int, string> dic in achievementDict) {
			foreach(KeyValuePair<int, string> keyValue in dic) {
				if (PlayerPrefs.GetInt(keyValue.Value, 0) == 1) {
					UnlockAchievement(keyValue.Value, false);
				}
			}
		}
	}

	/// <summary>
	/// Unlocks every threshold the score reaches; for example, 45 unlocks 5, 10, 20, 30 and 40.
	/// _highestAchievementScore is overwritten with each threshold it passes.
	/// </summary>
	void CheckIncrementalScoreForAchievement(int score) {
		foreach (KeyValuePair<int, string> keyValue in _scoreAchievements) {
			if(score >= keyValue.Key) { 
				_highestAchievementScore = keyValue.Key;
				UnlockAchievement(keyValue.Value, false);
			}
		}
	}
	/// <summary>
	/// Works only on an exact threshold above the stored best; with a stored 10, a score of 20
	/// unlocks and stores 20, while 25 does nothing. The unlock is also saved locally for later
	/// replay.
	/// </summary>
	public void CheckForPointAchievement(int score) {
		if(score > _highestAchievementScore && _scoreAchievements.ContainsKey(score)) {
			UnlockAchievement(_scoreAchievements[score], true, true);
			_highestAchievementScore = score;
		}
	}

	/// <summary>
	/// Shows the achievements popup and does not save locally, so a death-type unlock made while
	/// signed out is not replayed.
	/// </summary>
	public void CheckForDeathTypeAchievement(DeathType death) {
		if(_deathAchievements.ContainsKey(death.ToString())) {
			UnlockAchievement(_deathAchievements[death.ToString()]);
		}
	}

	/// <summary>
	/// Unlocks only when the count equals a key, and saves it locally for replay after sign-in.
	/// </summary>
	public void CheckForGemCollectAchievement(int gemsCollected) {
		if(_gemCollectAchievements.ContainsKey(gemsCollected)) {
			UnlockAchievement(_gemCollectAchievements[gemsCollected], true, true);
		}
	}
	/// <summary>
	/// Same exact-match rule as the gem collect check, using the hoard table.
	/// </summary>
	public void CheckForGemHoardAcheivement(int gemsHoarded) {
		if(_gemHoardAchievements.ContainsKey(gemsHoarded)) {
			UnlockAchievement(_gemHoardAchievements[gemsHoarded], true, true);
		}
	}
	/// <summary>
	/// Hides the listed objects, captures the next rendered frame into tex, then shows them again;
	/// callers must yield on it so tex is filled before they use it.
	/// </summary>
	public IEnumerator TakeScreenshot() {
		foreach (GameObject go in HideForScreenshot) {
			Renderer[] goRenderers = go.GetComponentsInChildren<Renderer>();
			foreach(Renderer rend in goRenderers) {
				rend.enabled = false;
			}
			UIWidget[] goUIWidget = go.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget rend in goUIWidget) {
				rend.enabled = false;
			}
		}
		// ReadPixels must run after rendering has finished, or it would read an incomplete frame.
		yield return new WaitForEndOfFrame();
		tex.ReadPixels(new Rect(0.0f, 0.0f, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		// Waits one more frame before restoring the objects, so the frame that was read never
		// includes them.
		yield return null;
		foreach (GameObject go in HideForScreenshot) {
			Renderer[] goRenderers = go.GetComponentsInChildren<Renderer>();
			foreach(Renderer rend in goRenderers) {
				rend.enabled = true;
			}
			UIWidget[] goUIWidget = go.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget rend in goUIWidget) {
				rend.enabled = true;
			}
		}
	
	}

	public void TWTLogin() {
		StartOtherAppFocus();
		FlurryCombo.Instance.LogEvent("twitter_login_begin");
		UpsightManager.CustomEvent("Begin", "Social_Media", null, "Twitter", "Login");
		TwitterCombo.showLoginDialog();
	}

	/// <summary>
	/// Steps run in order: log the share, start the focus wait, capture and save the screenshot,
	/// build a message, let the player edit it in the keyboard, then shorten it and post it with
	/// the image path.
	/// </summary>
	public IEnumerator TWTPostPicture() {
		UpsightManager.CustomEvent("Begin", "Social_Media", null, "Twitter", "Share");
		FlurryCombo.Instance.LogEvent("share_Twitter_begin");
		StartOtherAppFocus();
		yield return StartCoroutine(TakeScreenshot());
		string screenshotPath = ScreenShotName();
		// The screenshot always goes to the same file, so each share overwrites the previous
		// image.
		File.WriteAllBytes(screenshotPath, tex.EncodeToPNG());
		string tweet;
		// Challenge replays get a message without a score; normal runs get a begin/end pair around
		// the current score.
		if(ReplayManager.Instance.Mode == ReplayMode.Play) {
			int randMessage = Random.Range(0, _bragChallengeMode.Length);
			tweet = _bragChallengeMode[randMessage];
		}else {
			int randMessage = Random.Range(0, _bragMessageBegin.Length);
			// The same random index is used for both arrays, which keeps each opening matched with
			// its own ending.
			tweet = _bragMessageBegin[randMessage] + Interface.Instance.Score.ToString() + _bragMessageEnd[randMessage];
		}
		// Opens the keyboard already holding the message, so the player can edit it or cancel.
		TouchScreenKeyboard keyboard = new TouchScreenKeyboard(tweet, TouchScreenKeyboardType.Default, true, true, false, false, string.Empty);
		_maxCharactersWithPic = 140 - _picTwitterLength;
		yield return null;
		// Waits until the keyboard has actually shown before watching for it to close; otherwise
		// the check on active could end before the keyboard opens.
		while(!TouchScreenKeyboard.visible) {
			yield return null;
		}
		while(keyboard.active) {
			yield return null;
		}
		if(keyboard.wasCanceled) {
			FlurryCombo.Instance.LogEvent("twitter_share_cancelled");
			UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Twitter", "Share");
			OtherAppFocus = false;
		}else {
			tweet = keyboard.text;
			// Counts how far the text, plus one space and the landing page, goes over the limit
			// left after the picture; for a 100-character message and a 20-character landing page,
			// 100 + 20 + 1 - 114 = 7.
			int extraChars = tweet.Length + _landingPage.Length + 1 - _maxCharactersWithPic;
			if(extraChars > 0) {
				StringBuilder newTweet = new StringBuilder(tweet);
				// Removes extraChars characters that end just before the last character; in the
				// example, the 7 characters from index 92 go and the final character stays.
				newTweet.Remove(tweet.Length - extraChars - 1, extraChars);
				tweet = newTweet.ToString();
			}
			tweet = tweet + " " + _landingPage;
			// Posts only when the finished tweet fits the 140-character limit; otherwise it logs
			// an error and ends the share.
			if(tweet.Length <= 140) {
				TwitterCombo.postStatusUpdate(tweet, screenshotPath);
			}else {
				Debug.LogError("Tweet failed: too long.");
				OtherAppFocus = false;
				yield break;
			}
		}
	}

	public void TWTLoginSucceededCallback(string username) {
		FlurryCombo.Instance.LogEvent("twitter_login_complete");
		UpsightManager.CustomEvent("Completed", "Social_Media", null, "Twitter", "Login");
		OtherAppFocus = false;
		Debug.LogWarning("Twitter Login Complete!");
	}
	
	public void TWTLoginFailedCallback(string error) {
		FlurryCombo.Instance.LogEvent("twitter_login_error");
		LogUpsightError(error, "Twitter", "Login");
		OtherAppFocus = false;
		Debug.LogWarning("Twitter Login Error : " + error);
	}
	
	/// <summary>
	/// Analytics and the reward run only when a TwitterPostScore is present; the focus wait is
	/// cleared in every case.
	/// </summary>
	public void TWTRequestSucceededCallback(object result) {
		if(TwitterPostScore.Instance != null) {
			FlurryCombo.Instance.LogEvent("twitter_share_complete");
			UpsightManager.CustomEvent("Completed", "Social_Media", null, "Twitter", "Share");
			// Clicked makes the flying animation and the achievement happen only once for that
			// TwitterPostScore.
			if(!TwitterPostScore.Instance.Clicked) {
				TwitterPostScore.Instance.PlayFlyingAnimation();
				TwitterPostScore.Instance.Clicked = true;
				Instance.GPGUnlockAchievement(Achievement.ThatsAllSheGoat);
			}
		}
		OtherAppFocus = false;
	}
	public void TWTRequestFailedCallback(string error) {
		FlurryCombo.Instance.LogEvent("twitter_share_error");
		LogUpsightError(error, "Twitter", "Share");
		OtherAppFocus = false;
	}

	public void GPGAuthenticate() {
		StartOtherAppFocus();
		PlayGameServices.authenticate();
	}
	/// <summary>
	/// First upload: unlock the score thresholds and submit directly. Later uploads: load the
	/// leaderboard so that LoadScoresSucceeded compares the scores and submits only when the local
	/// high score is greater.
	/// </summary>
	public void GPGUploadScore(Leaderboard leaderboard, long score) {
		if(PlayGameServices.isSignedIn()) {
			// Set on every upload, so the next load result knows whether it is a comparison or a
			// request to fill the board.
			_checkForHigherScore = _uploadedFirstScore == 1;
			if(_checkForHigherScore) {
				PlayGameServices.loadScoresForLeaderboard(_leaderboardIDs[leaderboard], GPGLeaderboardTimeScope.AllTime, true, true);
			}else {
				// The cast to int assumes the score fits the achievement table's int range.
				CheckIncrementalScoreForAchievement((int)score);
				PlayGameServices.submitScore(_leaderboardIDs[leaderboard], score);
			}
		}
	}
	public void GPGUploadScore(string leaderboardID, long score) {
		if(PlayGameServices.isSignedIn()) {
			_checkForHigherScore = _uploadedFirstScore == 1;
			if(_checkForHigherScore) {
				PlayGameServices.loadScoresForLeaderboard(leaderboardID, GPGLeaderboardTimeScope.AllTime, true, true);
			}else {
				CheckIncrementalScoreForAchievement((int)score);
				PlayGameServices.submitScore(leaderboardID, score);
			}
		}
	}
	public void GPGLoadLeaderboardScores(Leaderboard leaderboardID, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow) {
		PlayGameServices.loadScoresForLeaderboard(_leaderboardIDs[leaderboardID], timeScope, isSocial, personalWindow);
	}
	
	public void GPGShowLeaderboard(string leaderboardID, GPGLeaderboardTimeScope timeScope = GPGLeaderboardTimeScope.AllTime) {
		PlayGameServices.showLeaderboard(leaderboardID, timeScope);
	}

	public void GPGShowLeaderboard(Leaderboard leaderboard, GPGLeaderboardTimeScope timeScope = GPGLeaderboardTimeScope.AllTime) {
		PlayGameServices.showLeaderboard(_leaderboardIDs[leaderboard], timeScope);
	}
	void GPGIncrementAchievement(Achievement achieve, int numSteps) {
		if(PlayGameServices.isSignedIn()) {
			if(_miscAchievements.ContainsKey(achieve)) {
				PlayGameServices.incrementAchievement(_miscAchievements[achieve], numSteps);
			}else Debug.LogError("Achievement enum not in dictionary.");
		}
	}

	void GPGIncrementAchievement(string achievementID, int numSteps) {
		if(PlayGameServices.isSignedIn()) {
			PlayGameServices.incrementAchievement(achievementID, numSteps);
		}
	}

	/// <summary>
	/// The key made of user ID and achievement ID marks the unlock as already sent, so each one
	/// reaches the service at most once per user, whatever the result of the request.
	/// </summary>
	void GPGUnlockAchievement(string achievementID, bool showAchievements = true, bool saveLocally = false) {
		if(PlayGameServices.isSignedIn()) {
			if (!PlayerPrefs.HasKey(_googleUserID + achievementID)) {
				PlayGameServices.unlockAchievement(achievementID, showAchievements);
				PlayerPrefs.SetInt(_googleUserID + achievementID, 1);
			}
		}
		// Writes the bare ID even when signed out; CheckPlayerPrefsAchievements replays it after
		// the next sign-in.
		if(saveLocally) PlayerPrefs.SetInt(achievementID, 1);
	}
	
	/// <summary>
	/// Looks the enum up in _miscAchievements by indexer, so an Achievement that is not a key
	/// throws instead of being skipped.
	/// </summary>
	void GPGUnlockAchievement(Achievement achievement, bool showAchievements = true, bool saveLocally = false) {
		if (PlayGameServices.isSignedIn()) {
			if(!PlayerPrefs.HasKey(_googleUserID + _miscAchievements[achievement])) {
				PlayGameServices.unlockAchievement(_miscAchievements[achievement], showAchievements);
				PlayerPrefs.SetInt(_googleUserID + _miscAchievements[achievement], 1);
			}
		}
		if(saveLocally) PlayerPrefs.SetInt(_miscAchievements[achievement], 1);
	}
	public void GPGShowAchievements() {
		PlayGameServices.showAchievements();
	}

	public List<GPGAchievementMetadata> GetAllAchievementMetadata() {
		return PlayGameServices.getAllAchievementMetadata();
	}
	
	#region Events

	/// <summary>
	/// Called after sign-in. It records the user ID, replays offline unlocks and, when the last
	/// state was game over with the Google board or no board shown, loads scores to fill the board.
	/// </summary>
	void AuthenticationSucceeded(string userID) {
		FlurryCombo.Instance.LogEvent("Google_Login_Completed");
		UpsightManager.CustomEvent("Completed", "Social_Media", null, "Google", "Login");
		_googleUserID = userID;
		OtherAppFocus = false;
		CheckForOfflineAchievements();
		if(Interface.Instance.LastGameState == Enums.GameState.Dead) {
			if(Interface.Instance.LastLeaderboardLoaded == "google" ||Interface.Instance.LastLeaderboardLoaded == "none") { 
				GPGLoadLeaderboardScores(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime, true, true);
			}
		}
	}
	
	/// <summary>
	/// A null error is possible here; it skips the logging but still clears the focus wait.
	/// </summary>
	void AuthenticationFailed(string error) {
		if (error != null) {
			Debug.LogError("Failed authentication in Google Play Services with this error: " + error);
			LogUpsightError (error, "Google", "Login");
		}
		OtherAppFocus = false;
	}
	
	void GPGUserSignedOut() {
		FlurryCombo.Instance.LogEvent("Google_Log_Out");
		UpsightManager.CustomEvent("Log_Out", "Social_Media", null, "Google", "Login");
	}
	
	void LicenseCheckFailed() {
	}
	void ProfileImageLoadedAtPath(string path) {
	}
	void FinishedSharing(string error) {
		if(error != null)
			Debug.LogError("Error sharing: " + error);
	}
	void UnlockAchievementFailed(string achievementID, string error) {
		Debug.LogError("Failed unlocking Achievement ID: " + achievementID + " with this error: " + error);
	}
	void UnlockAchievementSucceeded (string achievementID, bool newlyUnlocked) {
	}
	void IncrementAchievementFailed(string achievementID, string error) {
		Debug.LogError("Failed unlocking Achievement ID: " + achievementID + " with this error: " + error);
	}
	void IncrementAchievementSucceeded (string achievementID, bool newlyUnlockedORSuccess) {
	}
	void RevealAchievementFailed(string achievementID, string error) {
		Debug.LogError("Failed revealing Achievement ID: " + achievementID + " with this error: " + error);
	}
	void RevealAchievementSucceeded (string achievementID) {
	}

	void SubmitScoreFailed(string leaderboardID, string error) {
		GPGManager.submitScoreSucceededEvent -= LoadScoresAfterSubmission;
		Debug.LogError("Failed submitting score to Leaderboard ID : " + leaderboardID + " with this error: " + error );
	}
	/// <summary>
	/// Any successful submission marks this user as having uploaded, which switches later uploads
	/// to the compare-first path.
	/// </summary>
	void SubmitScoreSucceeded(string leaderboardID, Dictionary<string,object> scoreReport) {
		_uploadedFirstScore = 1;
		Utils.logObject(scoreReport);
	}
	void LoadScoresFailed(string leaderboardID, string error) {
		_checkForHigherScore = false;
		Debug.LogError("Failed loading scores from Leaderboard ID : " + leaderboardID + " with this error: " + error );
	}
	/// <summary>
	/// Reconciles the server scores with Interface's local high score. An empty result submits the
	/// local score. For the player's own entry, a lower server value is replaced by a submission
	/// and a higher one becomes the local high score. Each submission hooks
	/// LoadScoresAfterSubmission for a fresh reload.
	/// </summary>
	void LoadScoresSucceeded(List<GPGScore> scores) {
		Utils.logObject (scores);
		if(scores == null || scores.Count == 0) {
			// Subscribed for one submission only; LoadScoresAfterSubmission removes itself when it
			// runs, and SubmitScoreFailed removes it when the submission fails.
			GPGManager.submitScoreSucceededEvent += LoadScoresAfterSubmission;
			PlayGameServices.submitScore(_leaderboardIDs[Leaderboard.GPGTopMountainGoats], (long)Interface.Instance.HighScore);
			CheckIncrementalScoreForAchievement(Interface.Instance.HighScore);
			return;
		}
		foreach(var gpgscore in scores) {
			// Only the signed-in player's entry is compared; equal values change nothing.
			if(gpgscore.playerId == _googleUserID) {
				if((int)gpgscore.value < Interface.Instance.HighScore) {
					GPGManager.submitScoreSucceededEvent += LoadScoresAfterSubmission;
					PlayGameServices.submitScore(gpgscore.leaderboardId, (long)Interface.Instance.HighScore);
					CheckIncrementalScoreForAchievement(Interface.Instance.HighScore);
					return;
				}else if((int)gpgscore.value > Interface.Instance.HighScore) {
					Interface.Instance.SetHighScore((int)gpgscore.value);
					CheckIncrementalScoreForAchievement(Interface.Instance.HighScore);
				}
			}
		}
		// When a comparison load led to a submission, the early return leaves the flag set, so the
		// reload that follows only clears it and does not fill the board.
		if(_checkForHigherScore) {
			_checkForHigherScore = false;
		}
		else {
			Interface.Instance.LastLeaderboardLoaded = "google";
			if(Interface.Instance.CurrentGameState == Enums.GameState.Dead) {
				StartCoroutine(GPGPopulateLeaderboard(scores));
			}
		}
	}
	/// <summary>
	/// Unsubscribes itself first, so later submissions do not start extra reloads, then loads the
	/// scores again.
	/// </summary>
	void LoadScoresAfterSubmission(string leaderboardID, Dictionary<string,object> scoreReport) {
		Utils.logObject(scoreReport);
		GPGManager.submitScoreSucceededEvent -= LoadScoresAfterSubmission;
		GPGLoadLeaderboardScores(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime, true, true);
	}

	#endregion
	
	/// <summary>
	/// Creates the screenshots folder under persistentDataPath when it is missing and always
	/// returns the same file path.
	/// </summary>
	public string ScreenShotName() {
		if (!Directory.Exists(Application.persistentDataPath + "/screenshots")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/screenshots");
		}
		return string.Format("{0}/screenshots/flabbyBearSpikesScreen.png", Application.persistentDataPath);
	}

	/// <summary>
	/// Starts Interface's focus wait only when no wait is already running.
	/// </summary>
	public void StartOtherAppFocus() {
		if(!OtherAppFocus) 
		StartCoroutine(Interface.Instance.WaitForFocus());
	}
	/// <summary>
	/// Prefixes the error text to the Upsight event name; the two extra labels become the event's
	/// other parameters.
	/// </summary>
	void LogUpsightError(string error, string st2 = null, string st3 = null) {
        UpsightManager.CustomEvent("Error: " + error, "Social_Media", null, st2, st3);
	}

	
	/// <summary>
	/// Waits until the leaderboard UI exists, then rebuilds its Frenemies list by rank from 1 to 10
	/// and refreshes it. Each profile picture is fetched one after another before the next rank is
	/// added.
	/// </summary>
	private IEnumerator GPGPopulateLeaderboard(List<GPGScore> scores) {
    while(GoogleLeaderboard.Instance == null) {
            yield return null;
        }

		//A new Frenemies list for each load, so two loads at once don't fill the same one
        List<Frenemy> frenemies = GoogleLeaderboard.Instance.Frenemies = new List<Frenemy>();
        //Add the scores into a dictionary by Rank
        Dictionary<int, GPGScore> scoresByRank = new Dictionary<int, GPGScore>();
        foreach (GPGScore score in scores)
        {
            // A tied score takes the next free rank, because Add throws on a rank that is already there.
            int rank = (int)score.rank;
            while (scoresByRank.ContainsKey(rank)) { rank++; }
            scoresByRank.Add(rank, score);
		}

		//Fill leaderboard with at most 10 people
        for (int i = 1; i < 11; i++)
        {
			// Stops once i is greater than the number of scores. For ranks 1, 2 and 5, ranks 1 and
			// 2 are filled, i = 3 adds an empty Frenemy and i = 4 stops the loop.
			if (i >= scoresByRank.Count + 1) { break; }

            Frenemy tempFrenemy = new Frenemy();
            // A missing rank below the cutoff still adds an empty Frenemy, which keeps the later
            // slots in place.
            if (scoresByRank.ContainsKey(i))
            {
				tempFrenemy.name = scoresByRank[i].displayName;
				tempFrenemy.highScore = (int)scoresByRank[i].value;
				tempFrenemy.isPlayer = (scoresByRank[i].playerId == _googleUserID);

				// Waits for the download to finish, so profilePic belongs to this player when it
				// is checked.
				yield return StartCoroutine(GPGLoadProfilePics(scoresByRank[i].playerId));
				if (profilePic != null && profilePic.texture != null) {
					// A fresh texture is made per player; LoadImageIntoTexture resizes it to match
					// the downloaded image.
					tempFrenemy.profilePic = new Texture2D(64, 64, TextureFormat.RGB24, false);
					profilePic.LoadImageIntoTexture(tempFrenemy.profilePic as Texture2D);				
				}
			}
			frenemies.Add(tempFrenemy);
		}
		GoogleLeaderboard.Instance.RefreshFrenemies(frenemies);
        
	}

	/// <summary>
	/// Stores the request in the shared profilePic field and yields until the download completes.
	/// </summary>
	private IEnumerator GPGLoadProfilePics(string playerID) {
		string url = "http://picasaweb.google.com/data/entry/api/user/" + playerID + "?alt=json";
		profilePic = new WWW(url);
		yield return profilePic;
	}

	/// <summary>
	/// Reads entry, then gphoto$thumbnail, then $t; the casts throw if entry or the thumbnail node
	/// is missing, and only a missing $t returns an empty string.
	/// </summary>
	private string GPGGetPicURL(Dictionary<string, object> jsonResult) {
		Dictionary<string, object> entry = (Dictionary<string, object>)jsonResult["entry"];
		Dictionary<string, object> gphotoThumb = (Dictionary<string, object>)entry["gphoto$thumbnail"];
		
		object thumbResult;
		if (gphotoThumb.TryGetValue("$t", out thumbResult)) {
			string url = (string)thumbResult;
			// Swaps the size segment for Interface's avatar size; a size of 128 turns "/s64-c/"
			// into "/s128-c/".
			string s64PlusExt = url.Replace("/s64-c/", "/s" + Interface.Instance.AvatarImageSize + "-c/");
			return s64PlusExt;
		} else {
			Debug.LogError("couldn't get gphoto$thumbail");
			return string.Empty;
		}
	}
}
