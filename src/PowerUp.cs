/*
 * Base power-up that, once Init runs, replaces selected Player gameplay delegates with its own
 * virtual methods so that subclasses can change movement, jumping and death handling. Each Has
 * flag chooses between installing this method and asking the player to reset that hook, and the
 * two input hooks are installed only for local players. The default death handlers run the
 * player's default behaviour and then retire the power-up through OnUsedUp. Init must run before
 * any other method, since the others read _player and _components.
 */
using UnityEngine;

[System.Serializable]
public class PowerUp : MonoBehaviour {
	public Enums.PowerUpType Type;

	public bool HasJumpInput;
	public bool HasSetVelocity;
	public bool HasPerformJump;
	public bool HasCheckStuck;
	public bool HasCheckFall;
	public bool HasOnHitObstacle;
	public bool HasOnStuck;
	public bool HasOnFall;
	public bool HasOnStartGame;

	public bool DisableGoatTrotter;

	public AudioClip EquipSound;
	public AudioClip ActivateSound;
	public AudioClip UsedUpSound;

	protected Player _player;
	protected CachedComponents _components;

	public PowerUp() { }

	/// <summary>
	/// Only records the click time; PerformJump decides later whether that click still counts.
	/// </summary>
	public virtual void JumpInput() {
		if(Input.GetMouseButtonDown(0)) {
			_player.CurrentMovement.JumpTime = Time.time;
		}
	}

	public virtual void SetVelocity() {
		Rigidbody2D rigidbody = _components.rigidbody;

		rigidbody.velocity = new Vector2(_player.CurrentMovement.MoveSpeed, rigidbody.velocity.y);
	}

	/// <summary>
	/// A jump starts only when grounded, not already jumping, and the last click falls within
	/// Movement.JUMPBUFFERINSECS, so a click made just before landing still jumps on landing. Being
	/// airborne clears Jumping, so the next grounded call can jump again.
	/// </summary>
	public virtual void PerformJump() {
		Movement currentMovement = _player.CurrentMovement;
		Rigidbody2D rigidbody = _components.rigidbody;

		if(currentMovement.Grounded) {
			if(!currentMovement.Jumping && (Time.time - currentMovement.JumpTime < Movement.JUMPBUFFERINSECS)) {
				currentMovement.Grounded = false;
				currentMovement.Jumping = true;

				Vector2 velocity = rigidbody.velocity;
				velocity.y = currentMovement.JumpSpeed;
				rigidbody.velocity = velocity;

				GetComponent<AudioSource>().Play();

				if(_player.Type == PlayerType.Local && LifetimeStatsManager.MyStats != null) {
					++LifetimeStatsManager.MyStats.TotalJumps;
				}

			}
		} else {
			currentMovement.Jumping = false;
		}

	}

	public virtual void CheckFall() { }
	public virtual void CheckStuck() { }

	public virtual void OnEquip() { }

	/// <summary>
	/// With callUsedUpEvent true it first raises OnUsedPowerUp with this Type; the parameterless
	/// overload never raises it. Both report None as equipped, play the used-up sound and destroy
	/// this object.
	/// </summary>
	public virtual void OnUsedUp(bool callUsedUpEvent) {
		if(callUsedUpEvent && _player.OnUsedPowerUp != null) { _player.OnUsedPowerUp(Type); }
		if(_player.OnEquipPowerUp != null) { _player.OnEquipPowerUp(Enums.PowerUpType.None); }

		if(UsedUpSound != null) { SoundManager.Instance.Play(UsedUpSound); }
		Destroy(gameObject);
	}

	public virtual void OnUsedUp() {
		if(_player.OnEquipPowerUp != null) { _player.OnEquipPowerUp(Enums.PowerUpType.None); }

		if(UsedUpSound != null) { SoundManager.Instance.Play(UsedUpSound); }
		Destroy(gameObject);
	}
	
	public virtual void OnHitObstacle(DeadlyObstacle obstacle) {
		_player.DefaultHitObstacle(obstacle);

		Debug.Log("Calling OnUsedUp from OnHitObstacle");
		OnUsedUp();
	}

	public virtual void OnStuck() {
		_player.DefaultStuck();

		Debug.Log("Calling OnUsedUp from OnStuck");
		OnUsedUp();
	}

	public virtual void OnFall() {
		_player.DefaultFall();

		Debug.Log("Calling OnUsedUp from OnFall");
		OnUsedUp();
	}

	public virtual void OnStartGame() { }

	public virtual void Init(Player player) {
		_player = player;
		_components = _player.Components;
		bool isHuman = _player.Type == PlayerType.Local;

		// intercept the event handlers dependent on input
		if(HasJumpInput && isHuman) { _player.JumpInput = JumpInput; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.JumpInput); }

		// intercept the event handlers not dependent on input
		if(HasSetVelocity) { _player.SetVelocity = SetVelocity; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.SetVelocity); }
		if(HasPerformJump && isHuman) { _player.PerformJump = PerformJump; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.PerformJump); }
		if(HasCheckStuck) { _player.CheckStuck = CheckStuck; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.CheckStuck); }
		if(HasCheckFall) { _player.CheckFall = CheckFall; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.CheckFall); }

		// check whether or not we should bypass the death handlers
		if(HasOnHitObstacle) { _player.OnHitObstacle = OnHitObstacle; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.OnHitObstacle); }
		if(HasOnStuck) { _player.OnStuck = OnStuck; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.OnStuck); }
		if(HasOnFall) { _player.OnFall = OnFall; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.OnFall); }
		// OnStartGame is added to the player's event rather than assigned, unlike the other hooks.
		if(HasOnStartGame) { _player.OnStartGame += OnStartGame; } else { _player.ResetCoreGameplay(Enums.CoreGameplay.OnStartGame); }

		// handle the Goat Trotter, which is a passive whose effect can only be disabled from the powerups themselves
		player.UseGoatTrotter = !DisableGoatTrotter;

		if(EquipSound != null) {
			SoundManager.Instance.Play(EquipSound);
		}

		OnEquip();
	}
}
