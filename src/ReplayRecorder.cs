/*
 * Collects the local player's run into a GameRunData while enabled. It takes skins, power-up and
 * seed at game start and score and session time at death. Other code pushes jump, power-up and
 * death positions in through the Add methods, and SaveRunToCache hands the finished record to the
 * cache.
 */
using UnityEngine;

public class ReplayRecorder : MonoBehaviour {
	private GameRunData _runData;

	public static ReplayRecorder Instance { get; private set; }

	void Awake() {
		ReplayRecorder.Instance = this;
	}

	void OnEnable() {
		// A fresh record on each enable means jumps from an earlier run never carry over.
		_runData = new GameRunData();
		EventManager.OnStartGame += GetRunData;
		EventManager.OnStartJumpTutorial += GetRunData;
		EventManager.OnLocalPlayerDeath += SaveRunData;
	}

	void OnDisable() {
		EventManager.OnStartGame -= GetRunData;
		EventManager.OnStartJumpTutorial -= GetRunData;
		EventManager.OnLocalPlayerDeath -= SaveRunData;
	}

	public void AddJump(float position) {
		_runData.AddJump(position);
	}

	public void AddPowerUpPress(float position) {
		_runData.PowerUpPress = position;
	}

	public void AddPowerUpRelease(float position) {
		_runData.PowerUpRelease = position;
	}

	public void AddDeathPosition(float position) {
		_runData.DeathPosition = position;
	}

	public void SaveRunToCache(){
		CachedDataManager.Instance.SaveRun(_runData);
	}

	private void GetRunData() {
		_runData.LevelSkin =  UnlockManager.Instance.CurrentLevelSkin;
		_runData.PlayerSkin = UnlockManager.Instance.CurrentPlayerSkin;
		_runData.PowerUp    = LocalPlayer.Instance.CurrentPowerUp;
		_runData.Seed       = RandomGenerator.Instance.Seed;

		Debug.Log("Replay.Recorder: Getting data from the level");
	}

	/// <summary>
	/// DeathInfo is ignored. Only the interface's score and session time are read.
	/// </summary>
	private void SaveRunData(DeathInfo info) {
		_runData.Score       = Interface.Instance.Score;
		_runData.SessionTime = Interface.Instance.SessionTime;

		Debug.Log("Replay.Recorder: Saving data from the level");
	}
}
