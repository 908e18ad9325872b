/*
 * Drives a side-scrolling runner character built on a 2D rigidbody and a sprite animator. Core
 * gameplay runs through swappable Action hooks: input, velocity, jump, stuck and fall checks, and
 * the reactions to stuck, fall, obstacle and start. Awake installs defaults for these hooks, and
 * ResetCoreGameplay restores them. OnPlayerStartGame sets the state to Running and starts three
 * coroutines that loop until the state is Dead: one per frame, one per fixed step, and one every
 * four fixed frames. Collision callbacks maintain Grounded, which raises grounding events. Every
 * death goes through KillLocal, which resolves an inspector-configured DeathInfo and applies
 * position, physics, animation, camera and cause of death before marking the player Dead.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{
    /// <summary>
    /// LateUpdate indexes this table with the run clip's current frame, so that frame index must
    /// stay within 0–3.
    /// </summary>
    protected float[] _yRunAnimationOffsets = new float[] { 0, .15f, .25f, .15f };

    public bool UseGoatTrotter { get; set; }

    public string RunAnimation = "Run";

    public string JumpAnimation = "Jump";

    /// <summary>
    /// The three gameplay coroutines test this at the top of each loop and stop once the state
    /// becomes Dead.
    /// </summary>
    public bool IsDead
    {
        get { return _currentPlayerState == Enums.PlayerState.Dead; }
    }

    /// <summary>
    /// Auto-property that defaults to false, so KillLocal ignores every death until something sets
    /// it to true.
    /// </summary>
    public bool CanDie
    {
        get;
        set;
    }

    [SerializeField]
    protected AnimationCurve _deathVibrateProfile = AnimationCurve.Linear(0, 0, 1, 0.1f);

    /// <summary>
    /// Layers hit by the downward ray in DistanceToGround.
    /// </summary>
    [SerializeField]
    protected LayerMask _whatIsGround;

    /// <summary>
    /// Awake reads this animator through GetComponent, so it must be assigned before Awake runs.
    /// </summary>
    [SerializeField]
    protected GameObject _normal;

    [SerializeField]
    protected GameObject _powerUp;

    /// <summary>
    /// GetDeathInfo scans this array in order and returns the first entry whose Type matches, so a
    /// later duplicate Type is never used.
    /// </summary>
    [SerializeField]
    protected DeathInfo[] _deathInfos;

    /// <summary>
    /// Instantiated for Missile deaths. The prefab must carry a ScoreThresholdFlames component,
    /// because SetAnimation calls its Smoke.
    /// </summary>
    [SerializeField]
    protected GameObject _smoke;
    
    /// <summary>
    /// Played by WaitForGround when a death that waits for the ground finally lands.
    /// </summary>
    [SerializeField]
    protected AudioClip _jumpSmackWallLand;

    public bool Jumping
    {
        get { return _movement.Jumping; }
    }

    public bool UsedDoubleTap { get; set; }

    protected Movement _movement = new Movement();

    protected FallInfo _fallInfo = new FallInfo();

    protected Enums.PlayerState _currentPlayerState;

    protected Enums.PlayerState _lastPlayerState;

    /// <summary>
    /// The setter stores the previous state even when the new value equals the old one. IsDead and
    /// CheckStatePlayAnimation read the field directly.
    /// </summary>
    public Enums.PlayerState CurrentPlayerState
    {
        get { return _currentPlayerState; }
        set
        {
            _lastPlayerState = _currentPlayerState;
            _currentPlayerState = value;
        }
    }

    public PlayerType Type;

    /// <summary>
    /// Awake fills only parentTransform. The goatTransform, goatAnimator and rigidbody entries read
    /// elsewhere in this class must already be set, since the class is serialized.
    /// </summary>
    public CachedComponents Components = new CachedComponents();

    public DeathInfo[] DeathInfos
    {
        get { return _deathInfos; }
    }

    public Movement CurrentMovement
    {
        get { return _movement; }
    }

    public AudioClip KillObstacle;

    /// <summary>
    /// The setter raises events only on a real change. When the player lands, OnBecameGrounded
    /// handlers run before Jumping is cleared.
    /// </summary>
    public bool Grounded
    {
        get { return _movement.Grounded; }
        protected set
        {
            // Only do events if value was switched
            if (value != _movement.Grounded)
            {
                _movement.Grounded = value;
                if (value)
                {
                    if (OnBecameGrounded != null) { OnBecameGrounded(); }
                    _movement.Jumping = false;
                }

                else
                {
                    if (OnBecameUngrounded != null) { OnBecameUngrounded(); }
                }
            }
        }
    }

    public Enums.PowerUpType CurrentPowerUp;

    /// <summary>
    /// These gameplay hooks are replaceable per mode. The coroutines null-check each one before
    /// calling it.
    /// </summary>
    public System.Action JumpInput;

    public System.Action SetVelocity;

    public System.Action PerformJump;

    public System.Action CheckFall;

    public System.Action CheckStuck;

    public System.Action<DeadlyObstacle> OnHitObstacle;

    public System.Action OnFall;

    public System.Action OnStuck;

    public System.Action OnStartGame;

    public System.Action<Enums.PowerUpType> OnEquipPowerUp;

    public System.Action<Enums.PowerUpType> OnUsedPowerUp;

    /// <summary>
    /// Raised only by the Grounded setter, and only when the value actually changes.
    /// </summary>
    public System.Action OnBecameGrounded;

    public System.Action OnBecameUngrounded;

    protected Rigidbody2D _rigidbody;

    protected tk2dSpriteAnimator _goatAnimator;

    protected tk2dSpriteAnimator _powerUpAnimator;

    /// <summary>
    /// Contacts from the most recent OnCollisionStay2D call on a non-trigger collider.
    /// </summary>
    protected ContactPoint2D[] _currentContactPoints;

    protected int _pointCounter;

    protected CameraRunnerScript _cameraRunner;

    /// <summary>
    /// Static, so it is shared across every Player instance. SetCauseOfDeath writes it for only
    /// three death types, and other deaths leave the previous value.
    /// </summary>
    public static string CauseOfDeath { get; set; }

    /// <summary>
    /// Static two-slot array that each Awake replaces. Slot 0 takes the last wall-like collider
    /// touched, or the fall's block name, and SetCauseOfDeath clears slot 1.
    /// </summary>
    public static string[] DeathComponent { get; set; }

    /// <summary>
    /// Records JumpTime and runs DoTheJump before the horizontal velocity is set. Then it restores
    /// MoveSpeed to 10 and clears the ungrounded counter.
    /// </summary>
    public void Begin(bool jump)
    {
        if (jump)
        {
            CheckStatePlayAnimation(JumpAnimation);
            _movement.JumpTime = Time.time;
            DoTheJump();
        }

        else
        {
            CheckStatePlayAnimation(RunAnimation);
        }

        _movement.MoveSpeed = Movement.ORIGMOVESPEED;
        // Reads the current vertical velocity back, so a jump applied just above keeps its upward
        // speed.
        _rigidbody.velocity = new Vector2(_movement.MoveSpeed, GetComponent<Rigidbody2D>().velocity.y);
        // If CheckForUngroundedByFall is pending, its loop condition now fails on its next step,
        // and it sets Grounded to false at once.
        _movement.UngroundedCounter = 0;
    }

    public virtual void Stop()
    {
    }

    /// <summary>
    /// The base class has no combo levels and returns null.
    /// </summary>
    public virtual PointComboLevel AwardPoint()
    {
        return null;
    }

    /// <summary>
    /// Restores only the listed hooks to their defaults. All restores all nine, unlisted hooks keep
    /// any override, and an empty call changes nothing.
    /// </summary>
    public void ResetCoreGameplay(params Enums.CoreGameplay[] toReset)
    {
        foreach (Enums.CoreGameplay gameplayFunction in toReset)
        {
            switch (gameplayFunction)
            {
                case Enums.CoreGameplay.All: CheckFall = DetectFall;
                    CheckStuck = DetectStuck;
                    JumpInput = HandleJumpInput;
                    PerformJump = DoTheJump;
                    SetVelocity = RunVelocity;
                    OnFall = DefaultFall;
                    OnStuck = DefaultStuck;
                    OnHitObstacle = DefaultHitObstacle;
                    OnStartGame = DefaultStartGame;
                    break;
                case Enums.CoreGameplay.CheckFall:
                    CheckFall = DetectFall;
                    break;
                case Enums.CoreGameplay.CheckStuck:
                    CheckStuck = DetectStuck;
                    break;
                case Enums.CoreGameplay.JumpInput:
                    JumpInput = HandleJumpInput;
                    break;
                case Enums.CoreGameplay.PerformJump:
                    PerformJump = DoTheJump;
                    break;
                case Enums.CoreGameplay.SetVelocity:
                    SetVelocity = RunVelocity;
                    break;
                case Enums.CoreGameplay.OnFall:
                    OnFall = DefaultFall;
                    break;
                case Enums.CoreGameplay.OnStuck:
                    OnStuck = DefaultStuck;
                    break;
                case Enums.CoreGameplay.OnHitObstacle:
                    OnHitObstacle = DefaultHitObstacle;
                    break;
                case Enums.CoreGameplay.OnStartGame:
                    OnStartGame = DefaultStartGame;
                    break;
            }
        }
    }

    /// <summary>
    /// Caches the rigidbody and both animators, and installs the same nine default hooks that
    /// ResetCoreGameplay(All) sets.
    /// </summary>
    protected virtual void Awake()
    {
        Components.parentTransform = transform;
        _rigidbody = GetComponent<Rigidbody2D>();
        _goatAnimator = _normal.GetComponent<tk2dSpriteAnimator>();
        _powerUpAnimator = _powerUp.GetComponent<tk2dSpriteAnimator>();

        JumpInput = HandleJumpInput;
        SetVelocity = RunVelocity;
        PerformJump = DoTheJump;
        CheckFall = DetectFall;
        CheckStuck = DetectStuck;
        OnStartGame = DefaultStartGame;
        OnHitObstacle = DefaultHitObstacle;
        OnFall = DefaultFall;
        OnStuck = DefaultStuck;

        // Seeding both positions from the spawn point makes the first direction and stuck checks
        // compare against a real position instead of the origin.
        _movement.LastPosition = Components.parentTransform.position;
        _movement.LastStuckCheckPosition = Components.parentTransform.position;
        DeathComponent = new string[2];

        UseGoatTrotter = true;
    }

    /// <summary>
    /// Runs after the animators update, so the offset matches the frame just shown. For example,
    /// frame 2 lifts the sprite by 0.25 while running on the ground.
    /// </summary>
    private void LateUpdate()
    {
        if (UseGoatTrotter && CurrentPlayerState == Enums.PlayerState.Running && Grounded)
        {
            Vector3 localPos = Components.goatTransform.localPosition;
            Components.goatTransform.localPosition = new Vector3(localPos.x, _yRunAnimationOffsets[Components.goatAnimator.CurrentFrame], localPos.z);
        }
        else if (CurrentPowerUp == Enums.PowerUpType.None)
        {
            Components.goatTransform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Subscribed to both grounding events. It switches clips only when the wanted clip is not
    /// already playing, and never after death. It needs a current clip on the animator.
    /// </summary>
    protected void SetJumpRunAnimation()
    {
        if (Grounded && CurrentPlayerState != Enums.PlayerState.Dead
            && _goatAnimator.CurrentClip.name != RunAnimation)
        {
            CheckStatePlayAnimation(RunAnimation);
        }

        else if (!Grounded && CurrentPlayerState != Enums.PlayerState.Dead
            && _goatAnimator.CurrentClip.name != JumpAnimation)
        {
            CheckStatePlayAnimation(JumpAnimation);
        }
    }

    /// <summary>
    /// While Paused, the animator is stopped and the requested clip is dropped, not queued.
    /// </summary>
    protected void CheckStatePlayAnimation(string clipName)
    {
        switch (_currentPlayerState)
        {
            case Enums.PlayerState.Paused:
                _goatAnimator.Stop();
                break;
            default:
                _goatAnimator.Play(clipName);
                break;
        }
    }

    /// <summary>
    /// Subscribed to OnBecameUngrounded to clear the trotter offset as the player leaves the
    /// ground, even when a power-up blocks LateUpdate's own reset.
    /// </summary>
    protected void ResetLocalPosition()
    {
        if (UseGoatTrotter && CurrentPlayerState == Enums.PlayerState.Running)
        {
            Components.goatTransform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The timer falls by twice the frame time, so a starting value of 1 shakes for about 0.5 s.
    /// Each frame picks a random direction and a random fraction of the curve's current magnitude.
    /// </summary>
    protected IEnumerator BodyShake(float shakeTimer)
    {
        while (shakeTimer > 0)
        {
            shakeTimer -= (Time.deltaTime / .5f);
            Vector3 vibrateOffset = Vector3.zero;
            float magnitude = _deathVibrateProfile.Evaluate(shakeTimer) * UnityEngine.Random.value;
            float angle = UnityEngine.Random.value * Mathf.PI * 2;
            vibrateOffset.x += Mathf.Cos(angle) * magnitude;
            vibrateOffset.y += Mathf.Sin(angle) * magnitude;

            _goatAnimator.transform.localPosition = vibrateOffset;
            yield return null;
        }
    }

    /// <summary>
    /// Must be paired with RemoveEventsToBeDoneAfterDeath. Calling it twice subscribes each handler
    /// twice.
    /// </summary>
    protected void AddEventsToBeCalledAfterStart()
    {
        OnBecameGrounded += SetJumpRunAnimation;
        OnBecameUngrounded += SetJumpRunAnimation;
        OnBecameUngrounded += ResetLocalPosition;
    }

    /// <summary>
    /// The state is set to Running before the coroutines start, because each loop exits immediately
    /// while the state is Dead. Calling this again starts duplicate coroutines.
    /// </summary>
    protected void OnPlayerStartGame()
    {
        CurrentPlayerState = Enums.PlayerState.Running;

        StartCoroutine(CoreUpdateRoutine());
        StartCoroutine(CoreFixedUpdateRoutine());
        StartCoroutine(IntermittentFixedUpdateRoutine());

        if (OnStartGame != null)
        {
            OnStartGame();
        }
    }

    protected void RemoveEventsToBeDoneAfterDeath(DeathInfo info)
    {
        OnBecameGrounded -= SetJumpRunAnimation;
        OnBecameUngrounded -= SetJumpRunAnimation;
        OnBecameUngrounded -= ResetLocalPosition;
    }

    protected void EquipPowerUp(Enums.PowerUpType powerUp)
    {
        CurrentPowerUp = powerUp;
    }

    /// <summary>
    /// Default obstacle reaction. It passes the obstacle's own death type, which DetermineDeathType
    /// may refine.
    /// </summary>
    public void DefaultHitObstacle(DeadlyObstacle killer)
    {
        KillLocal(killer.ObstacleDeathType, killer);
    }

    /// <summary>
    /// Default fall reaction.
    /// </summary>
    public void DefaultFall()
    {
        KillLocal(DeathType.KillFall);
    }

    /// <summary>
    /// Default stuck reaction. DetermineDeathType turns KillStop into a wall-smack type based on
    /// the height above the ground.
    /// </summary>
    public void DefaultStuck()
    {
        KillLocal(DeathType.KillStop);
    }

    protected virtual void DefaultStartGame()
    {
    }

    /// <summary>
    /// Runs once per rendered frame: input first, then the vertical direction used by the stuck and
    /// floor-death logic.
    /// </summary>
    protected IEnumerator CoreUpdateRoutine()
    {
        while (!IsDead)
        {
            if (JumpInput != null) { JumpInput(); }
            GetYDirection(Components.parentTransform.position.y, _movement);
            yield return null;
        }
    }

    /// <summary>
    /// Uses a dead zone of 0.02 units per frame. For example, y moving from 1.00 to 1.03 is Rising,
    /// while 1.00 to 0.99 is Constant. Because the test is per frame, slow vertical motion at high
    /// frame rates reads as Constant.
    /// </summary>
    protected void GetYDirection(float currentYPosition, Movement movement)
    {
        if (currentYPosition - movement.LastPosition.y > 0.02) { movement.CurrentYDirection = Enums.YDirection.Rising; }
        else if (currentYPosition - movement.LastPosition.y < -0.02) { movement.CurrentYDirection = Enums.YDirection.Falling; }
        else { movement.CurrentYDirection = Enums.YDirection.Constant; }

        // The stored position comes from the transform, not from the currentYPosition argument.
        movement.LastPosition = Components.parentTransform.position;
    }

    protected virtual void HandleJumpInput()
    {
    }

    public virtual void DoTheJump()
    {
    }

    /// <summary>
    /// Applies the velocity hook once per physics step. It logs every step while the hook is null.
    /// </summary>
    protected virtual IEnumerator CoreFixedUpdateRoutine()
    {
        while (!IsDead)
        {
            if (SetVelocity != null) { SetVelocity(); }
            else
            {
                UnityEngine.Debug.Log("SetVelocity event is null!");
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Stuck is checked before fall. When both conditions hold in the same pass, the stuck reaction
    /// runs first.
    /// </summary>
    protected IEnumerator IntermittentFixedUpdateRoutine()
    {
        while (!IsDead)
        {
            yield return StartCoroutine(this.WaitForFixedFrames(4));
            if (CheckStuck != null) { CheckStuck(); }
            if (CheckFall != null) { CheckFall(); }
        }
    }

    /// <summary>
    /// Keeps the vertical velocity so gravity and jumps still act, and only forces the run speed.
    /// </summary>
    protected void RunVelocity()
    {
        _rigidbody.velocity = new Vector2(_movement.MoveSpeed, Components.rigidbody.velocity.y);
    }

    /// <summary>
    /// Compares x rounded to two decimals with the x from the previous check, four fixed frames
    /// earlier. For example, 12.341 and 12.338 both round to 12.34, which counts as stuck. Only a
    /// Running player that is not rising is reported.
    /// </summary>
    protected void DetectStuck()
    {
        bool stuck = Round(Components.parentTransform.position.x, 2) == Round(_movement.LastStuckCheckPosition.x, 2);
        if (stuck && CurrentPlayerState == Enums.PlayerState.Running && _movement.CurrentYDirection != Enums.YDirection.Rising)
        {
            if (OnStuck != null) { OnStuck(); }
        }

        // Updated on every check, so each comparison spans exactly one interval.
        _movement.LastStuckCheckPosition = Components.parentTransform.position;
    }

    /// <summary>
    /// Once the player climbs above the higher platform's height, the fall line moves to half a
    /// unit below that platform. For example, with a platform at 3, being above 3 sets the
    /// threshold to 2.5. The float equality test keeps this from being repeated.
    /// </summary>
    protected void DetectFall()
    {
        float yPosition = Components.parentTransform.position.y;
        if (_fallInfo.FallThreshold != _fallInfo.HigherPlatformFallThreshold + FallInfo.JUMPBUFFER)
        {
            if (yPosition > _fallInfo.HigherPlatformFallThreshold)
            {
                _fallInfo.FallThreshold = _fallInfo.HigherPlatformFallThreshold + FallInfo.JUMPBUFFER;
            }
        }

        if (yPosition < _fallInfo.FallThreshold)
        {
            if (OnFall != null) { OnFall(); }
        }
    }

    /// <summary>
    /// The order matters: position, then rigidbody state, animation, forces and camera, and finally
    /// the cause of death. A missing DeathInfo or one of type None aborts the kill. Later kills
    /// after death still apply their effects but skip BecomeDead.
    /// </summary>
    protected virtual void KillLocal(DeathType death = DeathType.None, DeadlyObstacle killer = null)
    {
        if (CanDie)
        {
            DeathInfo info = GetDeathInfo(death, killer);

            if (info == null || info.Type == DeathType.None)
            {
                return;
            }

            if (info.ShakePlayer)
            {
                StartCoroutine(BodyShake(1f));
            }

            SetPosition(info, killer);
            StopPlayer(info, killer);
            SetAnimation(info, killer);
            HandlePhysics(info);
            SetCauseOfDeath(info.Type);

            if (!IsDead)
            {
                BecomeDead(info);
            }
        }
    }

    /// <summary>
    /// KillStop becomes KillSmackWall at 0.75 units or less above the ground, and KillJumpSmackWall
    /// otherwise. A ray miss returns Infinity and gives the jump variant. KillFloor after death
    /// resolves to None if the body is kinematic, which KillLocal ignores.
    /// </summary>
    private DeathType DetermineDeathType(DeathType death, DeadlyObstacle killer)
    {
        switch (death)
        {
            case DeathType.KillStop:

                float distanceToGround = DistanceToGround();
                if (distanceToGround <= 0.75f) { return DeathType.KillSmackWall; }
                else { return DeathType.KillJumpSmackWall; }

            case DeathType.KillCeiling:
                return DeathType.KillCeiling;

            case DeathType.KillFloor:

                float distance = DistanceToGround();

                if (IsDead)
                {
                    if (_rigidbody.isKinematic)
                    {
                        return DeathType.None;
                    }
                    else
                    {
                        return DeathType.KillObstacleInBack;
                    }
                }
                else
                {
                    // While alive, moving level or rising within 0.5 units of the ground counts as
                    // a normal floor death. Any other motion gives the jump-centre variant.
                    return _movement.CurrentYDirection == Enums.YDirection.Constant || (distance <= 0.5f && _movement.CurrentYDirection == Enums.YDirection.Rising)
                        ? DeathType.KillFloorNormal
                        : DeathType.KillFloorFromJumpCenter;
                }

            case DeathType.KillLeft:
            case DeathType.KillNightFloor:
            case DeathType.KillNightCeiling:
            case DeathType.KillNightDoubleRight:
            case DeathType.KillNightDoubleLeft:
            case DeathType.Missile:
                // These types take their final value from the obstacle, so a killer must be
                // supplied.
                return killer.ObstacleDeathType;

            default:
                return death;
        }
    }

    /// <summary>
    /// Returns null when no configured entry matches the resolved type.
    /// </summary>
    protected DeathInfo GetDeathInfo(DeathType type, DeadlyObstacle killer)
    {
        DeathType dType = DetermineDeathType(type, killer);

        foreach (DeathInfo di in _deathInfos)
        {
            if (di.Type == dType)
            {
                return di;
            }
        }

        return null;
    }

    /// <summary>
    /// Snaps the body to the killer's position plus the entry's offset, then removes the trotter
    /// offset and any sprite rotation.
    /// </summary>
    protected void SetPosition(DeathInfo info, DeadlyObstacle killer)
    {
        if (killer != null)
        {
            AlignWilToDeath(killer.transform.position, info.Offset);
        }
        if (UseGoatTrotter)
        {
            Components.goatTransform.localPosition = Vector3.zero;
        }
        Components.goatTransform.rotation = Quaternion.identity;

    }

    /// <summary>
    /// BecomeKinematic defaults to true. Velocity and angular velocity are overwritten only when
    /// their flags are set.
    /// </summary>
    protected void StopPlayer(DeathInfo info, DeadlyObstacle killer)
    {
        Components.rigidbody.isKinematic = info.BecomeKinematic;
        if (info.SetVelocity) { Components.rigidbody.velocity = info.Velocity; }
        if (info.SetAngularVelocity) { Components.rigidbody.angularVelocity = info.AngularVelocity; }
    }

    protected void SetAnimation(DeathInfo info, DeadlyObstacle killer)
    {
        // Plays the clip directly, bypassing the Paused check in CheckStatePlayAnimation.
        _goatAnimator.Play(info.AnimationName);

        switch (info.Type)
        {
            case DeathType.Missile:
                // The smoke is parented to the player at local z of -1 and started at once. The
                // missile obstacle is then removed, which requires a non-null killer.
                GameObject smoke = Instantiate(_smoke) as GameObject;
                smoke.transform.parent = transform;
                smoke.transform.localPosition = new Vector3(0, 0, -1);
                smoke.GetComponent<ScoreThresholdFlames>().Smoke.Play();
                killer.KillObstacle(LocalPlayer.Instance, false);
                break;
            case DeathType.KillNightFloor:
            case DeathType.KillNightCeiling:
            case DeathType.KillNightDoubleRight:
            case DeathType.KillNightDoubleLeft:
                // IsDead is still false on a first kill here, because BecomeDead runs only after
                // this step.
                killer.PlayDeathAnimation(IsDead);
                break;
        }
    }

    /// <summary>
    /// Camera follow is set only when a camera runner is assigned. The force is applied after any
    /// velocity set by StopPlayer.
    /// </summary>
    protected void HandlePhysics(DeathInfo info)
    {
        if (_cameraRunner != null)
        {
            _cameraRunner.Follow = info.CameraFollow;
        }
        if (info.ApplyForce)
        {
            UnityEngine.Debug.Log("Adding this force" + info.Force);
            Components.rigidbody.AddForce(info.Force);
        }
        if (info.WaitForGround)
        {
            StartCoroutine(WaitForGround());
        }
    }

    /// <summary>
    /// Only falls and wall smacks update the static fields. A fall records the current block name,
    /// while wall smacks keep slot 0 from the last wall contact.
    /// </summary>
    private void SetCauseOfDeath(DeathType type)
    {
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

    /// <summary>
    /// x and y use the raw offset. z uses the offset scaled component-wise by ControlForZFlip,
    /// which is applied after x and y are set.
    /// </summary>
    private void AlignWilToDeath(Vector3 colliderPosition, Vector3 offset)
    {
        Vector3 pos = Components.parentTransform.position;
        pos.x = colliderPosition.x + offset.x;
        pos.y = colliderPosition.y + offset.y;
        offset = Vector3.Scale(offset, CameraRunnerScript.Instance.ControlForZFlip);
        pos.z = colliderPosition.z + offset.z;
        Components.parentTransform.position = pos;
    }

    /// <summary>
    /// One 2.5 s budget covers both phases. If the player is grounded, it first waits to leave the
    /// ground, then waits to land. Running out of time in either phase skips the landing effects.
    /// </summary>
    private IEnumerator WaitForGround()
    {
        float waitCounter = 2.5f;
        if (Grounded)
        {
            while (Grounded)
            {
                waitCounter -= Time.deltaTime;
                if (waitCounter < 0)
                {
                    yield break;
                }
                yield return null;
            }
        }

        while (!Grounded)
        {
            waitCounter -= Time.deltaTime;
            if (waitCounter < 0)
            {
                yield break;
            }
            yield return null;
        }

        _rigidbody.velocity = Vector2.zero;
        _rigidbody.angularVelocity = 0;
        // Goes through CheckStatePlayAnimation, so a paused player stops instead of landing.
        CheckStatePlayAnimation("Land");
        SoundManager.Instance.Play(_jumpSmackWallLand, false);
    }

    /// <summary>
    /// The base class only changes state, so the gameplay coroutines end at their next loop check.
    /// </summary>
    protected virtual void BecomeDead(DeathInfo info)
    {
        CurrentPlayerState = Enums.PlayerState.Dead;
    }

    /// <summary>
    /// Only triggers tagged BlockEnd matter. They update the fall thresholds for the next block.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        #region CheckForLevelEnding

        if (other.tag == "BlockEnd")
        {
            GetNextYFall(other, _fallInfo);
        }

        #endregion
    }

    /// <summary>
    /// Finds the screen block that owns the trigger. For example, with the current block at y 0 and
    /// a next block at y 2, the fall line is -0.5 and the higher platform is 2. With a next block
    /// at -3, the fall line becomes -3.5.
    /// </summary>
    private void GetNextYFall(Collider2D other, FallInfo fall)
    {
        for (int i = 0; i < Interface.Instance.BlocksOnScreen.Count; i++)
        {
            if (Interface.Instance.BlocksOnScreen[i] == other.transform.parent.gameObject)
            {
                // On the last block on screen, the fall line uses that block, and
                // HigherPlatformFallThreshold keeps its old value.
                if (i + 1 == Interface.Instance.BlocksOnScreen.Count)
                {
                    fall.NextLevelComponent = Interface.Instance.BlocksOnScreen[i].name;
                    fall.FallThreshold = Interface.Instance.BlocksOnScreen[i].transform.position.y + FallInfo.JUMPBUFFER;
                }
                else if (Interface.Instance.BlocksOnScreen[i + 1].transform.position.y - Interface.Instance.BlocksOnScreen[i].transform.position.y > 0)
                {
                    fall.NextLevelComponent = Interface.Instance.BlocksOnScreen[i].name;
                    fall.HigherPlatformFallThreshold = Interface.Instance.BlocksOnScreen[i + 1].transform.position.y;
                    fall.FallThreshold = Interface.Instance.BlocksOnScreen[i].transform.position.y + FallInfo.JUMPBUFFER;
                }
                else
                {
                    fall.NextLevelComponent = Interface.Instance.BlocksOnScreen[i + 1].name;
                    fall.HigherPlatformFallThreshold = 10f;
                    fall.FallThreshold = Interface.Instance.BlocksOnScreen[i + 1].transform.position.y + FallInfo.JUMPBUFFER;
                }
                return;
            }
        }

        // Reached only when the trigger's parent is not in the list. The fall line is left
        // unchanged.
        fall.HigherPlatformFallThreshold = 10f;
    }

    /// <summary>
    /// Ignored while the player's own collider is a trigger. A floor contact while not jumping
    /// grounds the player and refills the ungrounded counter to 8.
    /// </summary>
    protected virtual void OnCollisionStay2D(Collision2D col)
    {
        if (!GetComponent<Collider2D>().isTrigger)
        {
            _currentContactPoints = col.contacts;
            if (!Jumping && IsFloor(_currentContactPoints))
            {
                Grounded = true;
                _movement.UngroundedCounter = Movement.STUCKCHECKTHRESHOLD * 2;
                _pointCounter = 0;
            }

            foreach (ContactPoint2D contact in _currentContactPoints)
            {
                // Records the first contact whose normal points mostly toward -x, a surface facing
                // against the run direction. SetCauseOfDeath then reports it as the wall that was
                // hit.
                if (contact.normal.x < -0.75f) { DeathComponent[0] = contact.collider.name; break; }
            }
        }
    }

    /// <summary>
    /// A normal y above 0.95 means the surface is within roughly 18 degrees of flat.
    /// </summary>
    protected bool IsFloor(ContactPoint2D[] contacts)
    {
        foreach (ContactPoint2D c in contacts)
        {
            if (c.normal.y > 0.95f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts a grace countdown instead of ungrounding immediately, so brief contact gaps do not
    /// trigger jump animations.
    /// </summary>
    private void OnCollisionExit2D(Collision2D col)
    {
        // when we lose contact with the floor, kill wil's grounded option
        if (Grounded)
        {
            StartCoroutine(CheckForUngroundedByFall());
        }
    }

    /// <summary>
    /// Decrements the counter once per fixed step while grounded and untouched. For example, from 8
    /// the player ungrounds after 8 steps without floor contact. If a renewed contact changes the
    /// counter, the countdown quits without ungrounding.
    /// </summary>
    private IEnumerator CheckForUngroundedByFall()
    {
        int lastUngroundedCounter = _movement.UngroundedCounter;
        while (_movement.UngroundedCounter > 0)
        {
            if (lastUngroundedCounter == _movement.UngroundedCounter && Grounded)
            {
                _movement.UngroundedCounter--;
            }
            else
            {
                yield break;
            }

            lastUngroundedCounter = _movement.UngroundedCounter;
            yield return new WaitForFixedUpdate();
        }

        Grounded = false;
    }

    /// <summary>
    /// Counts as invulnerable only while rising faster than 5 units per second. Each such call
    /// raises the close-call event and requests the achievement again.
    /// </summary>
    public bool JumpUpInvulnerable()
    {
        if (_rigidbody.velocity.y > 5f)
        {
            if (EventManager.OnCloseCall != null) { EventManager.OnCloseCall(); }
            SocialMediaManager.Instance.UnlockAchievement(Achievement.TheyAlmostGoatMe, true, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Measures to the hit collider's transform pivot, not to the hit point. For example, a player
    /// at 1.2 over ground whose pivot is at 0.5 gets 0.7. Returns Infinity when nothing on the
    /// ground layers is below.
    /// </summary>
    protected float DistanceToGround()
    {
        RaycastHit2D rh = Physics2D.Raycast(new Vector2(Components.parentTransform.position.x, Components.parentTransform.position.y),
             new Vector2(0, -1), Mathf.Infinity, _whatIsGround);

        if (rh)
        {
            return Components.parentTransform.position.y - rh.collider.transform.position.y;
        }

        return Mathf.Infinity;
    }

    /// <summary>
    /// For example, Round(12.341f, 2) scales to 1234.1, rounds to 1234, and returns 12.34.
    /// </summary>
    protected float Round(float value, int digits)
    {
        float mult = Mathf.Pow(10.0f, digits);
        return Mathf.Round(value * mult) / mult;
    }

    /// <summary>
    /// Replaces only the Cow skin with Classic, and announces the change with the current level
    /// skin. Any other skin is left as is.
    /// </summary>
    protected void SetDefaultSkin()
    {
        if (UnlockManager.Instance.CurrentPlayerSkin == Enums.PlayerSkinType.Cow)
        {
            UnlockManager.Instance.CurrentPlayerSkin = Enums.PlayerSkinType.Classic;
            if (EventManager.OnPlayerSkinChange != null) 
            { 
                EventManager.OnPlayerSkinChange(UnlockManager.Instance.CurrentPlayerSkin, UnlockManager.Instance.CurrentLevelSkin); 
            }
        }

    }
}

/// <summary>
/// Serializable combo level returned by AwardPoint overrides: a level number, two sounds, and a
/// colour that defaults to white.
/// </summary>
[System.Serializable]
public class PointComboLevel
{
    public int Level;

    public AudioClip Sound;

    public AudioClip ZombieSound;

    public Color Color = Color.white;
}

[System.Serializable]
public class Movement
{
    /// <summary>
    /// Begin restores MoveSpeed to ORIGMOVESPEED at each start.
    /// </summary>
    public const float ORIGMOVESPEED = 10f;
    public const float ORIGJUMPSPEED = 18f;
    public const float JUMPBUFFERINSECS = .1f;
    /// <summary>
    /// OnCollisionStay2D doubles this to 8 as the ungrounding grace in fixed steps.
    /// </summary>
    public const int STUCKCHECKTHRESHOLD = 4;

    public float JumpTime;

    public int UngroundedCounter;

    public bool Jumping;

    public bool TappedTwice;

    public Vector3 LastPosition;

    public Vector3 LastStuckCheckPosition;

    public float MoveSpeed = Movement.ORIGMOVESPEED;

    public float JumpSpeed = Movement.ORIGJUMPSPEED;

    private bool _grounded = true;

    public Enums.YDirection CurrentYDirection = Enums.YDirection.Constant;

    /// <summary>
    /// Writing this directly bypasses Player.Grounded and so raises no grounding events.
    /// </summary>
    public bool Grounded
    {
        get { return _grounded; }
        set
        {
            if (value != _grounded)
            {
                _grounded = value;
            }
        }
    }
}

[System.Serializable]
public class FallInfo
{
    /// <summary>
    /// Negative, so every fall line sits half a unit below the platform height it is derived from.
    /// </summary>
    public const float JUMPBUFFER = -.5f;

    public string NextLevelComponent;

    /// <summary>
    /// Stays at -5 until the first BlockEnd trigger sets it.
    /// </summary>
    public float FallThreshold = -5f;

    /// <summary>
    /// GetNextYFall resets this to 10 when no higher next block is known. DetectFall raises the
    /// fall line only after the player is above it.
    /// </summary>
    public float HigherPlatformFallThreshold = 10;
}

/// <summary>
/// Serializable references the Player reads instead of looking components up each time. Awake
/// assigns only parentTransform.
/// </summary>
[System.Serializable]
public class CachedComponents
{
    public Transform parentTransform;

    public Transform goatTransform;

    public Transform powerUpTransform;

    public Rigidbody2D rigidbody;

    public Collider2D collider;

    public Renderer renderer;

    public tk2dSpriteAnimator goatAnimator;

    public tk2dSpriteAnimator powerUpAnimator;

    public tk2dSprite powerUpSprite;
}

/// <summary>
/// Inspector entry describing one death type: placement offset, rigidbody changes, clip name,
/// force, camera follow, landing wait and shake. GetDeathInfo matches entries by Type.
/// </summary>
[System.Serializable]
public class DeathInfo
{

    #region Positioning

    public string Description;

    public DeathType Type;

    public Vector3 Offset;

    #endregion

    #region Physics

    /// <summary>
    /// True by default, so a death freezes the body unless the entry opts out.
    /// </summary>
    public bool BecomeKinematic = true;

    public bool SetVelocity;

    public Vector2 Velocity;

    public bool SetAngularVelocity;

    public float AngularVelocity;

    #endregion

    #region Animation

    public string AnimationName;

    #endregion

    #region Force

    public bool ApplyForce;

    public Vector2 Force;

    #endregion

    #region Further Modifiers

    public bool CameraFollow = true;

    public bool WaitForGround;

    /// <summary>
    /// True by default. KillLocal then shakes the sprite for about half a second.
    /// </summary>
    public bool ShakePlayer = true;

    public string CauseOfDeath;

    #endregion
}
