/*
 * Waits for the attached AudioSource to start and then to finish, then destroys its GameObject; if
 * playback never begins, the object stays.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class OneShotSound : MonoBehaviour {

	public AudioSource Source;

	private void Awake(){
		StartCoroutine(PlaySoundAndSelfDestruct());
	}

	private IEnumerator PlaySoundAndSelfDestruct(){
		while(!Source.isPlaying){
			yield return null;
		}
		while(Source.isPlaying){
			yield return null;
		}
		Destroy(this.gameObject);
	}

}
