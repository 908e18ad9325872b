/*
 * Drives a see-through replay goat that shares the Player base with the local goat, cannot die and
 * jumps whenever told to, without tap timing. Start equips whatever CurrentPowerUp holds, so Init
 * must run before Start for the chosen power-up to appear. PauseGhost and UnPauseGhost carry the
 * velocity across a frozen, kinematic rigidbody.
 */
using UnityEngine;

public class GhostPlayer : Player
{
	public Enums.PlayerSkinType PlayerSkin { get; private set; }
	public Enums.LevelSkinType LevelSkin { get; private set; }
	
	private Vector2 _pausedVelocity;
	/// <summary>
	/// Multiplies sprite alpha in OnEnable, so an opaque 1.0 becomes 0.3.
	/// </summary>
	private float _transparencyFactor = 0.3f;

	public void Init(Enums.PlayerSkinType playerSkin, Enums.LevelSkinType levelSkin, Enums.PowerUpType powerUp)
	{
		PlayerSkin = playerSkin;
		LevelSkin = levelSkin;
		EventManager.OnLevelSkinChange(LevelSkin);
		EventManager.OnPlayerSkinChange(UnlockManager.Instance.CurrentPlayerSkin, LevelSkin);
		CurrentPowerUp = powerUp;
		CanDie = false;
	}
	
	public void PauseGhost()
	{
		CurrentPlayerState = Enums.PlayerState.Dead;
		_goatAnimator.Stop();
		// Velocity is saved before the body turns kinematic so UnPauseGhost can restore the exact
		// motion.
		_pausedVelocity = _rigidbody.velocity;
		_rigidbody.isKinematic = true;
	}
	
	public void UnPauseGhost()
	{
		CurrentPlayerState = Enums.PlayerState.Running;
		_goatAnimator.Play();
		_rigidbody.isKinematic = false;
		_rigidbody.velocity = _pausedVelocity;
		_rigidbody.WakeUp();
	}

	protected override void Awake()
	{
		Type = PlayerType.Ghost;
		base.Awake();
	}

	void OnEnable()
	{
		EventManager.OnStartGame += AddEventsToBeCalledAfterStart;
		EventManager.OnStartGame += OnPlayerStartGame;
		OnEquipPowerUp += EquipPowerUp;

		tk2dSprite normalSprite = _normal.GetComponent<tk2dSprite>();
		Color color = normalSprite.color;
		color.a *= _transparencyFactor;
		normalSprite.color = color;

		tk2dSprite  powerSprite = _powerUp.GetComponent<tk2dSprite>();
		color = powerSprite.color;
		color.a *= _transparencyFactor;
		powerSprite.color = color;
	}

	void OnDisable()
	{
		EventManager.OnStartGame -= AddEventsToBeCalledAfterStart;
		EventManager.OnStartGame -= OnPlayerStartGame;
		OnEquipPowerUp -= EquipPowerUp;
	}

	void Start()
	{
		OnEquipPowerUp(CurrentPowerUp);
	}

	/// <summary>
	/// Only the Jumping flag and IsDead gate this jump; unlike the local goat there is no grounded
	/// or tap-time check.
	/// </summary>
	public override void DoTheJump()
	{
		if (!_movement.Jumping && !IsDead)
		{
			Grounded = false;
			_movement.Jumping = true;
			Vector2 velocity = _rigidbody.velocity;
			velocity.y = _movement.JumpSpeed;
			_rigidbody.velocity = velocity;
		}
	}

	protected override void OnCollisionStay2D(Collision2D col)
	{
		if (!GetComponent<Collider2D>().isTrigger)
		{
			_currentContactPoints = col.contacts;
			if (IsFloor(_currentContactPoints))
			{
				Grounded = true;
				_movement.UngroundedCounter = 8;
				// _pointCounter is the combo index that LocalPlayer.AwardPoint reads; landing
				// resets it to 0.
				_pointCounter = 0;
			}
			
			// The loop always breaks after the first contact, so only that contact is tested for a
			// mostly horizontal normal.
			foreach (ContactPoint2D cp in _currentContactPoints)
			{
				if (cp.normal.x < -0.75F)
				{
					DeathComponent[0] = cp.collider.name;
				}
				break;
			}
		}
	}

	protected override void DefaultStartGame()
	{
		Begin(false);
	}

	public void DropFromObstacle(DeadlyObstacle killer)
	{
		DeathInfo info = new DeathInfo()
		{
			Type = DeathType.KillJumpSmackWall,
			AnimationName = "FallBack"
		};
		SetAnimation(info, killer);
		Components.rigidbody.isKinematic = false;
	}
}
