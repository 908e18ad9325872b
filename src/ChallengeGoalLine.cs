/*
 * Challenge goal marker. The first local-player entry plays a sound and an explosion and then
 * destroys the marker, and each exit sets BeatChallenge on ReplayPlayer.
 */
using UnityEngine;
using System.Collections;

public class ChallengeGoalLine : MonoBehaviour {
	
	[SerializeField] private ParticleSystem _explosion;
	[SerializeField] private AudioSource _audioSource;
	/// <summary>
	/// Limits the sound and explosion to the first entry.
	/// </summary>
	private bool _triggered;
	
	private void OnTriggerEnter2D(Collider2D other){
		if(other.GetComponent<LocalPlayer>() != null && !_triggered){
			_triggered = true;
			_audioSource.Play();
			StartCoroutine(Explode());
		}
	}
	
	private void OnTriggerExit2D(Collider2D other){
		if(other.GetComponent<LocalPlayer>() != null){
			ReplayPlayer.Instance.BeatChallenge = true;
		}
	}
	
	public IEnumerator Explode(){
		gameObject.GetComponent<Renderer>().enabled = false;
		_explosion.Play();
		yield return new WaitForSeconds(_explosion.startLifetime + 0.1f);
		Destroy(this.gameObject);
	}
}
