/*
 * Wraps ObscuredPrefs as a key-value JSON store and tracks which keys still have to be sent to the
 * server. If any such keys exist, SyncData sends player data and runs in one batch; otherwise it
 * only fetches. The success callbacks clear the sent keys that were not saved again while the request
 * was out and the in-memory runs that were sent, add placing rewards,
 * remember the server record ID, and refill the cached leaderboards with runs from this version.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using SkyVuParse;

public class LocalDataManager {
	
	//////////////////////////////////////////////
    // Events
    //////////////////////////////////////////////
	
	public event Action<UnityEngine.Object> ServerUpdateSuccess;
	
	//////////////////////////////////////////////
    // Const
    //////////////////////////////////////////////
	
	private const string SYNCED_KEYS_KEY = "SYNCED_KEYS";
	
	//////////////////////////////////////////////
    // Singleton Involved
    //////////////////////////////////////////////
	
	private static LocalDataManager _instance;
	
	public static LocalDataManager Instance{
		get{
			if(_instance == null)
			{
				_instance = new LocalDataManager();
			}
			return _instance;
		}
	}
	
    //////////////////////////////////////////////
    // Instance Vars
    //////////////////////////////////////////////
	
	private string _playerDataID{
		get{
			// Server object ID of the player data record, persisted in ObscuredPrefs. It stays
			// empty until a successful sync or fetch supplies one.
			return ObscuredPrefs.GetString("PlayerDataID", string.Empty);
		}
		set{
			ObscuredPrefs.SetString("PlayerDataID", value);
		}
	}
	
	/// <summary>
	/// Keys whose saved values still have to be sent to the server. The list is rewritten to prefs
	/// whenever it changes.
	/// </summary>
	private List<string> _syncedKeys = new List<string>();
	
	/// <summary>
	/// What the last sync sent: the values of its keys and the number of runs.
	/// </summary>
	private Dictionary<string, string> _sentData = new Dictionary<string, string>();
	private int _sentRuns = 0;
	
	private LocalDataManager(){
		//Load _syncedKeys from ObscuredPrefs
		if(ObscuredPrefs.HasKey(SYNCED_KEYS_KEY)){
			// Restores the pending keys from an earlier session, so unsent data is still synced
			// after a restart.
			_syncedKeys = JsonMapper.ToObject<List<string>>(ObscuredPrefs.GetString(SYNCED_KEYS_KEY));
		}
	}


	//////////////////////////////////////////////
    // Public API
    //////////////////////////////////////////////
	
	public void SaveData(string key, string json, bool sync){
		// Sync decides whether the data saved will be synced up to Parse
		// This should really only happen when saving the player's best run and their currency & stats.
		if(sync && !_syncedKeys.Contains(key))
		{
			_syncedKeys.Add(key);
			SavedSyncedKeysToPrefs();
		}
		// Save flushes both this value and any key list written just above.
		ObscuredPrefs.SetString(key, json);
		ObscuredPrefs.Save();
	}
	
	public string GetData(string key){
		string data = string.Empty;
		if(ObscuredPrefs.HasKey(key)){
			data = ObscuredPrefs.GetString(key);
		}
		return data;
	}
	
	public void SyncData(){
		//put the data in the expected format for syncing with Parse
		//save the response to disk as well as in CachedManager

		Debug.Log("Starting Sync");
		Dictionary<string,string> dataDictionary = new Dictionary<string, string>();
		foreach(string key in _syncedKeys)
		{
			// Each pending key is read back from prefs, so the payload is what was last saved, not
			// live game state.
			dataDictionary.Add(key,GetData(key));
		}
		
		if(dataDictionary.Count > 0)
		{
			SendData(dataDictionary);
		}else{
			// This means we can fetch data because nothing needed to be sent to the server.
			FetchData();
		}
	}
	
	//////////////////////////////////////////////
    // Util Functions
    //////////////////////////////////////////////
	
	private void SavedSyncedKeysToPrefs(){
		string keysToJson = JsonMapper.ToJson(_syncedKeys);
			ObscuredPrefs.SetString(SYNCED_KEYS_KEY, keysToJson);
	}
	
	private void SendData(Dictionary<string, string> dictionary){
		
		_sentData = dictionary;
		List<SkyVuParse.GoatBatchedRequestManager.RunData> runsToSend = new List<SkyVuParse.GoatBatchedRequestManager.RunData>();
		
		// Putting the run data in the format needed to send it to Parse for Goat Racer
		if(dictionary.ContainsKey(CachedDataManager.RUN_DATA_KEY)){
			List<GoatChallenge> allRuns = JsonMapper.ToObject<List<GoatChallenge>>(dictionary[CachedDataManager.RUN_DATA_KEY]);
			
			foreach(var run in allRuns){
				string runJson = LitJson.JsonMapper.ToJson(run);
				// Each run is re-serialized on its own and paired with its score.
				runsToSend.Add(new SkyVuParse.GoatBatchedRequestManager.RunData(run.Score, runJson));
			}
		}

		// If player data is not pending, an empty PlayerData is still passed to Sync.
		PlayerData playerData = new PlayerData();
		if(dictionary.ContainsKey(CachedDataManager.PLAYER_DATA_KEY)){
			// A stored ID targets the existing server record; without one, ObjectId is left unset.
			if(_playerDataID != string.Empty){
				playerData.ObjectId = _playerDataID;
			}
			playerData.Data = dictionary[CachedDataManager.PLAYER_DATA_KEY];
		}
		
		_sentRuns = runsToSend.Count;
		GoatBatchedRequestManager.Sync(playerData, runsToSend, SyncSuccess, SyncFailed);
	}
	
	private void SyncSuccess(PlayerData updatedPlayerData, List<GoatBatchedRequestManager.LeaderboardAndChallengeData> leaderboardsAndChallenges, List<int> placings){
		Debug.Log("Successfully synced!");
		
		// Clear out local data and synced keys now that we've successfully sent them to the server;
		// what was saved while the request was out stays for the next sync
		foreach(KeyValuePair<string, string> sent in _sentData){
			if(GetData(sent.Key) == sent.Value){
				_syncedKeys.Remove(sent.Key);
			}
		}
		
		CachedDataManager.Instance.LocalRunData.RemoveRange(0, _sentRuns);
		SaveData(CachedDataManager.RUN_DATA_KEY, JsonMapper.ToJson(CachedDataManager.Instance.LocalRunData), false);
		
		SavedSyncedKeysToPrefs();
		
		foreach(int placing in placings){
			// Each placing adds a reward: 1 to 20 gives 200, 21 to 50 gives 100, and anything else
			// gives 50. For example, placings 5, 30 and 80 add 350.
			if(placing <= 20){
				Interface.Instance.Top100RewardAmount += 200;
			}else if(placing > 20 && placing <= 50){
				Interface.Instance.Top100RewardAmount += 100;
			}else{
				Interface.Instance.Top100RewardAmount += 50;
			}
		}
		Interface.Instance.TryAwardingTop100Gems();
		
		if(_playerDataID == string.Empty){
			_playerDataID = updatedPlayerData.ObjectId;
		}
		
		CachedDataManager.Instance.LocalTopLeaderboards.Clear();
		
		foreach(var leaderboardAndChallenge in leaderboardsAndChallenges){
			GoatChallenge c = GoatChallenge.CreateGoatChallengeFromChallenge(leaderboardAndChallenge.Challenge);
			// Only leaderboard runs whose version matches this build's VERSION_NUMBER are kept.
			if(c.Version == BootLoader.VERSION_NUMBER){
				CachedDataManager.Instance.LocalTopLeaderboards.Add(c);
			}
		}
		
	}
	
	private void SyncFailed(string message){
		Debug.Log("Sync failed: "+message);
		// The keys stay pending, so the next sync sends the same data again.
		SkyVuLoginManager.Instance.LoggingIn = false;
	}
	
	public void FetchData(bool includePlayerData = false){
		Debug.Log("Starting Fetch.");
		
		GoatBatchedRequestManager.Fetch((PlayerData playerData, List<GoatBatchedRequestManager.LeaderboardAndChallengeData> leaderboardsAndChallenges) => {
			Debug.Log("Goat Fetch successfull");
			if(_playerDataID == string.Empty){
				_playerDataID = playerData.ObjectId;
			}
			
			CachedDataManager.Instance.LocalTopLeaderboards.Clear();
			
			foreach(var leaderboardAndChallenge in leaderboardsAndChallenges){
				GoatChallenge c = GoatChallenge.CreateGoatChallengeFromChallenge(leaderboardAndChallenge.Challenge);
				if(c.Version == BootLoader.VERSION_NUMBER){
					CachedDataManager.Instance.LocalTopLeaderboards.Add(c);
				}
			}
			
			// Server player data is applied only when requested, and applying it may reload the
			// scene.
			if(includePlayerData){
				GoatPlayerData gpd = JsonMapper.ToObject<GoatPlayerData>(playerData.Data);
				if(gpd != null){
					CachedDataManager.Instance.UpdateDataFromServer(gpd);
				}
			}
			
		}, delegate (string errorMessage) {
			Debug.Log("goat batch fetch error: "+errorMessage);
			SkyVuLoginManager.Instance.LoggingIn = false;
		});
	}
}
