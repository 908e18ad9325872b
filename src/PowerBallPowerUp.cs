/*
 * Gives the player one survived deadly event, then pops. An obstacle hit, getting stuck, falling
 * or a StartJump call launches a god-mode jump. A one-second grace period follows, during which
 * the sprite blends toward red. _godModesRunning counts god-mode coroutines in progress, and while
 * it is positive further obstacle hits only kill the obstacle, on the local player. Only a
 * coroutine that finds the count at 1 runs the grace period. That period then waits for the others
 * to end before calling OnUsedUp, which spawns the pop particle and runs the base handling.
 */
using UnityEngine;
using System.Collections;

public class PowerBallPowerUp : PowerUp {
	private int _godModesRunning = 0;
	private float _gracePeriod = 1.0f;
	[SerializeField] private GameObject _powerballPopParticle;
	
	public override void OnHitObstacle(DeadlyObstacle obstacle) {
        if (_godModesRunning > 0) {
            if (_player.Type == PlayerType.Local) {
                obstacle.KillObstacle(_player);
            }
        }
        else {
            // The obstacle's own death type decides the jump: ceiling types get no upward jump,
            // only zeroed vertical speed.
            StartCoroutine(GodModeJump(obstacle.ObstacleDeathType));
        }
	}
	
	public override void OnStuck() {
		StartCoroutine(GodModeJump(DeathType.KillStop));
	}

	public override void OnFall() {
		StartCoroutine(GodModeJump(DeathType.KillFall));
	}

	public override void OnUsedUp() {
		Instantiate(_powerballPopParticle, _components.parentTransform.position, Quaternion.identity);
		base.OnUsedUp();
	}
	
	/// <summary>
	/// Passing KillCeiling makes this a god mode without the upward jump.
	/// </summary>
	public void StartJump() {
		StartCoroutine(GodModeJump(DeathType.KillCeiling));
	}
	
	IEnumerator GodModeJump(DeathType type = DeathType.None) {
		this._godModesRunning++;
		bool needToJump = !(type == DeathType.KillCeiling || type == DeathType.KillNightCeiling);
		
		this._components.collider.isTrigger = true;
		this._components.goatAnimator.Play("Jump");
		this.ForceJump(needToJump);
		yield return null;
		if (needToJump) {
			// The first wait lasts while the direction is Constant or Falling, and the second then
			// lasts while it is Falling; the collider stays a trigger until both end.
			yield return StartCoroutine(this.WaitWhileGoingY(Enums.YDirection.Constant, Enums.YDirection.Falling));
			yield return StartCoroutine(this.WaitWhileGoingY(Enums.YDirection.Falling));
		}
		this._components.collider.isTrigger = false;
		yield return StartCoroutine(SurviveUntilGround());
		if (this._godModesRunning == 1) {
			yield return StartCoroutine(this.SurviveGracePeriod());
		}
		this._godModesRunning--;
	}
	
	private void ForceJump(bool needToJump) {
		Movement state = this._player.CurrentMovement;
		if (needToJump) {
			state.Grounded = false;
			state.Jumping = true;
			Vector2 vel = this._components.rigidbody.velocity;
			vel.y = state.JumpSpeed;
			this._components.rigidbody.velocity = vel;
			_player.GetComponent<AudioSource>().Play();
		} else {
			Vector2 vel = this._components.rigidbody.velocity;
			vel.y = 0f;
			this._components.rigidbody.velocity = vel;
		}
	}
	
	private IEnumerator WaitWhileGoingY(params Enums.YDirection[] directions) {
		while (GoingTheseDirections(directions)) {
			yield return null;
		}
	}
	
	private bool GoingTheseDirections(params Enums.YDirection[] directions) {
		foreach (Enums.YDirection direction in directions) {
			if (this._player.CurrentMovement.CurrentYDirection == direction) {
				return true;
			}
		}
		return false;
	}
	
	private IEnumerator SurviveUntilGround() {
		while (!this._player.CurrentMovement.Grounded) {
			// Visibility is checked after each frame, and an off-screen player is moved above the
			// camera view.
			yield return null;
			if (!this._components.renderer.isVisible) {
				yield return StartCoroutine(this.SpawnAboveTheScene());
			}
		}
	}
	
	private IEnumerator SpawnAboveTheScene() {
		Vector2 vel = this._components.rigidbody.velocity;
		vel.y = 0f;
		this._components.rigidbody.velocity = vel;
		// The new y is the top edge of the view (viewport point (1,1,1)) plus half the renderer
		// height; x and z are kept.
		this._components.parentTransform.position 
			= new Vector3(
				this._components.parentTransform.position.x,
				Camera.main.ViewportToWorldPoint(Vector3.one).y + _components.renderer.bounds.extents.y,
				this._components.parentTransform.position.z);
		while (!this._components.renderer.isVisible) {
			yield return null;
		}
	}

	private IEnumerator SurviveGracePeriod() {
		float timer = 0f;
		Color originalColor = _components.powerUpSprite.color;
		
		while (timer <= 1f) {
			// Ghosts blend toward red at 0.3 alpha, while the local player blends toward opaque
			// red.
			var redColor = _player.Type == PlayerType.Ghost ? new Color(1f, 0f, 0f, 0.3f) : Color.red;
			// timer runs from 0 to 1 over the grace period and is passed as the blend factor from
			// the starting colour.
			_components.powerUpSprite.color = Colorx.Slerp(originalColor, redColor, timer);
			if (!this._components.renderer.isVisible) {
				yield return StartCoroutine(this.SurviveUntilGround());
			}
			// With _gracePeriod at 1, the loop lasts about one second plus any time spent off
			// screen.
			timer += Time.deltaTime / _gracePeriod;
			yield return null;
		}
		while (this._godModesRunning > 1) {
			yield return null;
		}
		// Reached only once no other god mode is still running.
		OnUsedUp();
	}
}
