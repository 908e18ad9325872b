/*
 * Holds the in-memory player data, recorded runs, top leaderboard runs and rewarded run IDs, and
 * reads and writes them as JSON through LocalDataManager. Player data and runs are saved with the
 * sync flag, so LocalDataManager later sends them. Server player data is merged into the game
 * interface. Load starts a sync when the user is logged in.
 */
using System;
using UnityEngine;
using SkyVuParse;
using Parse;
using LitJson;
using System.Collections.Generic;

public class CachedDataManager {

	public static readonly string PLAYER_DATA_KEY = "PlayerData";
	public static readonly string RUN_DATA_KEY = "RunData";
	public static readonly string REWARDED_RUNS_KEY = "RewardedRuns";

	private static CachedDataManager _instance;

	public static CachedDataManager Instance{
		get{
			if(_instance == null)
			{
				_instance = new CachedDataManager();
			}
			return _instance;
		}
	}

	public GoatPlayerData LocalPlayerData = new GoatPlayerData();
	public List<GoatChallenge> LocalRunData = new List<GoatChallenge>();
	public List<GoatChallenge> LocalTopLeaderboards = new List<GoatChallenge>();
	public List<string> RewardedRunIDs = new List<string>();

	public void Load(){
		string playerDataJsonSaveString = LocalDataManager.Instance.GetData(PLAYER_DATA_KEY);
		// GetData returns an empty string for a missing key, which leaves the defaults in place.
		// Only the run data parse is guarded against malformed JSON.
		if(playerDataJsonSaveString != string.Empty){
			LocalPlayerData = JsonMapper.ToObject<GoatPlayerData>(playerDataJsonSaveString);
		}

		try{
			string runDataJsonSaveString = LocalDataManager.Instance.GetData(RUN_DATA_KEY);
			if(runDataJsonSaveString != string.Empty){
				LocalRunData = JsonMapper.ToObject<List<GoatChallenge>>(runDataJsonSaveString);
			}
		}catch(JsonException ex){
			Debug.Log("There was an error loading saved challenges! Deleting them! \n"+ex);
			// A corrupt run list is replaced in prefs by an empty one, and LocalRunData keeps its
			// previous value.
			LocalDataManager.Instance.SaveData(RUN_DATA_KEY,JsonMapper.ToJson(new List<GoatChallenge>()),true);
		}

		string rewardedRunsJsonString = LocalDataManager.Instance.GetData(REWARDED_RUNS_KEY);
		if(rewardedRunsJsonString != string.Empty)
		{
			RewardedRunIDs = JsonMapper.ToObject<List<string>>(rewardedRunsJsonString);
		}

		if(UserManager.IsLoggedIn)
		{
			LocalDataManager.Instance.SyncData();
		}
	}

	public void UpdateDataFromServer(GoatPlayerData updatedPlayerData){
		LocalPlayerData = updatedPlayerData;
		Interface.Instance.GemScore = LocalPlayerData.Currency;
		// Currency is taken from the server as is, while the high score keeps the larger value.
		// For example, server 120 and local 150 keeps 150.
		Interface.Instance.HighScore = LocalPlayerData.HighScore > Interface.Instance.HighScore ? LocalPlayerData.HighScore : Interface.Instance.HighScore;
		
		UnlockManager.Instance.UpdateUnlocksFromServer();
		
		SavePlayerData();

		if(Interface.Instance.CurrentGameState != Enums.GameState.Dead){
			// Reloads the current scene unless the game is in the Dead state.
			Application.LoadLevel(Application.loadedLevel);
		}
		SkyVuLoginManager.Instance.LoggingIn = false;
		Debug.Log("Player Data Updated.");
	}

	public void UpdateAllPlayerData(){
		Debug.Log("Updating all player data");
		// Copies the interface's live currency and high score into the cached data before saving,
		// the reverse direction of UpdateDataFromServer.
		CachedDataManager.Instance.LocalPlayerData.Currency = Interface.Instance.GemScore;
		CachedDataManager.Instance.LocalPlayerData.HighScore = Interface.Instance.HighScore;
		
		UnlockManager.Instance.SaveAll();
		
		SavePlayerData();
	}

	public void SavePlayerData(){
		string jsonToSave = JsonMapper.ToJson(LocalPlayerData);
		LocalDataManager.Instance.SaveData(PLAYER_DATA_KEY,jsonToSave,true);
	}

	public void SaveRun(GameRunData runData){
		GoatChallenge c = new GoatChallenge(); 
	    // Needs a current Parse user; the owner name comes from its "FBName" field.
	    c.Owner = ParseUser.CurrentUser.Get<string>("FBName");
	    c.Score = runData.Score;
	    c.Seed = runData.Seed;
	    c.Skin = runData.PlayerSkin.ToString();
	    c.Level = runData.LevelSkin.ToString();
	    c.Powerup = runData.PowerUp.ToString();
	    c.PowerupStart = runData.PowerUpPress;
	    c.PowerupEnd = runData.PowerUpRelease;
	    c.DeathPosition = runData.DeathPosition;
	    c.Version = BootLoader.VERSION_NUMBER;
		
		List<double> doubleArrayList = new List<double>();
		foreach (float data in runData.Jumps)
		{
		   doubleArrayList.Add(data);
		}
		// Drops the first recorded jump, and throws ArgumentOutOfRangeException if Jumps is empty.
		doubleArrayList.RemoveAt(0);	
		c.Jumps = doubleArrayList;
		
		LocalRunData.Add(c);
		
		// The whole list is rewritten on each call and flagged for sync, so it keeps growing until
		// a successful sync clears LocalRunData.
		string jsonToSave = JsonMapper.ToJson(LocalRunData);
		LocalDataManager.Instance.SaveData(RUN_DATA_KEY,jsonToSave,true);
	}

}
