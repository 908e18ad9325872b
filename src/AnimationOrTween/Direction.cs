/*
 * Tween directions whose values are the signs -1, 0 and +1, so Forward and Reverse are each
 * other's negation.
 */
namespace AnimationOrTween
{
  /// <summary>
  /// Tween direction enum.
  /// </summary>
  
  public enum Direction
  {
    Reverse = -1,
    Toggle = 0,
    Forward = 1,
  }
}
