/*
 * Runs the player's goat: it reads taps, jumps on fixed steps, awards combo points and turns a
 * fatal hit into either a continue offer or a final death. HandleJumpInput only stamps the tap
 * time, while CoreFixedUpdateRoutine calls SetVelocity and then PerformJump on every fixed step
 * until death. KillLocal applies the death effects and then either shows the continue popup, after
 * which RespawnPlayer or ContinueDeath must follow, or calls BecomeDead. BecomeDead tallies stats,
 * raises OnLocalPlayerDeath and starts the interface's death handling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LocalPlayer : Player
{
	public AudioClip GetGem;

	/// <summary>
	/// Set in Awake with no check for an existing one, so the most recently awakened LocalPlayer
	/// wins.
	/// </summary>
	private static LocalPlayer _instance;
	public static LocalPlayer Instance { get { return _instance; } }
	
	private DeathInfo _currentDeathInfo;
	private float _deathXPosition;
	private int _continuesUsed;
	public int ContinuesUsed { get { return _continuesUsed; } }
	/// <summary>
	/// With 3, a challenge replay offers a continue on each of the first three deaths unless the
	/// challenge is already beaten; the fourth death goes straight to BecomeDead.
	/// </summary>
	private const int CONTINUES_ALLOWED = 3;

	[SerializeField]
	private PointComboLevel[] _comboLevels = new PointComboLevel[] {new PointComboLevel()};

	public override void Stop()
	{
		CurrentPlayerState = Enums.PlayerState.Paused;
		_goatAnimator.Stop ();
		_rigidbody.velocity = Vector2.zero;
		_movement.MoveSpeed = 0F;
	}

	public override PointComboLevel AwardPoint()
	{
		if(CurrentPlayerState != Enums.PlayerState.Dead)
		{
			Interface.Instance.AwardPoint();
			// Example with three levels: counter values 0, 1 and 2 pick levels 0 to 2, and a
			// counter of 5 is clamped to level 2.
			PointComboLevel l = _comboLevels[Mathf.Clamp(_pointCounter, 0, _comboLevels.Length - 1)];
			_pointCounter++;
			return l;
		}
		return null;
	}

	public void RespawnPlayer()
	{
		Interface.Instance.CurrentGameState = Enums.GameState.InSession;
		CurrentPlayerState = Enums.PlayerState.Running;
		// _deathXPosition is only written by ShowContinuePopup, so this must follow that popup;
		// the goat is put back at its death x, 4 units up.
		transform.position = new Vector3(_deathXPosition, 4F);
		_cameraRunner.Follow = true;
		_rigidbody.isKinematic = false;
		// Every respawn equips PowerBall and starts its jump, whatever power-up was held before.
		Instance.OnEquipPowerUp(Enums.PowerUpType.PowerBall);
		GetComponentInChildren<PowerBallPowerUp>().StartJump();
		ReplayPlayer.Instance.UnPause();
		_continuesUsed++;
	}

	public void ContinueDeath()
	{
		// Uses the DeathInfo stored by KillLocal, so this only makes sense after a kill that
		// showed the continue popup.
		BecomeDead(_currentDeathInfo);
	}

	protected override void Awake()
	{
		_instance = this;
		Type = PlayerType.Local;

		base.Awake();
		Instance.CurrentPowerUp = Enums.PowerUpType.None;
		CanDie = true;
	}

	void Start()
	{
		SetDefaultSkin();
		_cameraRunner = Camera.main.GetComponent<CameraRunnerScript>();
	}

	#region Events
	void OnEnable()
	{
		EventManager.OnStartGame += AddEventsToBeCalledAfterStart;
		EventManager.OnStartGame += OnPlayerStartGame;
		EventManager.OnStartJumpTutorial += AddEventsToBeCalledAfterStart;
		// Multicast handlers run in subscription order, so this runs after
		// AddEventsToBeCalledAfterStart on the same event and its null assignments come last.
		EventManager.OnStartJumpTutorial += CallStartJumpTutorialRoutines;
		EventManager.OnEndJumpTutorial += ResetPlayer;
		EventManager.OnEndJumpTutorial += CallEndJumpTutorialRoutines;
		EventManager.OnLocalPlayerDeath += RemoveEventsToBeDoneAfterDeath;
		OnEquipPowerUp += EquipPowerUp;
	}

	void OnDisable()
	{
		EventManager.OnStartGame -= AddEventsToBeCalledAfterStart;
		EventManager.OnStartGame -= OnPlayerStartGame;
		EventManager.OnStartJumpTutorial -= AddEventsToBeCalledAfterStart;
		EventManager.OnStartJumpTutorial -= CallStartJumpTutorialRoutines;
		EventManager.OnEndJumpTutorial -= ResetPlayer;
		EventManager.OnEndJumpTutorial -= CallEndJumpTutorialRoutines;
		EventManager.OnLocalPlayerDeath -= RemoveEventsToBeDoneAfterDeath;
		OnEquipPowerUp -= EquipPowerUp;
	}

	void CallStartJumpTutorialRoutines()
	{
		// The coroutines start with the jump, stuck and fall handlers cleared;
		// CallEndJumpTutorialRoutines puts them back.
		CurrentPlayerState = Enums.PlayerState.Running;
		JumpInput = null;
		PerformJump = null;
		CheckStuck = null;
		CheckFall = null;
		this.StartCoroutine(CoreUpdateRoutine());
		this.StartCoroutine(CoreFixedUpdateRoutine());
		this.StartCoroutine(IntermittentFixedUpdateRoutine());
	}

	void ResetPlayer()
	{
		CurrentPlayerState = _lastPlayerState;
		Begin(true);
	}

	void CallEndJumpTutorialRoutines()
	{
		JumpInput = HandleJumpInput;
		PerformJump = DoTheJump;
		CheckStuck = DetectStuck;
		CheckFall = DetectFall;
	}

	void OnPlayerHitObstacle(DeadlyObstacle obstacle)
	{
		if(OnHitObstacle != null)
		{
			OnHitObstacle(obstacle);
		}
	}

	void OnPlayerFall()
	{
		if(OnFall != null)
		{
			Debug.Log("Calling Player.OnFall");
			OnFall();
		}
	}

	void OnPlayerStuck()
	{
		if(OnStuck != null)
		{
			Debug.Log("Calling Player.OnStuck");
			OnStuck();
		}
	}
	#endregion

	protected override void HandleJumpInput()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_movement.JumpTime = Time.time;
		}
	}

	public override void DoTheJump()
	{
		if (_movement.Grounded)
		{
			// Tap buffering: a tap at 2.00 s still jumps if the goat is grounded on a fixed step
			// before 2.10 s, for example at 2.06 s, but not at 2.15 s.
			if (!_movement.Jumping && ((Time.time - _movement.JumpTime) < Movement.JUMPBUFFERINSECS))
			{
				//recording a jump will only apply to recording, not the time trial
				if(ReplayManager.Instance != null && ReplayManager.Instance.Mode == ReplayMode.Record)
				{
					ReplayRecorder.Instance.AddJump(transform.position.x);
				}

				Grounded = false;
				_movement.Jumping = true;
				Vector2 velocity = _rigidbody.velocity;
				velocity.y = _movement.JumpSpeed;
				_rigidbody.velocity = velocity;
				GetComponent<AudioSource>().Play();

				if (LifetimeStatsManager.MyStats != null)
				{
					++LifetimeStatsManager.MyStats.TotalJumps;
				}
			}
		}
		else
		{
			// Jumping is cleared once airborne, so it only blocks repeat jumps on the steps where
			// the goat still reads as grounded right after jumping.
			_movement.Jumping = false;
		}
	}

	protected override IEnumerator CoreFixedUpdateRoutine()
	{
		while (!IsDead)
		{
			if(SetVelocity != null) 
			{
				SetVelocity();
			}
			else
			{
				Debug.Log("SetVelocity event is null!");
			}

			if (PerformJump != null)
			{
				PerformJump();
			}

			yield return new WaitForFixedUpdate();
		}
	}

	#region Death
	protected override void KillLocal(DeathType death = DeathType.None, DeadlyObstacle killer = null)
	{
		DeathInfo info = GetDeathInfo(death, killer);
		if (info != null && info.Type == DeathType.None)
		{
			return;
		}

		if(info.ShakePlayer)
		{
			this.StartCoroutine(BodyShake(1F));
		}

		SetPosition(info, killer);
		StopPlayer(info, killer);
		SetAnimation(info, killer);
		HandlePhysics(info);
		SetCauseOfDeath(info.Type);
		UnlockAchievements(info.Type, killer);

		// Kept so ContinueDeath can finish this same death after the popup.
		_currentDeathInfo = info;

		CameraRunnerScript.Instance.Follow = false;
		if(ReplayManager.Instance != null && ReplayManager.Instance.Mode == ReplayMode.Play && _continuesUsed < CONTINUES_ALLOWED && !ReplayPlayer.Instance.BeatChallenge)
		{
			ShowContinuePopup();
		}
		else
		{
			if(ReplayManager.Instance != null && ReplayManager.Instance.Mode == ReplayMode.Record)
			{
				// In Record mode the death position is stored only when the death is final.
				ReplayRecorder.Instance.AddDeathPosition(this.gameObject.transform.position.x);
			}

			if (!IsDead)
			{
				BecomeDead(info);
			}
		}
	}

	private void ShowContinuePopup()
	{
		Interface.Instance.CurrentGameState = Enums.GameState.Dead;
		CurrentPlayerState = Enums.PlayerState.Dead;
		_deathXPosition = transform.position.x;
		// Horizontal speed is zeroed but vertical speed is kept.
		_rigidbody.velocity = new Vector2(0F, _rigidbody.velocity.y);
		SoundManager.Instance.Pause();
		if(ReplayPlayer.Instance != null)
		{
			ReplayPlayer.Instance.Pause();
		}
		Object.Instantiate(Interface.Instance.PopupContinue, new Vector3(-50.5F, 0F, 0F), Quaternion.identity);
	}

	#region Private Methods
	private void SetCauseOfDeath(DeathType type)
	{
		// Only the fall and the two wall deaths set a cause; other types leave CauseOfDeath and
		// DeathComponent as they were.
		switch (type)
		{
			case DeathType.KillFall:
				CauseOfDeath = "Fall";
				DeathComponent[0] = _fallInfo.NextLevelComponent;
				DeathComponent[1] = null;
				break;
			case DeathType.KillSmackWall:
				CauseOfDeath = "Smack_Wall";
				DeathComponent[1] = null;
				break;
			case DeathType.KillJumpSmackWall:
				CauseOfDeath = "Jump_Smack_Wall";
				DeathComponent[1] = null;
				break;
		}
	}

	private void UnlockAchievements(DeathType type, DeadlyObstacle killer)
	{
		SocialMediaManager.Instance.CheckForDeathTypeAchievement(type);
	}
	#endregion
	#endregion

	protected override void BecomeDead(DeathInfo info)
	{
		CurrentPlayerState = Enums.PlayerState.Dead;

		// Types not listed, such as None, add to no lifetime total.
		switch(info.Type)
		{
		case DeathType.KillFloor:
		case DeathType.KillFloorNormal:
		case DeathType.KillFloorFromJumpCenter:
		case DeathType.KillCeiling:
		case DeathType.KillLeft:
		case DeathType.KillSmackDaySpike:
		case DeathType.KillObstacleInBack:
			if (LifetimeStatsManager.MyStats != null)
			{
				++LifetimeStatsManager.MyStats.TotalDeathSpike;
			}
			break;
		case DeathType.KillNightFloor:
		case DeathType.KillNightCeiling:
		case DeathType.KillNightDoubleRight:
		case DeathType.KillNightDoubleLeft:
			if (LifetimeStatsManager.MyStats != null)
			{
				++LifetimeStatsManager.MyStats.TotalDeathZombie;
			}
			break;
		case DeathType.KillSmackWall:
		case DeathType.KillJumpSmackWall:
			if (LifetimeStatsManager.MyStats != null)
			{
				++LifetimeStatsManager.MyStats.TotalDeathWall;
			}
			break;
		case DeathType.KillFall:
			if (LifetimeStatsManager.MyStats != null)
			{
				++LifetimeStatsManager.MyStats.TotalDeathFall;
			}
			break;
		}

		// Raising this also calls RemoveEventsToBeDoneAfterDeath, subscribed in OnEnable, before
		// the interface's death coroutine starts.
		if(EventManager.OnLocalPlayerDeath != null)
		{
			EventManager.OnLocalPlayerDeath(info);
		}

		this.StartCoroutine(Interface.Instance.HandleDeath());
	}

	IEnumerator PlayPausePlay(AudioClip[] clips, float pause = 0)
	{
		// Plays each clip in turn and waits pause seconds after each one, including the last.
		foreach(AudioClip clip in clips)
		{
			SoundManager.Instance.Play(clip);
			yield return new WaitForSeconds(pause);
		}
	}
}
