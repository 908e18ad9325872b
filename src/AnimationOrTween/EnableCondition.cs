/*
 * Whether a target that starts disabled is enabled before the tween plays. EnableThenPlay has the
 * value 1.
 */
namespace AnimationOrTween
{
  /// <summary>
  /// Type of enable condition to apply if the object was initially disabled before the tween started.
  /// </summary>
  
  public enum EnableCondition
  {
    DoNothing = 0,
    EnableThenPlay,
  }
}
