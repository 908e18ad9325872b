/*
 * Swallows suckable obstacles into the power-up for up to three hits, then throws them back out as
 * physics debris with an explosion before the base used-up handling runs. OnHitObstacle counts
 * each suckable hit in _timesUsed. Hits one to three start SuckRoutine, which pulls a local
 * player's obstacle into the power-up and stores it in _itemsInBuster. The third suck ends by
 * calling OnUsedUp, whose FinalRoutine reads that list. A fourth suckable hit goes to the player's
 * default obstacle handling and calls base.OnUsedUp directly, with no explosion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BusterPowerUp : PowerUp {
	[SerializeField] private AudioClip _explodeSound;
	[SerializeField] private LayerMask _whatIsGround;
	[SerializeField] private AnimationCurve _suckCurve;
	
	/// <summary>
	/// Counts suckable hits and picks the activate clip, so hits 1 to 3 play "Buster/Activate/01"
	/// to "/03".
	/// </summary>
	private int _timesUsed;
	private List<GameObject> _itemsInBuster = new List<GameObject>();
		
	public override void OnStartGame() {
        _components.powerUpAnimator.Play("Buster/Start");
    }
	
	public override void OnHitObstacle(DeadlyObstacle obstacle) {
		// Obstacles that cannot be sucked are ignored here and neither count a use nor reach
		// default handling.
		if (obstacle.BusterCanSuck()) {
			_timesUsed++;
			if (_timesUsed < 4) {
				StartCoroutine(SuckRoutine(obstacle));
			}
            else {
                _player.DefaultHitObstacle(obstacle);
                base.OnUsedUp();
            }
		}
	}
	
	public override void OnUsedUp() {
		StartCoroutine(FinalRoutine());
	}
	
	private float DistanceToGround(Transform transform) {
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), new Vector2(0f, -1f), Mathf.Infinity, _whatIsGround);
		if (hit) {
			return transform.position.y - hit.collider.transform.position.y;
		}
		return Mathf.Infinity;
	}

	private IEnumerator SuckRoutine(DeadlyObstacle obstacle) {
        if (_timesUsed == 1 &&  _player.OnUsedPowerUp != null)
           _player.OnUsedPowerUp(Type);

        SoundManager.Instance.Play(ActivateSound);
		_components.powerUpAnimator.Play("Buster/Activate/0" + _timesUsed);

		float timer = 0f;
		// Clip length in seconds as frame count over fps, e.g. 12 frames at 24 fps gives 0.5, so
		// the suck loop below lasts one play of the activate clip.
		float duration = _components.powerUpAnimator.CurrentClip.frames.Length / _components.powerUpAnimator.CurrentClip.fps; 
		Debug.Log("Duration is : " + duration);
		// Only the local player moves the obstacle; for other player types just the sound and
		// animation play, and the third-hit check below runs at once.
		if (_player.Type == PlayerType.Local) {
			_itemsInBuster.Add(obstacle.gameObject);
			Transform suckedUp = obstacle.transform;
			// Parenting the obstacle to this object makes it move with the player while it is
			// pulled in.
			suckedUp.parent = transform;
			Vector3 originalPosition = suckedUp.localPosition;
			Quaternion originalRotation = suckedUp.rotation;
			Vector3 originalScale = suckedUp.localScale;
			Vector3 smallScale = Vector3.one * 0.01f;
			
			// One curve value drives position, spin and shrink together; at a curve value of 1 the
			// obstacle reaches the target, is turned 365 degrees and is scaled to 0.01.
			while (timer < 1f) {
				suckedUp.localPosition = Vector3.Slerp(originalPosition, _components.powerUpTransform.localPosition, _suckCurve.Evaluate(timer));
			  	suckedUp.rotation = Quaternion.Euler(new Vector3(0f, 0f, _suckCurve.Evaluate(timer) * 365f));
				suckedUp.localScale = Vector3.Lerp(originalScale, smallScale, _suckCurve.Evaluate(timer));
			   	timer += Time.deltaTime / duration;
			   	yield return null;
			}
			// Hidden rather than destroyed, with scale and rotation put back, so FinalRoutine can
			// show it again at normal size; its position stays at the pull target.
			suckedUp.GetComponent<Renderer>().enabled = false;
			suckedUp.localScale = originalScale;
			suckedUp.rotation = originalRotation;
		}
		// On the third suck the explosion starts only after the pull animation above has finished.
		if (_timesUsed == 3) {
			OnUsedUp();
		}
	}
	
	private IEnumerator FinalRoutine() {
		// Index 0 holds the leftward force range and index 1 the rightward one, chosen by
		// directionX below.
		int[] xForceMin = new int[] {-250, 800};
		int[] xForceMax = new int[] {-750, 1500};
		int yForceMax = 1500;
		int yForceMin = 750;
		foreach(GameObject item in _itemsInBuster) {
			// Items destroyed since they were sucked in read as null and are skipped.
			if (item != null) {
				item.GetComponent<Renderer>().enabled = true;
				// The collider is turned off so the thrown debris no longer counts as an obstacle.
				item.GetComponent<Collider2D>().enabled = false;
				item.transform.parent = null;
				Rigidbody2D newRigidbody = item.AddComponent<Rigidbody2D>();
				// Force and torque are applied only when AddComponent actually returned a body.
				if (newRigidbody != null) {
					newRigidbody.gravityScale = 6f;
					newRigidbody.fixedAngle = false;
					int directionX = Random.Range(0, 2); // 0 == Left; 1 == Right;
					newRigidbody.AddForce(new Vector2(Random.Range(xForceMin[directionX], xForceMax[directionX]), Random.Range(yForceMin, yForceMax)));
					newRigidbody.AddTorque(Random.Range(-1000f, 1000f));
				}
			}
		}
		_components.powerUpAnimator.Play("Explosion");
		SoundManager.Instance.Play(_explodeSound);

		// Waits for the explosion clip to end before the base used-up handling runs.
		while (_components.powerUpAnimator.IsPlaying("Explosion")) {
			yield return null;
		}
		base.OnUsedUp();
	}
}
