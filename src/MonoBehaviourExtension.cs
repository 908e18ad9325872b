/*
 * Coroutine helpers for StartCoroutine that wait a count of rendered frames or fixed physics
 * steps; a count of 0 or less ends at once.
 */
using UnityEngine ;
using System.Collections ;

public static class MonoBehaviourExtension {
	public static IEnumerator WaitForFrames(this MonoBehaviour m,int frames) {
		while (frames>0) {
			frames--  ;
			yield return null  ;
		}
	}
	
	public static IEnumerator WaitForFixedFrames(this MonoBehaviour m,int frames) {
		while (frames>0) {
			frames--  ;
			yield return new WaitForFixedUpdate()  ;
		}
	}
}
