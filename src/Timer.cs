/*
 * Keeps its object alive across scene loads until Duration seconds of scaled time pass, then
 * destroys it. A Duration left at 0 ends it on the first Update.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
	
	public static Timer Instance;
	public float Duration;

	private void Awake() {
		DontDestroyOnLoad(gameObject);
		Instance = this;	
	}

	private void Update () {
		Duration -= Time.deltaTime;
		if (Duration <= 0) {
			Destroy(gameObject);
		}
	}
}
