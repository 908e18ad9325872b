/*
 * Attaches flames to the player taken from the spawner and may shake the screen. For about 0.4 s
 * it scales the flames' speed, size and emission by curves, then restores the original values. It
 * keeps burning until the player dies, then stops the flames and starts the smoke.
 */
using UnityEngine;
using System.Collections;

public class ScoreThresholdFlames : MonoBehaviour {
	[SerializeField]
	ParticleSystem _startFlame;
	[SerializeField]
	ParticleSystem _flames;
	[SerializeField]
	ParticleSystem _smoke;
	[SerializeField]
	AnimationCurve _emitAndSpeed;
	[SerializeField]
	AnimationCurve _particleSize;
	[SerializeField]
	bool _screenShake = true;
	
	public ParticleSystem Smoke {
		get {
			return _smoke;
		}
	}
	
	public void SetupEvent (EventSpawner eS) {
		LocalPlayer player = eS.GetImportantObject<LocalPlayer>("player");
		if(player != null) {
			StartCoroutine(FlameRoutine(player));
		}
	}
	
	public IEnumerator FlameRoutine(LocalPlayer player) {
		transform.parent = player.transform;
		Vector3 flameOffset = new Vector3(0, .5f, 0.5f);
		// Vector3.Scale multiplies componentwise, so the offset is multiplied by ControlForZFlip.
		transform.localPosition = Vector3.Scale(flameOffset, CameraRunnerScript.Instance.ControlForZFlip);
		
		if (_screenShake)
			CameraRunnerScript.Instance.CauseScreenShake();
		
		_flames.Play();
		
		// Waiting here means death is polled only after the grow phase ends.
		yield return StartCoroutine(GrowShrink(player));
		
		while(!player.IsDead) {
			yield return null;
		}
		
		_flames.Stop();
		_smoke.Play();
	}
	
	IEnumerator GrowShrink(LocalPlayer player) {
		float origSpeed = _flames.startSpeed;
		float origSize = _flames.startSize;
		float origEmit = _flames.emissionRate;
		
		float timer = 0;
		float duration = .4f;
		while(timer < 1) {
			_flames.startSpeed = origSpeed * _emitAndSpeed.Evaluate(timer);
			_flames.startSize = origSize * _particleSize.Evaluate(timer);
			_flames.emissionRate = origEmit * _emitAndSpeed.Evaluate(timer);
			// Adding deltaTime/0.4 runs timer from 0 to 1 over about 0.4 seconds.
			timer += Time.deltaTime / duration;
			
			if(player.IsDead)
				break;
				
			yield return null;
		}
		// The originals are restored after a normal finish and after a death break alike, so curve
		// values never persist.
		_flames.startSize = origSize;
		_flames.emissionRate = origEmit;
		_flames.startSpeed = origSpeed;
	}
}
