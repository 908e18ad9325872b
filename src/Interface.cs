/*
 * Runs one play session of the game scene as a singleton MonoBehaviour: Awake loads saved progress
 * and counters and may open the daily punch card, Start measures the camera and queues ads and
 * tutorials, and StartGame begins a run when the start or jump-tutorial event fires. During a run
 * AwardPoint raises Score and reports point and high-score events through OnGameEvent. The
 * HandleDeath coroutine then saves gems and the high score, steps through challenge, ad and
 * tutorial checks in a fixed order, and spawns the death buttons. Setting CurrentGameState is the
 * central switch: it records LastGameState, raises the matching EventManager event, and updates
 * the score labels and the full-screen collider used while Hidden. Progress lives in PlayerPrefs
 * and ObscuredPrefs under fixed keys, while a few static counters survive scene reloads within one
 * launch and decide how often ads appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// this script handles the interface of the game (not including HUD items).
/// </summary>
public class Interface : MonoBehaviour
{
    #region Serialized Variables

    // urls for store and rate.
    public const string iOSAppID = "IOS_APP_ID_PLACEHOLDER";

    public GameObject bg1, bg2;

    //The amount of time in seconds that the game will wait to display the native ad before timing out
    public const float AD_TIMEOUT = 8.0f;

    /// <summary>
    /// Cap on rewarded video ads per day, compared with the DailyVideoAdsShown count, which
    /// CheckPunchCard sets back to 0 whenever the punch card opens.
    /// </summary>
    private const int MAX_VIDEO_ADS_PER_DAY = 2;

    /// <summary>
    /// Objects that StartGame destroys when a run begins; also exposed through DestroyOnStart.
    /// </summary>
    [SerializeField]
    private List<GameObject> _destroyOnStart = new List<GameObject>();

    /// <summary>
    /// When true, LastDate, StartDate and ConsecutiveDaysPlayed ignore their saved values, so the
    /// punch card opens on every launch at the day set by _rewardDay.
    /// </summary>
    [SerializeField]
    private bool _forcePunchCard = false;
    /// <summary>
    /// Only read while _forcePunchCard is on: StartDate becomes today minus this many days, so with
    /// 3 on day 50 the start is day 47 and the streak reads 3.
    /// </summary>
    [SerializeField]
    private int _rewardDay;
    /// <summary>
    /// Length of the daily reward cycle; DetermineRewardDay restarts at day 1 once the day count
    /// reaches it, and Start unlocks the daily achievement when the streak equals it.
    /// </summary>
    [SerializeField]
    private int _totalRewardDays = 5;

    [SerializeField]
    private UILabel _scoreText;
    /// <summary>
    /// Several labels can show the gem total; GemScore and UpdateUI rewrite every one of them
    /// together.
    /// </summary>
    [SerializeField]
    private UILabel[] _gemNumText;
    [SerializeField]
    private UILabel _highScoreText;
    /// <summary>
    /// Its colour is passed to the polaroid photo taken in HandleDeath.
    /// </summary>
    [SerializeField]
    private tk2dSprite _sky;
    /// <summary>
    /// Replaced by Camera.main in Start before the view is measured, so the inspector value is not
    /// used for sizing.
    /// </summary>
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private Renderer _sun;
    [SerializeField]
    private GameObject _UIRoot;
    [SerializeField]
    private GameObject _socialMediaBrag;
    [SerializeField]
    private GameObject _tryAgainRate;
    [SerializeField]
    private GameObject _fatality;
    [SerializeField]
    private GameObject _fatalityJapanese;
    /// <summary>
    /// The three parts of the staged death graphic, switched on one after another by DisplayHaHaHa.
    /// </summary>
    [SerializeField]
    private GameObject _fatality_ha1, _fatality_ha2, _fatality_ha3;
    [SerializeField]
    private GameObject _dailyRewards;
    [SerializeField]
    private GameObject _popupNoInternet;
    [SerializeField]
    private GameObject _popupCongrats;
    [SerializeField]
    private GameObject _popupPreAd;
    [SerializeField]
    private GameObject _popupChallengeWin;
    [SerializeField]
    private GameObject _popupTop100Congrats;
    [SerializeField]
    private GameObject _exitGamePopup;
    [SerializeField]
    private GameObject _continuePopup;
    /// <summary>
    /// Switched off in Start only when TotalRuns is 1, the first counted run.
    /// </summary>
    [SerializeField]
    private GameObject[] _hideForFirstGame;
    [SerializeField]
    private Camera _NGUICamera;
    [SerializeField]
    private GameObject _shoppingTutorial;
    /// <summary>
    /// Its collider is enabled in Awake once the scene has loaded more than twice in this launch.
    /// </summary>
    [SerializeField]
    private GameObject _adBlocker;
    [SerializeField]
    private GameObject _loadingOverlay;
    [SerializeField]
    private GameObject _warning;
    [SerializeField]
    private Polaroid _polaroid;
    /// <summary>
    /// Cleared when a run starts and set again after the delays in Start and HandleDeath;
    /// HandleBackButtonPressed spawns the exit popup only while it is true.
    /// </summary>
    bool _canExit;

    #endregion

    #region Private Variables

    /// <summary>
    /// Holder for the full-screen collider that exists while the state is Hidden; CreateBoxCollider
    /// makes it and HiddenBoxCollider destroys it.
    /// </summary>
    GameObject _colliderHolder;
    BoxCollider _hiddenCollider;
    bool _adLoaded;
    bool _adError;

    /// <summary>
    /// Read from NumSessions in LoadPlayerPrefs and compared with _sessionsTillRate to choose the
    /// death-board layout.
    /// </summary>
    int _sessionNum;

    /// <summary>
    /// Kept as ObscuredInt; its implicit conversions let the properties below read and write these
    /// as plain int.
    /// </summary>
    ObscuredInt _score = 0;
    ObscuredInt _gemScore = 0;
    ObscuredInt _highScore;

    /// <summary>
    /// This starting value is replaced by the saved count in LoadPlayerPrefs before anything reads
    /// it.
    /// </summary>
    ObscuredInt _powerSuitCount = 3;

    int _totalRuns = 0;
    float heightInUnits;
    float widthInUnits;
    float _startTime;

    /// <summary>
    /// Scene loads needed since the last video or full-screen ad before another is offered. With
    /// the static starting values 15 and 27 and one increment per Awake, the video check first
    /// passes on the 15th scene load and the full-screen check on the 3rd.
    /// </summary>
    private readonly int _videoAdRunNumber = 30;
    private readonly int _FFAAdRunNumber = 30;

    #endregion

    #region Controller Variables

    UIButtonType _currentButtonClick = UIButtonType.None;
    UIButtonType _nextButton = UIButtonType.None;

    #endregion

    #region Properties

    #region Static Properties

    //the Interface singleton
    public static Interface Instance { get; private set; }

    /// <summary>
    /// Example: 'iPhone OS 9.3.2' becomes '9.3.2', then '9', then 9. If that leading part is not a
    /// number, float.TryParse writes 0 to its out value, so the -1 start is replaced by 0.
    /// </summary>
    public static float IOSVersion
    {
        get
        {
            var majorVersion = -1f;
            var value = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
            float.TryParse(value.Split('.')[0], out majorVersion);

            return majorVersion;
        }
    }


    #endregion

    /// <summary>
    /// Static, so these counters survive scene reloads within one launch but start again at these
    /// values on the next launch; Awake adds one to each per scene load.
    /// </summary>
    private static int _numOfRunsWithoutAd = 27;
    private static int _numOfRunsWithoutVideoAd = 15;
    private static int _minimumScoreToPost = 20;

    /// <summary>
    /// Stored under a key prefixed with the social user ID, so each signed-in account keeps its own
    /// count of beaten high scores.
    /// </summary>
    private int _beatHighScoreCounter
    {
        get { return PlayerPrefs.GetInt(SocialMediaManager.Instance.UserID + "beatHighScoreCounter", 0); }
        set { PlayerPrefs.SetInt(SocialMediaManager.Instance.UserID + "beatHighScoreCounter", value); }
    }

    #region Game State Properties

    /// <summary>
    /// Backing field, read directly by HiddenBoxCollider.
    /// </summary>
    private Enums.GameState _currentGameState;
    public Enums.GameState CurrentGameState
    {
        get
        {
            return _currentGameState;
        }
        // Order matters: LastGameState takes the old value before the change, so WaitForFocus,
        // OnApplicationPause, HandleScoreDisplay and CheckSubmittutorial can see where the game
        // came from. Assigning the same state again still raises its event; states with no case,
        // such as Dead or Hidden, only refresh labels and the collider.
        set
        {
            LastGameState = _currentGameState;
            _currentGameState = value;
            switch (_currentGameState)
            {
                case Enums.GameState.New:
                    {
                        EventManager.OnNewGame();
                        break;
                    }
                case Enums.GameState.InSession:
                    {
                        EventManager.OnStartGame();
                        break;
                    }
                case Enums.GameState.JumpTutorial:
                    {
                        EventManager.OnStartJumpTutorial();

                        break;
                    }
                case Enums.GameState.ShoppingTutorial:
                    {
                        EventManager.OnStartShoppingTutorial();

                        break;
                    }
                case Enums.GameState.SubmitRunTutorial:
                    {
                        EventManager.OnStartSubmitTutorial();

                        break;
                    }
                case Enums.GameState.LeaderboardTutorial:
                    {
                        EventManager.OnStartLeaderboardTutorial();

                        break;
                    }
            }
            // Runs after the event, so listeners react first; then the labels and the Hidden
            // collider follow the new state.
            HandleScoreDisplay();
            HiddenBoxCollider();
        }
    }


    /// <summary>
    /// Last day of the year the game was opened, -1 until first saved; CheckPunchCard copies it
    /// into LastDate before overwriting it with today.
    /// </summary>
    public int Today
    {
        get { return ObscuredPrefs.GetInt("Today", -1); }
        set
        {
            ObscuredPrefs.SetInt("Today", value);
        }
    }


    public int LastDate
    {
        get
        {
            // In forced mode this returns tomorrow, which never equals today, so CheckPunchCard
            // always opens the punch card.
            return _forcePunchCard ? DateTime.Today.DayOfYear + 1 : ObscuredPrefs.GetInt("LastDate", DateTime.Today.DayOfYear);
        }
        set
        {
            ObscuredPrefs.SetInt("LastDate", value);
        }
    }

    public int StartDate
    {
        get
        { return _forcePunchCard ? DateTime.Today.DayOfYear - _rewardDay : ObscuredPrefs.GetInt("StartDate", DateTime.Today.DayOfYear); }
        set { ObscuredPrefs.SetInt("StartDate", value); }
    }

    public int ConsecutiveDaysPlayed
    {
        get
        {
            // In forced mode the streak is computed from StartDate the same way DetermineRewardDay
            // counts days, instead of being read from storage.
            if (_forcePunchCard)
            {
                int tReturnValue;

                if (LastDate == -1)
                {
                    tReturnValue = 0;
                }
                else if (DateTime.Today.DayOfYear > StartDate)
                {
                    tReturnValue = DateTime.Today.DayOfYear - StartDate;
                }
                else
                {
                    int daysInYear = DateTime.IsLeapYear(DateTime.Today.Year) ? 366 : 365;
                    tReturnValue = DateTime.Today.DayOfYear + daysInYear - StartDate;
                }

                return tReturnValue;
            }
            return ObscuredPrefs.GetInt("ConsecutiveDaysPlayed", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("ConsecutiveDaysPlayed", value);
        }
    }

    /// <summary>
    /// Set back to false by CheckPunchCard when the card opens; while it stays false the card opens
    /// again on every launch.
    /// </summary>
    public bool CollectedDailyReward
    {
        get
        {
            return ObscuredPrefs.GetInt("CollectedDailyReward", 0) == 1;
        }
        set
        {
            ObscuredPrefs.SetInt("CollectedDailyReward", value ? 1 : 0);
        }
    }

    public bool MaxDailyVideoAdsShown
    {
        get
        {
            return ObscuredPrefs.GetInt("DailyVideoAdsShown", 0) >= MAX_VIDEO_ADS_PER_DAY;
        }
    }

    public int VideosAdsShownToday
    {
        get
        {
            return ObscuredPrefs.GetInt("DailyVideoAdsShown", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("DailyVideoAdsShown", value);
        }
    }

    #endregion

    #region Options

    public bool VibrateOn
    {
        get { return PlayerPrefs.GetInt("VibrationOn", 1) == 1; }
        set { PlayerPrefs.SetInt("VibrationOn", value ? 1 : 0); }
    }
    #endregion

    // for communication with various objects in the game
    // IF ADDING or LOADING any values from tk2dCamera or changing ANY player prefs, call PlayerPrefs.Save()
    public int Score
    {
        get
        {
            return _score;
        }
        // Every assignment refreshes the label and checks point achievements. The catch-fire event
        // fires only when the score equals _flameThreshold exactly, so with 20 it fires once, as
        // the score steps from 19 to 20, and not at 21.
        set
        {
            _score = value;
            _scoreText.text = _score.ToString();

            //in game event
            if (_score == _flameThreshold && EventManager.OnCatchFire != null)
                EventManager.OnCatchFire();

            // check score achievements
            SocialMediaManager.Instance.CheckForPointAchievement(_score);
        }
    }

    public int PowerSuitCount
    {
        get
        {
            return _powerSuitCount;
        }
        // Writes and saves storage at once instead of waiting for a later Save call, then updates
        // the field.
        set
        {
            ObscuredPrefs.SetInt("PowerSuitCount", value);
            ObscuredPrefs.Save();
            _powerSuitCount = value;
        }
    }

    public long LastFreeRunPost
    {
        get
        {
            return ObscuredPrefs.GetLong("LastFreeRunPost", 0);
        }
        set
        {
            ObscuredPrefs.SetLong("LastFreeRunPost", value);
        }
    }

    /// <summary>
    /// How many gems should the player get at the beggining of the next run?
    /// </summary>
    public int Top100RewardAmount
    {
        // Pending gem reward; TryAwardingTop100Gems adds it to GemScore and sets it back to 0, so
        // it is granted once.
        get
        {
            return ObscuredPrefs.GetInt("Top100RewardAmount", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("Top100RewardAmount", value);
        }
    }

    public int GemScore
    {
        get
        {
            return _gemScore;
        }
        // The labels and the MaxGemHoard high-water mark update on every change, but storage and
        // cached player data are written only outside InSession, which is why HandleDeath saves
        // gems itself. The cached data is saved only when its Currency differs. With a comma group
        // separator, 12345 shows as 12,345.
        set
        {
            _gemScore = value;
            MaxGemHoard = value;
            SocialMediaManager.Instance.CheckForGemHoardAcheivement(_gemScore);

            for (int i = 0; i < _gemNumText.Length; i++)
            {
                _gemNumText[i].text = value.ToString("#,0");
            }


            if (CurrentGameState != Enums.GameState.InSession)
            {
                ObscuredPrefs.SetInt("GemScore", _gemScore);
                //save parse
                if (CachedDataManager.Instance.LocalPlayerData.Currency != _gemScore)
                {
                    CachedDataManager.Instance.LocalPlayerData.Currency = _gemScore;
                    CachedDataManager.Instance.SavePlayerData();
                }
            }
        }
    }

    public int MaxGemHoard
    {
        get
        {
            return ObscuredPrefs.GetInt("MaxGemHoard");
        }
        // Only ever raises the stored value: dropping from 500 gems to 200 leaves the hoard at
        // 500.
        private set
        {
            if (value > ObscuredPrefs.GetInt("MaxGemHoard"))
            {
                ObscuredPrefs.SetInt("MaxGemHoard", value);
            }
        }
    }

    public int GemCollectThisRun { get; set; }

    public int HighScore
    {
        get
        {
            return _highScore;
        }
        set
        {
            _highScore = value;
            _highScoreText.text = value.ToString();
            ObscuredPrefs.SetInt("Highscore", value);
        }
    }

    public int TotalRuns
    {
        get
        {
            return _totalRuns;
        }
        // The increment in Awake writes through to PlayerPrefs, so the count carries over between
        // launches.
        private set
        {
            _totalRuns = value;
            PlayerPrefs.SetInt("totalRuns", value);
        }
    }

    public string LastLeaderboardLoaded
    {
        get
        {
            return PlayerPrefs.GetString("lastLeaderboard", "none");
        }
        set
        {
            PlayerPrefs.SetString("lastLeaderboard", value);
        }
    }

    public string CurrentRewardPowerup
    {
        get
        {
            return ObscuredPrefs.GetString("CurrentRewardPowerup", string.Empty);

        }
        set
        {
            ObscuredPrefs.SetString("CurrentRewardPowerup", value);
        }
    }

    public bool CompletedIAP
    {
        get
        {
            return ObscuredPrefs.GetBool("CompletedIAP", false);
        }
        set
        {
            ObscuredPrefs.SetBool("CompletedIAP", value);
        }
    }

    public bool CompletedShoppingTutorial
    {
        get
        {
            return ObscuredPrefs.GetBool("CompletedShoppingTutorial", false);
        }
        set
        {
            ObscuredPrefs.SetBool("CompletedShoppingTutorial", value);
        }
    }

    public bool CompletedSubmitTutorial
    {
        get
        {
            return ObscuredPrefs.GetBool("CompletedSubmitTutorial");
        }
        set
        {
            ObscuredPrefs.SetBool("CompletedSubmitTutorial", value);
        }
    }

    public int MinimumScoreToPost
    {
        get
        {
            return _minimumScoreToPost;
        }
    }

    public bool ShowSubmitTutorial
    {
        // True only during the submit tutorial, outside replay playback, and with a logged-in
        // user; all three must hold.
        get
        {
            //this is a little werid, but if we try logging in before the player has made a run, it can cause the game to crash
            bool shouldShowTutorial = (CurrentGameState == Enums.GameState.SubmitRunTutorial) && (ReplayManager.Instance.Mode != ReplayMode.Play);
            return shouldShowTutorial && IsUserLoggedIn;
        }
    }

    public bool IsUserLoggedIn
    {
        get
        {
            return SkyVuParse.UserManager.IsLoggedIn;
        }
    }

    public bool ClickedRateButton
    {
        get
        {
            return ObscuredPrefs.GetBool("ClickedRate");
        }
        set
        {
            ObscuredPrefs.SetBool("ClickedRate", value);
        }
    }

    public int NumOfResumes
    {
        get
        {
            return ObscuredPrefs.GetInt("NumResumes");
        }
        set
        {
            ObscuredPrefs.SetInt("NumResumes", value);
        }
    }

    public bool CanShowAds
    {
        // Ads are allowed once NumOfResumes reaches _resumesTillAds (3); OnApplicationPause raises
        // that count on each pause.
        get
        {
            return NumOfResumes >= _resumesTillAds;
        }
    }

    public int AvatarImageSize
    {
        get
        {
            return 64;
        }
    }

    public bool NetworkReachable
    {
        get
        {
            return DetectNetworkReachable();
        }
    }

    public bool AdLoaded
    {
        get
        {
            return _adLoaded;
        }
        set
        {
            _adLoaded = value;
        }
    }

    public bool AdError
    {
        get
        {
            return _adError;
        }
        set
        {
            _adError = value;
        }
    }

    public bool UsedPowerSuit { get; set; }

    public int NumOfRuns { get { return _numOfRuns; } }
    /// <summary>
    /// Both write through to the static counters, so a value set here is seen by every later scene
    /// load in this launch.
    /// </summary>
    public int NumOfRunsWithoutAd { get { return _numOfRunsWithoutAd; } set { _numOfRunsWithoutAd = value; } }
    public int NumOfRunsWithoutVideoAd { get { return _numOfRunsWithoutVideoAd; } set { _numOfRunsWithoutVideoAd = value; } }

    public float SessionTime { get; set; }
    public List<GameObject> BlocksOnScreen { get; set; }
    public List<GameObject> DestroyOnStart { get { return _destroyOnStart; } set { _destroyOnStart = value; } }

    public GameObject PopupNoConnectivity { get { return _popupNoInternet; } }
    public GameObject PopupCongrats { get { return _popupCongrats; } }
    public GameObject PopupPreAd { get { return _popupPreAd; } }
    public GameObject PopupContinue { get { return _continuePopup; } }


    /// <summary>
    /// Previous value of CurrentGameState, changed only by its setter.
    /// </summary>
    public Enums.GameState LastGameState { get; private set; }
    #endregion

    #region Actions
    //how the player controller knows to stop the game
    public Action<Enums.GameEvent> OnGameEvent { get; set; }

    /// <summary>
    /// Holds a challenge the player lost so the next scene load can replay it; Start hands it to
    /// the replay player, and HandleDeath clears it after a normal run or a won challenge.
    /// </summary>
    private static GoatChallenge _lastChallengeRun = null;

    /// <summary>
    /// Scene loads in this launch; gates the ad blocker collider and forces the single fatality
    /// graphic on the first run.
    /// </summary>
    private static int _numOfRuns = 0;

    private const int _sessionsTillRate = 3;
    private const int _resumesTillAds = 3;
    #endregion

    /// <summary>
    /// Score at which the Score setter raises the catch-fire event.
    /// </summary>
    int _flameThreshold = 20;

    #region Unity Methods

    /// <summary>
    /// Sets the singleton first, so anything reached from here through Instance finds this object.
    /// LoadPlayerPrefs must come before the powersuit transfer and UpdateUI, which read the loaded
    /// values. Saved powersuits move into the Powerup_Bear unlockable and the old count is zeroed,
    /// so they are granted once. Each scene load counts as a run: NOR, the static counters and
    /// TotalRuns all rise by one here.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        LoadPlayerPrefs();
        CheckPunchCard();

        // Grant previous powersuit to latest!
        if (PowerSuitCount > 0)
        {
            UnlockManager.Instance.GetUnlockable("Powerup_Bear").Amount += PowerSuitCount;
            PowerSuitCount = 0;
        }

        UpdateUI();

        BlocksOnScreen = new List<GameObject>();

        UsedPowerSuit = false;
        // NOR persists between launches; while it is 2 or less both backgrounds stay hidden.
        PlayerPrefs.SetInt("NOR", PlayerPrefs.GetInt("NOR") + 1);
        _numOfRuns++;
        _numOfRunsWithoutAd++;
        _numOfRunsWithoutVideoAd++;

        TotalRuns++;

        if (_numOfRuns > 2)
        {
            _adBlocker.GetComponent<Collider>().enabled = true;
        }

        if (PlayerPrefs.GetInt("NOR") <= 2)
        {
            bg1.SetActive(false);
            bg2.SetActive(false);
        }

        // Random.Range with int bounds excludes the maximum, so the seed can be any int except
        // int.MaxValue.
        RandomGenerator.Instance.Seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
    }



    IEnumerator Start()
    {
        // Runs after every Awake, so checks here can rely on other objects being set up;
        // widthInUnits and heightInUnits are the view's world size one unit in front of the
        // camera, later used by CreateBoxCollider.
        _camera = Camera.main;

        widthInUnits = (_camera.ViewportToWorldPoint(new Vector3(1, 1, 1)).x - _camera.ViewportToWorldPoint(new Vector3(0, 0, 1)).x);
        heightInUnits = _camera.ViewportToWorldPoint(new Vector3(1, 1, 1)).y - _camera.ViewportToWorldPoint(new Vector3(0, 0, 1)).y;

        // check for the daily achievement just using the current values
        if (ConsecutiveDaysPlayed == _totalRewardDays)
        {
            SocialMediaManager.Instance.UnlockAchievement(Achievement.DairyFarmer, true, false);
        }

        if (TotalRuns == 1)
        {
            foreach (GameObject go in _hideForFirstGame)
            {
                go.SetActive(false);
            }
        }

        // Is the ad set up for displaying?
        if (!CompletedIAP && !MaxDailyVideoAdsShown && _numOfRunsWithoutVideoAd >= _videoAdRunNumber && NetworkReachable)
        {
            // Fetched ahead so a video can be ready when HandleDeath checks the same purchase,
            // daily-cap and run-count conditions.
            SkyVuAdManager.Instance.FetchNativeXAd("EndRunVideo");
        }

        TutorialCheck();

        HandleScoreDisplay();

        TryAwardingTop100Gems();

        // A challenge lost on the previous scene load is replayed on this one.
        if (_lastChallengeRun != null)
        {
            ReplayManager.Instance.Mode = ReplayMode.Record;
            ReplayManager.Instance.Mode = ReplayMode.Play;
            ReplayPlayer.Instance.SetRunData(_lastChallengeRun);
        }

        // The back button cannot open the exit popup during the first second after loading.
        yield return new WaitForSeconds(1.0f);
        _canExit = true;
    }

    /// <summary>
    /// Grants only in the New state, so a call during or after a run does nothing; the amount is
    /// cleared right away so it is not granted twice, and the popup uses the same fixed position as
    /// the other popups.
    /// </summary>
    public void TryAwardingTop100Gems()
    {
        if (CurrentGameState == Enums.GameState.New && Top100RewardAmount > 0)
        {
            GemScore += Top100RewardAmount;
            Top100RewardAmount = 0;

            Instantiate(_popupTop100Congrats, new Vector3(-50.5f, 0f, 0f), Quaternion.identity);
        }
    }

    /// <summary>
    /// Each subscription here is removed in OnDisable, so an old instance stops listening when its
    /// scene goes away.
    /// </summary>
    void OnEnable()
    {
        EventManager.OnStartGame += StartGame;
        EventManager.OnStartJumpTutorial += StartGame;
        LocalPlayer.Instance.OnUsedPowerUp += PowerupUsedUp;
        EventManager.OnUIButtonClicked += OnButtonClick;
        Debug.LogWarning("On Setup Event");
    }

    void OnDisable()
    {
        EventManager.OnStartGame -= StartGame;
        EventManager.OnStartJumpTutorial -= StartGame;
        LocalPlayer.Instance.OnUsedPowerUp -= PowerupUsedUp;
        EventManager.OnUIButtonClicked -= OnButtonClick;
        Debug.LogWarning("On UnSetup Event");
    }


    /// <summary>
    /// Reads the stored Today before overwriting it, so LastDate holds the last day played. The
    /// card opens when that day is not today or today's reward is still uncollected; opening also
    /// clears the daily video count and advances the streak through DetermineRewardDay. Example:
    /// last played day 40, today 41, so the card opens; playing again on day 41 after collecting
    /// opens nothing.
    /// </summary>
    void CheckPunchCard()
    {
        LastDate = Today;

        // last punchcard reward day check (0 = false)
        if (LastDate != DateTime.Today.DayOfYear || !CollectedDailyReward)
        {
            CollectedDailyReward = false;
            VideosAdsShownToday = 0;
            ConsecutiveDaysPlayed = DetermineRewardDay();

            // activate Punchcard
            if (_dailyRewards != null)
            {
                GameObject punchcard = (GameObject)Instantiate(_dailyRewards, new Vector3(-50.5f, 0f, 0f), Quaternion.identity);
                punchcard.transform.parent = _UIRoot.transform;
            }
        }

        // Saved last, after the comparison above has used the previous day.
        if (Today != DateTime.Today.DayOfYear)
            Today = DateTime.Today.DayOfYear;
    }

    void TutorialCheck()
    {
        // Shows the shopping tutorial from the second run on until it is marked done.
        if (TotalRuns > 1 && !CompletedShoppingTutorial)
        {
            _shoppingTutorial.SetActive(true);
        }
    }

    /// <summary>
    /// Counts days since StartDate and continues the streak only if that count equals the saved
    /// streak. Example: StartDate 100, today 103, streak 3 gives 3 and returns 4; with streak 2 the
    /// cycle restarts at 1 and StartDate becomes today. A count at or above _totalRewardDays also
    /// restarts at 1. On first launch LastDate is -1, the count is 0, matching the default streak
    /// 0, so it returns 1.
    /// </summary>
    int DetermineRewardDay()
    {
        int tReturnValue = 0;

        if (LastDate == -1)
        {
            StartDate = DateTime.Today.DayOfYear;
            tReturnValue = 0;
        }
        else if (DateTime.Today.DayOfYear > StartDate)
        {
            // this is on the save year, add the following years together for the cycle
            tReturnValue = DateTime.Today.DayOfYear - StartDate;
        }
        else
        {
            // two new year handler, pushing December 31 to January 1 is actually considered 365 cycles,
            // which will then reset the count incorrectly
            int daysInYear = DateTime.IsLeapYear(DateTime.Today.Year - 1) ? 366 : 365;
            // Example across a year end: StartDate 364, today day 2, previous year of 365 days
            // gives 2 + 365 - 364 = 3.
            tReturnValue = (DateTime.Today.DayOfYear + daysInYear) - StartDate;
        }

        if (tReturnValue < _totalRewardDays)
        {
            if (tReturnValue == ConsecutiveDaysPlayed)
            {
                // otherwise continue our cycle
                return tReturnValue + 1;
            }
            else
            {
                StartDate = DateTime.Today.DayOfYear;
                return 1;
            }
        }

        StartDate = DateTime.Today.DayOfYear;

        return 1;
    }

    /// <summary>
    /// Fills _gemScore and _highScore directly, skipping the label updates and saves in their
    /// properties (UpdateUI refreshes the labels afterwards in Awake); PowerSuitCount goes through
    /// its setter, which also writes and saves the value back.
    /// </summary>
    void LoadPlayerPrefs()
    {
        // last started session
        _sessionNum = PlayerPrefs.GetInt("NumSessions");
        // current gem
        _gemScore = ObscuredPrefs.GetInt("GemScore", 0);
        // current powersuit
        PowerSuitCount = ObscuredPrefs.GetInt("PowerSuitCount", 0);
        // current highscore if there is one, which there should be.
        _highScore = ObscuredPrefs.GetInt("Highscore", 0);
        // total runs from 1.7+
        _totalRuns = PlayerPrefs.GetInt("totalRuns", 0);
    }

    /// <summary>
    /// Conditions are checked left to right, so TryClosePopup runs only after the earlier checks
    /// pass; if it returns true, this press is used up and no exit popup appears. The exit popup
    /// never shows in the first two runs, before the shopping tutorial is done, in the submit or
    /// leaderboard tutorials, or while _canExit is false.
    /// </summary>
    void HandleBackButtonPressed()
    {
        if (!UIExitGameMenu.IsActive && _totalRuns > 2 && CompletedShoppingTutorial &&
            CurrentGameState != Enums.GameState.SubmitRunTutorial &&
            CurrentGameState != Enums.GameState.LeaderboardTutorial
            && !UIPopup.TryClosePopup() //first try to close an open popup
            && _canExit)
        {
            Instantiate(_exitGamePopup, new Vector3(-50.5f, 0f, 0f), Quaternion.identity);
        }
    }

    void Update()
    {

        // On Android, Unity reports the back button as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleBackButtonPressed();
        }
    }

    /// <summary>
    /// The high-score label is hidden while the high score is 0.
    /// </summary>
    void UpdateUI()
    {
        for (int i = 0; i < _gemNumText.Length; i++)
        {
            _gemNumText[i].text = _gemScore.ToString("#,0");
        }
        _highScoreText.GetComponent<Renderer>().enabled = (_highScore > 0);
        _highScoreText.text = _highScore.ToString();
    }

    //starts the game when the player taps or swipes the screen
    public void StartGame()
    {
        // Subscribed to both the start and jump-tutorial events, so it also runs when the jump
        // tutorial begins; exit stays blocked for the whole run until HandleDeath sets _canExit
        // again.
        _canExit = false;
        _sun.enabled = true;

        _highScoreText.gameObject.SetActive(true);
        foreach (GameObject go in _destroyOnStart)
        {
            Destroy(go);
        }

        // Recording starts only where supported and when not already recording, so a second call
        // does not restart it.
        if (Everyplay.IsRecordingSupported() && Everyplay.IsSupported() && !Everyplay.IsRecording())
        {
            Everyplay.StartRecording();
        }

        // previously, passing false allowed powerups. For now, this didn't make sense, let player jump into run and disable collider
        LocalPlayer.Instance.Begin(TotalRuns > 1);

        // Start time of the run; HandleDeath subtracts it to get SessionTime.
        _startTime = Time.time;
        SessionTime = 0;

        if (LifetimeStatsManager.MyStats != null)
        {
            LifetimeStatsManager.MyStats.TotalRuns++;
        }
        UpsightManager.CustomEvent("Begin", "Game", null, null, null, false);
        FlurryCombo.Instance.LogEvent("Game_Begin", false);
    }

    // get the highest render queue
    // used to display items above the game items (Ads API bought items)
    public int GetHighestRenderQueue()
    {
        // Starts at int.MinValue, so if no widget under the UI root has a draw call the result is
        // int.MinValue; otherwise it is the largest render queue found.
        int highest = int.MinValue;
        UIWidget[] panels = _UIRoot.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget panel in panels)
        {
            if (panel.drawCall != null && panel.drawCall.renderQueue > highest)
            {
                highest = panel.drawCall.renderQueue;
            }
        }
        return highest;
    }

    //adds a point to the player's score and notifies any iRunnables
    public void AwardPoint()
    {
        // oldScore lets the check below fire only on the point that crosses the record.
        int oldScore = Score;

        Score++;

        if (LifetimeStatsManager.MyStats != null)
        {
            LifetimeStatsManager.MyStats.TotalScore++;
        }

        if (OnGameEvent != null)
        {
            OnGameEvent(Enums.GameEvent.GAINED_POINT);
        }

        // Example: with high score 15, the 16th point has old 15 and new 16, so the event fires;
        // on the 17th, old is 16 and it does not. It never fires while the high score is 0 or
        // during replay playback; HighScore itself changes only in HandleDeath.
        if (Score > HighScore && HighScore > 0 && oldScore <= HighScore && OnGameEvent != null && ReplayManager.Instance.Mode != ReplayMode.Play)
        {
            OnGameEvent(Enums.GameEvent.BEAT_HIGH_SCORE);
        }
    }

    public void SetHighScore(int score)
    {
        // Scores that do not beat the stored record, including equal ones, change nothing.
        if (score > _highScore)
        {
            ObscuredPrefs.SetInt("Highscore", score);
            ObscuredPrefs.Save();

            CachedDataManager.Instance.LocalPlayerData.HighScore = score;
            CachedDataManager.Instance.SavePlayerData();

            _highScore = score;
            _highScoreText.GetComponent<Renderer>().enabled = true;
            _highScoreText.text = score.ToString();

            _beatHighScoreCounter++;
            // Progress is 10 percent per beaten record: the 3rd gives 100 * 0.3 = 30, the 10th
            // gives 100, when the achievement is also unlocked.
            SocialMediaManager.Instance.IncrementAchievement(Achievement.ToInfinityAndTheLawn, 1, 100 * (_beatHighScoreCounter / 10f));
            if (_beatHighScoreCounter >= 10)
            {
                SocialMediaManager.Instance.UnlockAchievement(Achievement.ToInfinityAndTheLawn, true, false);
            }

            // update the top 100 list only when completely signed in, don't submit when NOT signed in
            if (PlayGameServices.isSignedIn())
            {
                SocialMediaManager.Instance.GPGUploadScore(Leaderboard.GPGTopMountainGoats, score);
            }
        }
    }
    #endregion

    #region Coroutines

    /// <summary>
    /// Runs the death sequence in a fixed order: save gems and high score, mark the state Dead,
    /// pause, take the photo, handle a replayed challenge, report the run, show ads, check the
    /// submit tutorial, then show the fatality graphic and death buttons. Gems are saved here
    /// because the GemScore setter skips storage during a run. The challenge and ad steps hold the
    /// coroutine until a button or the ad ends, so the death buttons come only after them.
    /// </summary>
    public IEnumerator HandleDeath()
    {
        ObscuredPrefs.SetInt("GemScore", _gemScore);

        //save parse
        if (CachedDataManager.Instance.LocalPlayerData.Currency != _gemScore)
        {
            CachedDataManager.Instance.LocalPlayerData.Currency = _gemScore;
            CachedDataManager.Instance.SavePlayerData();
        }

        SessionTime = Time.time - _startTime;
        CameraRunnerScript.Instance.CauseScreenShake();
        if (VibrateOn)
        {
            Handheld.Vibrate();
        }

        // A replayed challenge never counts as a high score, and a normal run drops any pending
        // challenge.
        if (ReplayManager.Instance.Mode != ReplayMode.Play)
        {
            SetHighScore(Score);
            _lastChallengeRun = null;
        }

        // Set after the high score, so LastGameState keeps the in-run state that
        // CheckSubmittutorial reads later.
        CurrentGameState = Enums.GameState.Dead;

        yield return new WaitForSeconds(0.981f);

        // No photo on the first run.
        if (TotalRuns > 1)
        {
            yield return StartCoroutine(_polaroid.TakePhoto(_sky.color));
            SocialMediaManager.Instance.HideForScreenshot.Clear();
        }

        ObscuredPrefs.Save();

        if (ReplayManager.Instance.Mode == ReplayMode.Play)
        {
            Instantiate(_popupChallengeWin, new Vector3(-50.5f, 0f, 0f), Quaternion.identity);

            // Reset before waiting so an earlier click cannot end the wait; the loop exits only
            // when OnButtonClick records ClosePopup.
            _currentButtonClick = UIButtonType.None;
            _nextButton = UIButtonType.ClosePopup;
            // A lost challenge is kept for the next scene load; a beaten one is dropped.
            if (ReplayPlayer.Instance.BeatChallenge)
            {
                _lastChallengeRun = null;
            }
            else
            {
                _lastChallengeRun = ReplayPlayer.Instance.CurrentChallenge;
            }
            while (_currentButtonClick != _nextButton)
            {
                yield return null;
            }
        }

        yield return null;

        EndOfRunReport();

        UpsightManager.SendContentRequest("run_end");

        //show ads after every few runs and don't hide the replay or begin buttons
        if (!CompletedIAP && CanShowAds && NetworkReachable && SkyVuAdManager.Instance.NativeXInitialized)
        {
            // Both ad kinds need no purchase, at least three resumes, a network connection and an
            // initialized ad system; the video offer takes priority whenever its own conditions
            // hold.
            if (!MaxDailyVideoAdsShown && _numOfRunsWithoutVideoAd >= _videoAdRunNumber)
            {
                //display ad
                SkyVuAdManager.Instance.ShowPreAdPopup();

                //wait until they either close the popup or watch the ad
                var adStartTime = Time.time;

                // Waits while the ad plays but leaves after AD_TIMEOUT (8) seconds, so this loop
                // ends even if the ad keeps playing.
                while (SkyVuAdManager.Instance.PlayingAd)
                {
                    if ((Time.time - adStartTime) > AD_TIMEOUT)
                    {
                        break;
                    }

                    yield return null;
                }

                // Once the daily cap is reached, the coroutine also waits for a ClosePopup click,
                // using the same button handshake as the challenge popup.
                if (MaxDailyVideoAdsShown)
                {
                    _currentButtonClick = UIButtonType.None;
                    _nextButton = UIButtonType.ClosePopup;

                    while (_currentButtonClick != _nextButton)
                    {
                        yield return null;
                    }
                }
            }
            else if (_numOfRunsWithoutAd >= _FFAAdRunNumber)
            {
                SkyVuAdManager.Instance.ShowNativeXAd("EndRunFAA");
                // Reset when the full-screen ad is shown, so the next one needs another 30 scene
                // loads.
                _numOfRunsWithoutAd = 0;

                //wait until they either close the popup or watch the ad
                var adStartTime = Time.time;

                while (SkyVuAdManager.Instance.PlayingAd)
                {
                    if ((Time.time - adStartTime) > AD_TIMEOUT)
                    {
                        break;
                    }

                    yield return null;
                }
            }
        }

        yield return null;

        CheckSubmittutorial();

        //choose whether or not to display the Goat or Fatality and pick a random method for death (melee)
        int rand = _numOfRuns > 1 ? UnityEngine.Random.Range(0, 2) : 1; //random will either be 0 or 1

        //show one of the two options
        DisplayFatalityGraphic(rand);
        // rand above is always 1, the single graphic, on the first run of a launch; later
        // Random.Range(0, 2) gives 0 or 1 because its int maximum is excluded.
        SpawnDeathButtons();

        yield return new WaitForEndOfFrame();

        //wait for animation to finish
        yield return new WaitForSeconds(rand == 0 ? 0.54f : 0.2f);
        // Only now can the back button open the exit popup.
        _canExit = true;
    }

    public void CheckSubmittutorial()
    {
        // LastGameState here is the state before Dead, so a run that ended from the jump tutorial
        // does not start the submit tutorial. The tutorial is entered once, since
        // CompletedSubmitTutorial is set right after, and it also needs a score of at least 20 and
        // a logged-in user.
        bool displayTutorial = (ReplayManager.Instance.Mode != ReplayMode.Play) && (LastGameState != Enums.GameState.JumpTutorial);

        if (!CompletedSubmitTutorial && Score >= MinimumScoreToPost && IsUserLoggedIn && displayTutorial)
        {
            CurrentGameState = Enums.GameState.SubmitRunTutorial;
            CompletedSubmitTutorial = true;
        }
    }

    public IEnumerator WaitForFocus()
    {
        // Switches to Hidden while another app has focus, which also creates the full-screen
        // collider, then waits until OtherAppFocus is cleared, for example by OnApplicationPause
        // on resume. The earlier state is restored only if the state is still Hidden.
        SocialMediaManager.Instance.OtherAppFocus = true;

        //check the last game state incase the player is in a tutorial state when the player enters the share modal
        var lastState = CurrentGameState;
        CurrentGameState = Enums.GameState.Hidden;

        while (SocialMediaManager.Instance.OtherAppFocus)
        {
            yield return null;
        }

        if (CurrentGameState != Enums.GameState.ShoppingTutorial && CurrentGameState == Enums.GameState.Hidden)
        {
            CurrentGameState = lastState;
        }
    }

    public void AddBlock(GameObject go)
    {
        // Keeps BlocksOnScreen sorted by ascending x. Example with x values 1, 5, 9: a block at 10
        // is appended, one at 0 goes first, and one at 6 is placed after 5 by the backward scan,
        // giving 1, 5, 6, 9. A block with the same x as the first goes in front of it.
        if (BlocksOnScreen.Count > 0)
        {
            float xPos = go.transform.position.x;
            if (xPos > BlocksOnScreen[BlocksOnScreen.Count - 1].transform.position.x)
            {
                BlocksOnScreen.Add(go);
            }
            else if (xPos > BlocksOnScreen[0].transform.position.x)
            {
                for (int i = BlocksOnScreen.Count - 2; i > -1; i--)
                {
                    if (xPos > BlocksOnScreen[i].transform.position.x)
                    {
                        BlocksOnScreen.Insert(i + 1, go);
                        break;
                    }
                }
            }
            else
            {
                BlocksOnScreen.Insert(0, go);
            }
        }
        else
        {
            BlocksOnScreen.Add(go);
        }
    }
    #endregion

    #region Public Methods

    public void ShowLoadingOverlay()
    {
        if (_loadingOverlay != null)
        {
            _loadingOverlay.SetActive(true);
        }
    }

    public void HideLoadingOverlay()
    {
        if (_loadingOverlay != null)
        {
            _loadingOverlay.SetActive(false);
        }
    }

    public void ShowWarning(float Yposition)
    {
        // Assigning transform.parent keeps the world scale, so the local scale is reset to one
        // after reparenting under the UI root before the vertical position is set.
        GameObject warning = (GameObject)Instantiate(_warning);
        warning.transform.parent = _UIRoot.transform;
        UIWidget widget = warning.GetComponent<UIWidget>();
        widget.SetAnchor(_UIRoot, 0, 0, 0, 0);
        widget.transform.localScale = Vector3.one;
        warning.GetComponent<Warning>().SetYPosition(Yposition);
    }

    #endregion

    #region MVC Methods
    private void EndOfRunReport()
    {
        // Sends rounded run time, score, gems and cause of death as comparison events; a
        // SessionTime of 12.6 seconds is sent as 13. The collider entry is sent only when the
        // second death component is not null.
        UpsightManager.CustomEvent(Mathf.RoundToInt(SessionTime).ToString(), "Comparison", null, "Time_Lasted", null, true);
        UpsightManager.CustomEvent(Score.ToString(), "Comparison", null, "Score", null, true);
        UpsightManager.CustomEvent(GemCollectThisRun.ToString(), "Comparison", null, "Gems_Collected", null, true);
        UpsightManager.CustomEvent(Player.CauseOfDeath, "Comparison", null, "Death", null, true);
        UpsightManager.CustomEvent("Component: " + Player.DeathComponent[0], "Comparison", null, "Component", null, true);
        if (Player.DeathComponent[1] != null)
        {
            UpsightManager.CustomEvent("Collider: " + Player.DeathComponent[1], "Comparison", null, "Collider", null, true);
        }
    }

    /// <summary>
    /// 0 starts the staged three-part graphic and 1 shows the single graphic; either way the shown
    /// objects join HideForScreenshot. Any other value shows nothing.
    /// </summary>
    private void DisplayFatalityGraphic(int rand)
    {
        //choose death animation here before
        switch (rand)
        {
            case 0:
                StartCoroutine(DisplayHaHaHa());
                break;

            case 1:
                _fatality.SetActive(true);
                SocialMediaManager.Instance.HideForScreenshot.Add(_fatality);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The three parts join HideForScreenshot only once all are on, about 0.34 seconds after the
    /// start.
    /// </summary>
    private IEnumerator DisplayHaHaHa()
    {
        _fatality_ha1.SetActive(true);
        yield return new WaitForSeconds(0.17f);

        _fatality_ha2.SetActive(true);
        yield return new WaitForSeconds(0.17f);

        _fatality_ha3.SetActive(true);

        SocialMediaManager.Instance.HideForScreenshot.Add(_fatality_ha1);
        SocialMediaManager.Instance.HideForScreenshot.Add(_fatality_ha2);
        SocialMediaManager.Instance.HideForScreenshot.Add(_fatality_ha3);
    }

    private void PowerupUsedUp(Enums.PowerUpType powerupType)
    {
        UnlockManager.Instance.UsePowerup(powerupType);
    }

    #region EventManager Methods
    /// <summary>
    /// Only a click matching _nextButton is recorded; other buttons leave _currentButtonClick
    /// unchanged, so the waiting loops ignore them.
    /// </summary>
    private void OnButtonClick(UIButtonType buttonType)
    {
        if (_nextButton == buttonType)
        {
            _currentButtonClick = buttonType;
        }
    }

    /// <summary>
    /// Each pause raises NumOfResumes, which feeds CanShowAds. After about two seconds of frame
    /// time, OtherAppFocus follows the pause flag, and on resume a Hidden state returns to the
    /// state before it.
    /// </summary>
    private IEnumerator OnApplicationPause(bool pause)
    {
        if (pause)
        {
            NumOfResumes++;
        }
        float timer = 2.0f;
        while (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        SocialMediaManager.Instance.OtherAppFocus = pause;
        if (!pause && CurrentGameState == Enums.GameState.Hidden)
        {
            CurrentGameState = LastGameState;
        }
    }
    #endregion
    #endregion

    #region Helper Methods

    /// <summary>
    /// True for a local network or mobile data connection; NotReachable gives false.
    /// </summary>
    bool DetectNetworkReachable()
    {
        return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            || (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork);
    }

    void HandleScoreDisplay()
    {
        // New shows only the high score, InSession shows both, and Hidden shows the score unless
        // the game was hidden from New; Dead and other states leave the labels as they are.
        switch (CurrentGameState)
        {
            case Enums.GameState.New:
                {
                    if (_highScoreText.gameObject != null)
                        _highScoreText.gameObject.SetActive(true);
                    if (_scoreText.gameObject != null)
                        _scoreText.gameObject.SetActive(false);
                    break;
                }
            case Enums.GameState.InSession:
                {
                    if (_scoreText.gameObject != null)
                        _scoreText.gameObject.SetActive(true);
                    if (_highScoreText.gameObject != null)
                        _highScoreText.gameObject.SetActive(true);
                    break;
                }
            case Enums.GameState.Dead:
                {
                    break;
                }
            case Enums.GameState.Hidden:
                {
                    if (_scoreText.gameObject != null)
                        _scoreText.gameObject.SetActive(LastGameState != Enums.GameState.New);
                    break;
                }
        }
    }

    /// <summary>
    /// Called from the state setter; the holder is made when entering Hidden if absent and
    /// destroyed on any other state.
    /// </summary>
    void HiddenBoxCollider()
    {
        if (_currentGameState == Enums.GameState.Hidden)
        {
            if (_colliderHolder == null)
            {
                CreateBoxCollider();
            }
        }
        else if (_colliderHolder != null)
        {

            Destroy(_colliderHolder);
        }
    }

    void SpawnDeathButtons()
    {
        // Anchors the board to the UI root and uses the big-button layout when the player already
        // pressed rate or has played fewer than three sessions; the board is hidden from
        // screenshots.
        _tryAgainRate.SetActive(true);
        UIWidget widget = _tryAgainRate.GetComponent<UIWidget>();
        widget.SetAnchor(_UIRoot, 0, 0, 0, 0);
        TryAgainRateBoard board = _tryAgainRate.GetComponent<TryAgainRateBoard>();
        if (ClickedRateButton || _sessionNum < _sessionsTillRate)
        {
            board.SetBigButton();
        }
        SocialMediaManager.Instance.HideForScreenshot.Add(_tryAgainRate);
    }

    void CreateBoxCollider()
    {
        // The holder sits one unit in front of the camera, where widthInUnits and heightInUnits
        // were measured, so the flat box spans the view.
        _colliderHolder = new GameObject();
        _colliderHolder.transform.parent = _camera.transform;
        _colliderHolder.transform.localPosition = new Vector3(0, 0, 1);
        if (_hiddenCollider == null)
        {
            _hiddenCollider = _colliderHolder.AddComponent<BoxCollider>();
            _hiddenCollider.size = new Vector3(widthInUnits, heightInUnits, 0);
        }
    }

    #endregion
}
