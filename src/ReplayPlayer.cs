/*
 * Replays a leaderboard run as a ghost runner and works out a coin reward if that run ranks in the
 * locally cached top list. SetRunData must run first: it seeds the shared random generator with
 * the run's seed, converts the challenge into GameRunData, and spawns the ghost. Once OnStartGame
 * fires, StartRun places the goal beam at the recorded death position. From then on FixedUpdate
 * steps through the recorded jumps and the power-up press by comparing them with the ghost's x
 * position. Disabling the component destroys the ghost and reseeds the generator randomly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ReplayPlayer : MonoBehaviour {
	[SerializeField]
	private GhostPlayer _ghost;

	[SerializeField]
	private GameObject _ghostPrefab;

	[SerializeField]
	private UIButton _levelButton;

	[SerializeField]
	private GameObject _goalBeam;

	/// <summary>
	/// Jumps in this list are removed as the ghost passes them, so the run data is consumed during
	/// playback.
	/// </summary>
	private GameRunData _runData;
	private string _challengeID;

	private bool _gameRunning = false;
	private bool _usedPowerUp = false;
	private readonly Vector3 GHOST_SPAWN = new Vector3(0f, 0f, -0.5f);
	private GoatChallenge _currentChallenge;

	public static ReplayPlayer Instance { get; private set; }

	public bool BeatChallenge { get; set; }
	public bool Top100 { get; set; }
	public int RewardAmount {get; set;}

	public GoatChallenge CurrentChallenge{ 
		get{ 
			return _currentChallenge;
		}
	}

	void Awake() {
		ReplayPlayer.Instance = this;
	}

	/// <summary>
	/// Reward fields are set only when the run is in the cached top list. Otherwise RewardAmount
	/// keeps whatever value it had before.
	/// </summary>
	public void SetRunData(GoatChallenge challenge) {
		_currentChallenge = challenge;
		RandomGenerator.Instance.Seed = challenge.Seed;
		_challengeID = challenge.ID;


		BeatChallenge = false;

		Top100 = false;
		// Matching is by ID, so a different object with the same ID still counts as a top run.
		foreach (GoatChallenge compareChallenge in CachedDataManager.Instance.LocalTopLeaderboards) {
			if (compareChallenge.ID == challenge.ID) {
				Top100 = true;
				break;
			}
		}

		if (Top100) {
			if (CachedDataManager.Instance.RewardedRunIDs.Contains(_challengeID)) {
				Debug.Log("Challenge is already rewarded.");
				RewardAmount = 0;
			} else {
				Debug.Log("Challenge is not rewarded.");
				// Zero-based rank tiers: 0 to 20 pays 200, 21 to 50 pays 100, and anything higher
				// pays 50. For example, index 35 gives 100.
				int index = CachedDataManager.Instance.LocalTopLeaderboards.FindIndex(c => c.ID == challenge.ID);
				if (index <= 20) {
					RewardAmount = 200;
				} else if (index > 20 && index <= 50) {
					RewardAmount = 100;
				} else {
					RewardAmount = 50;
				}
			}
		}

		_runData = new GameRunData();
		// Parsing ignores case, and Enum.Parse throws if a challenge string names no enum member.
		_runData.LevelSkin  = (Enums.LevelSkinType) Enum.Parse(typeof(Enums.LevelSkinType), challenge.Level, true);
		_runData.PlayerSkin = (Enums.PlayerSkinType) Enum.Parse(typeof(Enums.PlayerSkinType), challenge.Skin, true);
		_runData.PowerUp    = (Enums.PowerUpType) Enum.Parse(typeof(Enums.PowerUpType), challenge.Powerup, true);
		_runData.Score      = challenge.Score;
		_runData.Seed       = challenge.Seed;

		List<float> jumps = new List<float>();
		// Challenge values are doubles, while GameRunData stores floats, so each one is narrowed
		// here.
		foreach (double jump in challenge.Jumps) {
			jumps.Add((float)jump);
		}
		_runData.Jumps 			 = jumps;
		_runData.PowerUpPress    = (float)challenge.PowerupStart;
		_runData.PowerUpRelease  = (float)challenge.PowerupEnd;
		_runData.DeathPosition   = (float)challenge.DeathPosition;

		// Ghost setup
		var ghost  = (GameObject)Instantiate(_ghostPrefab, GHOST_SPAWN, Quaternion.identity);
		ghost.transform.parent = gameObject.transform;
		_ghost     = ghost.GetComponent<GhostPlayer>();

		_ghost.Init(_runData.PlayerSkin, _runData.LevelSkin, _runData.PowerUp);
	}

	/// <summary>
	/// Saves the whole rewarded-ID list as JSON under REWARDED_RUNS_KEY so a rewarded run reports
	/// RewardAmount 0 later.
	/// </summary>
	public void AddChallengeToRewarded() {
		CachedDataManager.Instance.RewardedRunIDs.Add(_challengeID);

		string rewardedRunIDsString = LitJson.JsonMapper.ToJson(CachedDataManager.Instance.RewardedRunIDs);
		LocalDataManager.Instance.SaveData(CachedDataManager.REWARDED_RUNS_KEY, rewardedRunIDsString, false);
	}

	public void Pause() {
		_gameRunning = false;
		_ghost.PauseGhost();
	}

	public void UnPause() {
		_gameRunning = true;
		_ghost.UnPauseGhost();
	}

	void OnEnable() {
		EventManager.OnStartGame += StartRun;
		_levelButton.isEnabled    = false;
	}

	void OnDisable() {
		EventManager.OnStartGame -= StartRun;
		ResetToDefault();
	}

	void ResetToDefault() {
		if (_levelButton != null) {
			_levelButton.isEnabled = true;
		}

		_currentChallenge = null;
		_usedPowerUp = false;
		Destroy(_ghost.gameObject);

		// Removes seed set by replay ghost.
		RandomGenerator.Instance.Seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
		EventManager.OnLevelSkinChange(UnlockManager.Instance.CurrentLevelSkin);		
	}

	void FixedUpdate() {
		if (_gameRunning && !_ghost.IsDead) {
			CheckJump();
			CheckPowerUpUse();
		}
	}

	void CheckJump() {
		if (_runData.Jumps.Count > 0) {
			// Snaps the ghost back to the exact recorded x before it jumps, so a frame of
			// overshoot does not shift its jump arc. Only one jump is handled per physics step.
			if (_ghost.transform.position.x >= _runData.Jumps[0]) {
				_ghost.transform.position = new Vector3(_runData.Jumps[0], _ghost.transform.position.y, _ghost.transform.position.z);
				_ghost.PerformJump();
				_runData.Jumps.RemoveAt(0);
			}
		}
		
		// The ghost can die only once one or no jumps remain, which keeps it from dying early on
		// the recorded path.
		if (_runData.Jumps.Count <= 1) {
			_ghost.CanDie = true;
		}
	}

	void CheckPowerUpUse() {
		// The float power-up fires at most once per replay; ResetToDefault clears _usedPowerUp.
		if (!_usedPowerUp && _ghost.CurrentPowerUp == Enums.PowerUpType.PrincessFloat) {
			if (_runData.PowerUpPress <= _ghost.transform.position.x) {
				_usedPowerUp = true;
				var floatPowerUp = GetComponentInChildren<PrincessFloatPowerUp>();
				this.StartCoroutine(floatPowerUp.DoTheFloat(_runData.PowerUpRelease));
			}
		}
	}

	/// <summary>
	/// Subscribed to OnStartGame while enabled, so SetRunData must have filled _runData before the
	/// game starts.
	/// </summary>
	public void StartRun() {
		_gameRunning = true;
		Instantiate(_goalBeam, new Vector3(_runData.DeathPosition, 0, 0), Quaternion.identity);
	}
}
