/*
 * Survives scene loads and triggers a sync every 60 seconds when the user is logged in. Before
 * each sync it waits in one-second steps while no Interface exists or a session is in progress.
 */
using UnityEngine;
using System.Collections;
using SkyVuParse;
using Parse;

public class LocalDataSync : MonoBehaviour {

	private const float SYNC_TIMER = 60;

	private void Start(){
		DontDestroyOnLoad(this.gameObject);
		StartCoroutine(TimedSync());
	}

	private IEnumerator TimedSync(){
		while(true){
			yield return new WaitForSeconds(SYNC_TIMER);
			//Don't run sync while we're actively playing a session
			while(Interface.Instance == null || Interface.Instance.CurrentGameState == Enums.GameState.InSession){
				yield return new WaitForSeconds(1f);
			}
			if(UserManager.IsLoggedIn){
				LocalDataManager.Instance.SyncData();
			}else{
				Debug.Log("Cannot Run Sync when user is not logged in");
			}
		}
	}

}
