/*
 * Vertical movement states. Rising is 0, so an unset field reads as Rising, not Constant.
 */
namespace Enums
{
  /// <summary>
  /// Direction of the player as it moves in the y axis.
  /// Used for changing animation depending on jump direction.
  /// </summary>
  public enum YDirection
  {
    Rising,
    Falling,
    Constant,
  }
}
