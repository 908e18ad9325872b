/*
 * Acts as a global hub of static Action fields: any script subscribes with += and raises an event
 * by invoking the field, so senders and listeners never reference each other. The static
 * constructor attaches do-nothing delegates to many fields before any of them is first used. Those
 * fields are therefore never null, and raising them is a no-op when no real listener exists.
 * Listeners pair their subscriptions, as EventSpawner does with OnCatchFire in OnEnable and
 * OnDisable.
 */
using UnityEngine;
using System;

public static class EventManager {
    public static Action OnNewGame;
    public static Action OnStartGame;
    public static Action OnStartJumpTutorial;
    public static Action OnStartShoppingTutorial;
    public static Action OnEndJumpTutorial;
    public static Action OnEndShoppingTutorial;
    public static Action<GameObject, UIButton[], UIWidget[]> OnAdvanceSubmitTutorial;
    public static Action OnStartSubmitTutorial;
    public static Action OnStartLeaderboardTutorial;
    public static Action OnAdvanceLeaderboardTutorial;
    public static Action OnEndSubmitTutorial;
    /// <summary>
    /// Carries a DeathInfo to listeners and gets no empty handler below, so it is null until
    /// something subscribes.
    /// </summary>
    public static Action<DeathInfo> OnLocalPlayerDeath;
    public static Action<Enums.PlayerSkinType, Enums.LevelSkinType> OnPlayerSkinChange;
    public static Action<Enums.LevelSkinType> OnLevelSkinChange;
    public static Action<Enums.PlayerSkinType> OnPurchasePlayerSkin;
    public static Action<Enums.LevelSkinType> OnPurchaseLevelSkin;
    public static Action<Enums.PowerUpType, int> OnPurchasePowerUp;
    public static Action<UIButtonType> OnUIButtonClicked;
    public static Action<PointComboLevel, DeadlyObstacle> OnJumpOverSpike;
    public static Action OnDoubleTap;
    public static Action OnCloseCall;
    public static Action<DeathType> PlayDeathSound;
    public static Action OnBecameInvulnerable;
    public static Action OnBecameVulnerable;
    /// <summary>
    /// These carry no data; the field that is raised tells listeners which kind of kill happened.
    /// </summary>
    public static Action OnKillFloor;
    public static Action OnKillCieling;
    public static Action OnKillLeft;
    public static Action OnKillNightFloor;
    public static Action OnKillNightCieling;
    public static Action OnKillNightDoubleLeft;
    public static Action OnKillNightDoubleRight;
    public static Action OnKillSmackObstacle;
    public static Action OnKillSmackWall;
    public static Action OnKillJumpSmackWall;
    public static Action OnKillObstacleInBack;
    public static Action OnKillFall;
    public static Action<int> OnScoreIncrease;
    public static Action<int> OnBeatHighScore;
    public static Action OnCatchFire;
    public static Action<int> OnGemIncrease;
    public static Action<int> OnBecameNight;
    public static Action<int> OnBecameDay;

    /// <summary>
    /// C# runs a static constructor once, before any static member is first touched, so the empty
    /// handlers are in place before the first subscribe or raise.
    /// </summary>
    static EventManager() {
        AddEmptyEventHandlers();
    }

    /// <summary>
    /// Only the fields listed here get a placeholder. Invoking any other field while it is null
    /// throws NullReferenceException.
    /// </summary>
    static void AddEmptyEventHandlers() {
        OnNewGame += delegate {};
        OnStartGame += delegate {};
        OnStartJumpTutorial += delegate {};
        OnEndJumpTutorial += delegate {};
        OnStartShoppingTutorial += delegate {};
        OnEndShoppingTutorial += delegate {};
        OnDoubleTap += delegate {};
        OnBecameInvulnerable += delegate {};
        OnBecameVulnerable += delegate {};
        OnKillFloor += delegate {};
        OnKillCieling += delegate {};
        OnKillNightFloor += delegate {};
        OnKillNightCieling += delegate {};
        OnKillNightDoubleLeft += delegate {};
        OnKillNightDoubleRight += delegate {};
        OnKillSmackObstacle += delegate {};
        OnKillSmackWall += delegate {};
        OnKillJumpSmackWall += delegate {};
        OnKillFall += delegate {};
        OnCatchFire += delegate {};
        // A typed placeholder must match the Action's parameter list to compile, and it ignores
        // its arguments.
        OnLevelSkinChange += delegate(Enums.LevelSkinType x) {};
        OnPurchasePlayerSkin += delegate(Enums.PlayerSkinType x) {};
        OnPurchaseLevelSkin += delegate(Enums.LevelSkinType x) {};
        OnScoreIncrease += delegate(int x) {};
        OnBeatHighScore += delegate(int x) {};
        OnGemIncrease += delegate(int x) {};
        OnBecameDay += delegate(int x) {};
        OnBecameNight += delegate(int x) {};
        OnPurchasePowerUp += delegate(Enums.PowerUpType x,int y) {};
    }
}
