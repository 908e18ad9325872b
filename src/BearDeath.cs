/*
 * Plays out a scripted death for a spawned body. WilDeath turns the requested death type into a
 * final type and picks the first matching DeathInfo. It then plays the death sound, optionally
 * shakes the body, snaps it to the killer or to the last movement position, configures the
 * Rigidbody2D, swaps the sprite library, plays the animation and applies force. When the DeathInfo
 * asks for it, a coroutine watches the _grounded flag, which the collision callbacks maintain, to
 * play a landing animation and sounds.
 */
using UnityEngine;
using System.Collections;

public class BearDeath : MonoBehaviour {
	[SerializeField] private AnimationCurve _deathVibrateProfile;
	[SerializeField] private tk2dSpriteAnimation _jungleAnimationLibrary;
	[SerializeField] private tk2dSpriteAnimation _wilAnimationLibrary;
	[SerializeField] private tk2dSpriteAnimation _wilJungleAnimationLibrary;
	[SerializeField] private CachedComponents _cachedComponents;
	[SerializeField] private AudioClip[] _landOnBack;
	[SerializeField] private LayerMask _whatIsGround;

	private Transform _transform;
	/// <summary>
	/// Starts true, so WaitForGround first waits for the body to leave the ground before waiting
	/// for it to land.
	/// </summary>
	private bool _grounded = true;

	private void Awake() {
		_transform = transform;
	}

	/// <summary>
	/// Jitters the power-up transform around its local origin. Starting from 1, the timer drops by
	/// deltaTime/0.5, so a call with 1 lasts about half a second. Each frame the offset gets a
	/// random angle and a length of the profile curve at the current timer times a random 0–1
	/// factor.
	/// </summary>
	private IEnumerator BodyShake(float shakeTimer) {
		while(shakeTimer > 0) {
			shakeTimer -= Time.deltaTime / 0.5f;
			Vector3 vibrateOffset = Vector3.zero;

			float magnitude = _deathVibrateProfile.Evaluate(shakeTimer) * Random.value;
			float angle = Random.value * Mathf.PI * 2;

			vibrateOffset.x += Mathf.Cos(angle) * magnitude;
			vibrateOffset.y += Mathf.Sin(angle) * magnitude;

			_cachedComponents.powerUpTransform.localPosition = vibrateOffset;

			yield return null;
		}
	}

	/// <summary>
	/// Returns without doing anything when no DeathInfo matches the final type or the match is of
	/// type None. killer may be null, in which case the body is placed at movement.LastPosition.
	/// </summary>
	public void WilDeath(DeathInfo[] deathInfos, Movement movement, Enums.PlayerSkinType skin, DeathType death = DeathType.None, DeadlyObstacle killer = null) {
		DeathInfo deathInfo = GetDeathInfo(deathInfos, movement, death, killer);

		if(deathInfo == null || deathInfo.Type == DeathType.None) {
			return;
		}

		PlayDeathSounds(deathInfo, killer);
		if(deathInfo.ShakePlayer) {
			StartCoroutine(BodyShake(1f));
		}
		SetPosition(deathInfo, movement, killer);
		StopPlayer(deathInfo, killer);
		SetAnimation(deathInfo, killer, skin);
		HandlePhysics(deathInfo);

		if(killer != null && killer.Right != null) { // disable the score collider if we are right about to hit it
			killer.Right.GetComponent<Collider2D>().enabled = false;
			killer.Right.PAward.GetComponent<Collider2D>().enabled = false;
		}
	}

	/// <summary>
	/// Reclassifies a death from the body's situation. KillStop stays KillStop only within 0.75
	/// units of the ground and otherwise becomes KillSmackWall; 2 units up, or no ground hit at all
	/// (infinity), both give KillSmackWall. KillFloor stays hard when vertical motion is Constant
	/// or when falling within 0.5 units, and otherwise becomes KillFloorSoft. Cases that break out
	/// use the killer's own death type, so they need a non-null killer. Unlisted types pass through
	/// unchanged.
	/// </summary>
	private DeathType DetermineDeathType(DeathType death, DeadlyObstacle killer, Movement movement) {
		Debug.Log("Original death type is " + death.ToString());
		switch(death) {
			case DeathType.KillStop:
				return DistanceToGround() <= 0.75f ? DeathType.KillStop : DeathType.KillSmackWall;
			case DeathType.KillCeiling:
				return DeathType.KillCeiling;
			case DeathType.KillFloor:
				return movement.CurrentYDirection == Enums.YDirection.Constant || (DistanceToGround() <= 0.5f && movement.CurrentYDirection == Enums.YDirection.Falling) ? 
					DeathType.KillFloor : DeathType.KillFloorSoft;
			case DeathType.KillLeft:
				break;
			case DeathType.KillNightFloor:
				break;
			case DeathType.KillNightCeiling:
				break;
			case DeathType.KillNightDoubleRight:
				break;
			case DeathType.KillNightDoubleLeft:
				break;
			case DeathType.None:
				return DeathType.None;
			default:
				return death;
		}

		return killer.ObstacleDeathType;
	}

	/// <summary>
	/// Linear scan in which the first entry whose Type equals the final type wins, so later
	/// duplicates are ignored; null is returned when none match.
	/// </summary>
	private DeathInfo GetDeathInfo(DeathInfo[] deathInfos, Movement movement, DeathType type, DeadlyObstacle killer) {
		DeathType finalDeathType = DetermineDeathType(type, killer, movement);

		foreach(DeathInfo info in deathInfos) {
			if(info.Type == finalDeathType) {
				return info;
			}
		}

		return null;
	}

	private void PlayDeathSounds(DeathInfo info, DeadlyObstacle killer) {
		if(EventManager.PlayDeathSound != null) {
			EventManager.PlayDeathSound(info.Type);
		}
	}

	private void SetPosition(DeathInfo info, Movement movement, DeadlyObstacle killer) {
		if(killer != null) {
			AlignWilToDeath(killer.transform.position, info.Offset);
		} else {
			_transform.position = movement.LastPosition;
		}
	}

	private void StopPlayer(DeathInfo info, DeadlyObstacle killer) {
		// isKinematic is always assigned from the DeathInfo, while velocity and angular velocity
		// are only overwritten when their flags are set.
		_cachedComponents.rigidbody.isKinematic = info.BecomeKinematic;

		if(info.SetVelocity) {
			_cachedComponents.rigidbody.velocity = info.Velocity;
		}

		if(info.SetAngularVelocity) {
			_cachedComponents.rigidbody.angularVelocity = info.AngularVelocity;
		}
	}

	/// <summary>
	/// A non-Wil skin outside the Jungle level skin keeps whatever library the animator already
	/// has. The night death types call back into killer, so killer must be non-null for them.
	/// </summary>
	private void SetAnimation(DeathInfo info, DeadlyObstacle killer, Enums.PlayerSkinType skin) {
		if(skin == Enums.PlayerSkinType.Wil) {
			if(UnlockManager.Instance.CurrentLevelSkin == Enums.LevelSkinType.Jungle) {
				_cachedComponents.goatAnimator.Library = _wilJungleAnimationLibrary;
			} else {
				_cachedComponents.goatAnimator.Library = _wilAnimationLibrary;
			}
		} else {
			if(UnlockManager.Instance.CurrentLevelSkin == Enums.LevelSkinType.Jungle) {
				_cachedComponents.goatAnimator.Library = _jungleAnimationLibrary;
			}
		}

		_cachedComponents.goatAnimator.Play(info.AnimationName);
		switch(info.Type) {
			case DeathType.KillNightFloor:
			case DeathType.KillNightCeiling:
			case DeathType.KillNightDoubleRight:
			case DeathType.KillNightDoubleLeft:
				killer.PlayDeathAnimation(false);
				break;
		}
	}

	private void HandlePhysics(DeathInfo info) {
		if(info.ApplyForce) {
			Debug.Log("Adding this force" + info.Force);
			_cachedComponents.rigidbody.AddForce(info.Force);
		}
		if(info.WaitForGround) {
			StartCoroutine(WaitForGround());
		}
	}

	/// <summary>
	/// x and y are the killer position plus the offset as given; only the offset's z component is
	/// multiplied by the camera's ControlForZFlip before being added.
	/// </summary>
	private void AlignWilToDeath(Vector3 colliderPosition, Vector3 offset) {
		Vector3 position = _transform.position;
		position.x = colliderPosition.x + offset.x;
		position.y = colliderPosition.y + offset.y;
		offset = Vector3.Scale(offset, CameraRunnerScript.Instance.ControlForZFlip);
		position.z = colliderPosition.z + offset.z;
		_transform.position = position;
	}

	/// <summary>
	/// A single 2.5 second budget is shared by both phases: first wait to leave the ground, then
	/// wait to touch it again. If the budget runs out in either phase, the coroutine ends without
	/// the Land animation or sounds.
	/// </summary>
	private IEnumerator WaitForGround() {
		float waitCounter = 2.5f;
		if(_grounded) { // first wait until we are definitely not grounded
			while(_grounded) {
				waitCounter -= Time.deltaTime;
				if(waitCounter < 0) { yield break; }
				yield return null;
			}
		}

		while(!_grounded) {
			waitCounter -= Time.deltaTime;
			if(waitCounter < 0) { yield break; }
			yield return null;
		}

		_cachedComponents.goatAnimator.Play("Land");
		StartCoroutine(PlayPausePlay(_landOnBack, 0.1f));
	}

	/// <summary>
	/// Polls each frame until the given animation stops playing, then starts the landing sound
	/// sequence and plays the next animation.
	/// </summary>
	private IEnumerator PlayAfterAnimationEnd(string currentAnimation, string nextAnimation, tk2dSpriteAnimator anim) {
		while(anim.IsPlaying(currentAnimation)) { yield return null; }

		StartCoroutine(PlayPausePlay(_landOnBack, 0.1f));
		anim.Play(nextAnimation);
	}

	/// <summary>
	/// Plays each clip in order with the pause after every one, including the last; an empty array
	/// plays nothing.
	/// </summary>
	private IEnumerator PlayPausePlay(AudioClip[] clips, float pause = 0) {
		foreach(AudioClip clip in clips) {
			SoundManager.Instance.Play(clip);
			yield return new WaitForSeconds(pause);
		}
	}

	/// <summary>
	/// Only a contact whose normal points almost straight up (y above 0.95) counts as ground;
	/// steeper contacts leave the flag as it was.
	/// </summary>
	private void OnCollisionStay2D(Collision2D col) {
		foreach(ContactPoint2D contact in col.contacts) {
			if(contact.normal.y > 0.95f) { _grounded = true; }
		}
	}

	/// <summary>
	/// Any collision ending clears the flag, even while another ground contact remains; the next
	/// OnCollisionStay2D sets it again.
	/// </summary>
	private void OnCollisionExit2D(Collision2D col) {
		_grounded = false;
	}

	/// <summary>
	/// Casts straight down against _whatIsGround and returns the height above the hit collider's
	/// transform origin, not above the hit point. With no hit it returns infinity, which fails both
	/// distance checks in DetermineDeathType.
	/// </summary>
	private float DistanceToGround() {
		RaycastHit2D ground = Physics2D.Raycast(new Vector2(_transform.position.x, _transform.position.y), new Vector2(0, -1), Mathf.Infinity, _whatIsGround);
		if(ground) {
			return _transform.position.y - ground.collider.transform.position.y;
		}
		return Mathf.Infinity;
	}
}
