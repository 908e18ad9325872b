/*
 * Conditions for disabling the target after a tween. They use the same -1, 0 and +1 values as
 * Direction, so DisableAfterForward equals (int)Direction.Forward.
 */
namespace AnimationOrTween
{
  /// <summary>
  /// Type of disable condition to apply when the tween completes.
  /// </summary>
  
  public enum DisableCondition
  {
    DisableAfterReverse = -1,
    DoNotDisable = 0,
    DisableAfterForward = 1,
  }
}
