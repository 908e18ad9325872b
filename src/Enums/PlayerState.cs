/*
 * Player life states numbered 0 to 3, with Idle first as the default.
 */
namespace Enums
{
  public enum PlayerState
  {
    Idle,
    Running,
    Paused,
    Dead
  }
}
