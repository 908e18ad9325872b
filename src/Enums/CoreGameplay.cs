/*
 * Labels for gameplay steps, from input and jumping through fall, stuck and hit handling, with All
 * first at 0.
 */
namespace Enums
{
  public enum CoreGameplay
  {
    All,
    JumpInput,
    SetVelocity,
    PerformJump,
    CheckFall,
    CheckStuck,
    OnFall,
    OnStuck,
    OnHitObstacle,
    GoatTrotter,
    OnStartGame
  }
}
