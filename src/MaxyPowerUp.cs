/*
 * Lets the player survive up to three deadly events (obstacle hits, getting stuck, falling), each
 * followed by a short grace period, then explodes and finishes. Each event starts a god-mode
 * coroutine that raises _godModesRunning, and while that count is positive any further obstacle
 * hit just kills the obstacle. Outside a grace period each event also runs ShowHitEffects, which
 * raises _timesUsed. The first use dims the flame and changes the run clip, the second hides the
 * flame and starts blinking, and the third stops the blink and runs the explosion.
 * SurviveGracePeriod calls OnUsedUp once three uses are reached.
 */
using UnityEngine;
using System.Collections;

public class MaxyPowerUp : PowerUp {
	[SerializeField] private float _gracePeriodDuration = 0.5f;
	[SerializeField] private AudioClip _explodeSound;
	[SerializeField] private ParticleSystem _flame;
	[SerializeField] tk2dSpriteAnimator _explosion;
	/// <summary>
	/// Number of god-mode coroutines in progress; a god mode that finds it at 1 when it reaches its
	/// check runs the grace period, and the others only decrement it.
	/// </summary>
	private int _godModesRunning;
	private int _timesUsed;
	private string _runAnimation = "Maxy/Run/0";
	private string _noPowerUpRun = "Run"; 
	/// <summary>
	/// Lowered to 76 for ghost players in ChangeFlameColor, which makes their flame translucent.
	/// </summary>
	private byte _flameAlpha = 255;
	
	/// <summary>
	/// True while SurviveGracePeriod runs; events in that window do not start ShowHitEffects and so
	/// use up nothing.
	/// </summary>
	private bool _onGraceperiod;
	private Coroutine _blink;
	
	/// <summary>
	/// Unsubscribes from the player's start event and puts the collider back to solid, so disabling
	/// the power-up cannot leave the player as a trigger.
	/// </summary>
	private void OnDisable() {
		_player.OnStartGame -= OnStartGame;
		_components.collider.isTrigger = false;
	}
	
	public override void OnHitObstacle(DeadlyObstacle obstacle) {
		// During god mode only the local player kills the obstacle; for other player types the hit
		// has no effect.
		if (_godModesRunning > 0) {
			if (_player.Type == PlayerType.Local) {
				obstacle.KillObstacle(_player);
			}
		}
		else {
			StartCoroutine(GodModeKill(obstacle));
		}
	}
	
	public override void OnStuck() {
		StartCoroutine(GodModeJump(DeathType.KillStop));
	}
	
	public override void OnFall() {
		StartCoroutine(GodModeJump(DeathType.KillFall));
	}
	
	public override void OnUsedUp() {
		base.OnUsedUp();
	}
	
	private IEnumerator OnUsedRoutine() {
		_components.powerUpSprite.color = Color.white;

		if (_player.Type == PlayerType.Local)
			SoundManager.Instance.Play(_explodeSound);

		yield return StartCoroutine(PlayExplosion());
		_components.goatAnimator.Play(_noPowerUpRun);
        base.OnUsedUp();
	}

    public override void OnStartGame()
    {
        gameObject.transform.localPosition = new Vector3(-0.9f, 0.4f, 0.5f);
        // Appending 0 plays "Maxy/Run/00"; after the first use ShowHitEffects switches to
        // "Maxy/Run/01".
        _components.powerUpAnimator.Play(_runAnimation + 0);
		ChangeFlameColor();
    }
    
    private void ChangeFlameColor() {
		Enums.PlayerSkinType skinType;
		// Ghosts take the skin they recorded, while the local player uses the currently unlocked
		// skin.
		if (_player.Type == PlayerType.Ghost) {
			GhostPlayer ghost = _player as GhostPlayer;
			skinType = ghost.PlayerSkin;
			_flameAlpha = 76;
		}
		else {
			skinType = UnlockManager.Instance.CurrentPlayerSkin;
		}
		
		// JackBlonde and JackBrown share the same green, and any skin not listed gets the default
		// colour.
		switch (skinType) {
		case Enums.PlayerSkinType.Elsa:
			_flame.startColor = new Color32(50, 180, 255, _flameAlpha);
			break;
		
		case Enums.PlayerSkinType.Mario:
    		_flame.startColor = new Color32(255, 190, 125, _flameAlpha);
			break;
		
		case Enums.PlayerSkinType.Batman:
    		_flame.startColor = new Color32(255, 80, 80, _flameAlpha);
			break;
		
		case Enums.PlayerSkinType.JackBlonde:
    		_flame.startColor = new Color32(120, 255, 130, _flameAlpha);
			break;
		
		case Enums.PlayerSkinType.JackBrown:
    		_flame.startColor = new Color32(120, 255, 130, _flameAlpha);
			break;
		
		case Enums.PlayerSkinType.Richy:
    		_flame.startColor = new Color32(255, 255, 0, _flameAlpha);
			break;

		case Enums.PlayerSkinType.SailorMoon:
    		_flame.startColor = new Color32(255, 55, 195, _flameAlpha);
			break;
			
		default:
    		_flame.startColor = new Color32(255, 111, 255, _flameAlpha);
			break;
		}
		_flame.Play();
	}
	
	private IEnumerator ShowHitEffects(bool showExplosion) {
		_timesUsed++;
		// The explosion only plays for obstacle hits; stuck and fall events pass false and skip
		// it.
		if (_timesUsed == 1) {
			if (showExplosion) {
				SoundManager.Instance.Play(ActivateSound);
				yield return StartCoroutine(PlayExplosion());
			}
			_flame.startColor = new Color32(75, 75, 75, _flameAlpha);
			_components.powerUpAnimator.Play(_runAnimation + _timesUsed);

            if (_player.OnUsedPowerUp != null)
                _player.OnUsedPowerUp(Type);
		}
		else if (_timesUsed == 2) { 
			// The current clip is kept so it can be played again after the explosion.
			tk2dSpriteAnimationClip previousAnimation = this._components.powerUpAnimator.CurrentClip;
			if (showExplosion) {
				SoundManager.Instance.Play(ActivateSound);
				yield return StartCoroutine(PlayExplosion());
			}
			_flame.gameObject.SetActive(false);
			_components.powerUpAnimator.Play(previousAnimation);
			_blink = StartCoroutine(Blink());
		}
		else {
			// The third use stops the endless Blink loop before the final routine.
			if (_blink != null) StopCoroutine(_blink);
			StartCoroutine(OnUsedRoutine());
		}
	}
	
	private IEnumerator PlayExplosion() {
		_explosion.GetComponent<Renderer>().enabled = true;
		_explosion.Play();
		while (_explosion.IsPlaying(_explosion.CurrentClip)) {
			yield return null;
		}
		_explosion.GetComponent<Renderer>().enabled = false;
	}
	
	/// <summary>
	/// Steps the sprite colour by 0.1 per RGB channel every 0.02 s, leaving alpha unchanged, and
	/// reverses direction whenever the colour equals white or black. It never ends by itself and is
	/// stopped through _blink.
	/// </summary>
	private IEnumerator Blink() {
		Color currentColor = _components.powerUpSprite.color;
		Color factor = new Color(0.1f, 0.1f, 0.1f, 0f);
		int signal = -1;
		while (true) {
			currentColor += factor * signal;
			if (currentColor == Color.white || currentColor == Color.black) {
				signal = -signal;
			}
			_components.powerUpSprite.color = currentColor;
			yield return new WaitForSeconds(0.02f);
		}
	}
	
	/// <summary>
	/// God mode for an obstacle hit: the local player kills the obstacle, and only the first
	/// concurrent god mode waits out the grace period.
	/// </summary>
	private IEnumerator GodModeKill(DeadlyObstacle obstacle) {
		_godModesRunning++;
		if (!_onGraceperiod) {
			StartCoroutine(ShowHitEffects(true));
		}
		if (_player.Type == PlayerType.Local) {
			obstacle.KillObstacle(_player);
		}
		if (_godModesRunning == 1) {
			yield return StartCoroutine(SurviveGracePeriod());
		}
		_godModesRunning--;
	}
	
	private IEnumerator GodModeJump(DeathType type = DeathType.None) {
		_godModesRunning++;
		if (!_onGraceperiod) {
			StartCoroutine(ShowHitEffects(false));
		}
		
		// Ceiling deaths get no upward jump; ForceJump only zeroes vertical speed.
		bool needToJump = !(type == DeathType.KillCeiling || type == DeathType.KillNightCeiling);
		
		// The collider is a trigger during the jump, so the player passes through things until it
		// is made solid again below.
		_components.collider.isTrigger = true;
		_components.goatAnimator.Play("Jump");
		ForceJump(needToJump);
		// Waits one frame before reading the movement direction, so the new velocity can show in
		// CurrentYDirection.
		yield return null;
		if (needToJump) {
			// The first wait lasts while the direction is Constant or Falling, and the second then
			// lasts while it is Falling.
			yield return StartCoroutine(WaitWhileGoingY(Enums.YDirection.Constant, Enums.YDirection.Falling));
			yield return StartCoroutine(WaitWhileGoingY(Enums.YDirection.Falling));
		}
		_components.collider.isTrigger = false;
		yield return StartCoroutine(SurviveUntilGround());
		if (_godModesRunning == 1) {
			yield return StartCoroutine(SurviveGracePeriod());
		}
		_godModesRunning--;
	}
	
	/// <summary>
	/// With a jump it marks the movement as airborne and jumping, sets vertical speed to JumpSpeed
	/// and plays the player's AudioSource; without one it only zeroes vertical speed.
	/// </summary>
	private void ForceJump(bool needToJump) {
		Movement state = _player.CurrentMovement;
		if (needToJump) {
			state.Grounded = false;
			state.Jumping = true;
			Vector2 vel = _components.rigidbody.velocity;
			vel.y = state.JumpSpeed;
			_components.rigidbody.velocity = vel;	
			_player.GetComponent<AudioSource>().Play();			
		} else {
			Vector2 vel = _components.rigidbody.velocity;
			vel.y = 0f;
			_components.rigidbody.velocity = vel;
		}
	}
	
	private IEnumerator WaitWhileGoingY(params Enums.YDirection[] directions) {
		while (GoingTheseDirections(directions)) {
			yield return null;
		}
	}
	
	/// <summary>
	/// True if the current direction matches any listed value; an empty list gives false.
	/// </summary>
	private bool GoingTheseDirections(params Enums.YDirection[] directions) {
		foreach (Enums.YDirection direction in directions) {
			if (_player.CurrentMovement.CurrentYDirection == direction) {
				return true;
			}
		}
		return false;
	}
	
	private IEnumerator SurviveUntilGround() {
		while (!_player.CurrentMovement.Grounded) {
			yield return null;
			// Checked after each frame: a player that has left the screen is moved back above the
			// view before falling on.
			if (!_components.renderer.isVisible) {
				yield return StartCoroutine(SpawnAboveTheScene());
			}
		}
	}
	
	/// <summary>
	/// Zeroes vertical speed and sets y to the top edge of the camera view, found from viewport
	/// point (1,1,1), plus half the renderer height, keeping x and z. It then waits until the
	/// renderer is visible again.
	/// </summary>
	private IEnumerator SpawnAboveTheScene() {
		Vector2 vel = _components.rigidbody.velocity;
		vel.y = 0f;
		_components.rigidbody.velocity = vel;
		_components.parentTransform.position 
			= new Vector3(
				_components.parentTransform.position.x,
				Camera.main.ViewportToWorldPoint(Vector3.one).y + _components.renderer.bounds.extents.y,
				_components.parentTransform.position.z);
		while (!_components.renderer.isVisible) {
			yield return null;
		}
	}
	
	private IEnumerator SurviveGracePeriod() {
		_onGraceperiod = true;
		float timer = 0f;
		while (timer <= 1f) {
			if (!_components.renderer.isVisible) {
				yield return StartCoroutine(SurviveUntilGround());
			}
			// Progress per frame is deltaTime over the duration, so with the default 0.5 s the
			// loop lasts about half a second plus any time spent off screen.
			timer += Time.deltaTime / _gracePeriodDuration;
			yield return null;
		}
		// Waits until it is the only god mode left before the grace flag is cleared.
		while (_godModesRunning > 1) {
			yield return null;
		}
		_onGraceperiod = false;
		if (_timesUsed >= 3) {
			OnUsedUp();
		}
	}
}
