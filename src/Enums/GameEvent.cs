/*
 * Events in a tracked run, numbered 0 to 3 in declaration order, with STARTED_GAME at 0 as the
 * default.
 */
namespace Enums
{
  /// <summary>
  /// All the possible events that can happen in a referral tracked game
  /// </summary>
  public enum GameEvent
  {
    STARTED_GAME,         // initial start
    GAINED_POINT,         // 1 goat
    BEAT_HIGH_SCORE,      // ey!
    DIED                  // run is over (fatality flag)
  }
}
