/*
 * Destroys its GameObject once the attached ParticleSystem stops playing, checking every frame. A
 * system that is not playing at Start is destroyed at once.
 */
using UnityEngine;
using System.Collections;

public class ParticleDestroyOnComplete : MonoBehaviour {

	private void Start () {
		StartCoroutine(DestroyOnComplete());
	}

	private IEnumerator DestroyOnComplete(){
		ParticleSystem prtSys = GetComponent<ParticleSystem>();
		while(prtSys.isPlaying){
			yield return null;
		}
		Destroy(this.gameObject);
	}
}
