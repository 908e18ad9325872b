/*
 * Power-up kinds numbered 0 to 9 in declaration order. None at 0 is the default, so an unassigned
 * field means no power-up.
 */
namespace Enums
{
  public enum PowerUpType
  {
    None,
    Bear,         // Power ball no gravity
    PowerBall,    // Mega Power ball no gravity
    GreedyGoat,   // Goat Gem Magnet
    PrincessFloat,// Float vertical bounce
    Buster,       // BIG power ball no gravity
    DoubleJump,   // Jump double
    NoFall,       // must call update from player
    Punchy,       // Power cost reduction
    Maxy,         // Powup length increase
  }
}
