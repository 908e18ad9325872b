namespace Enums
{
  public enum UnlockType
  {
    /// <summary>
    /// Categories of unlockable items, numbered 0 to 2, with Powerup as the default.
    /// </summary>
    Powerup,
    PlayerSkin,
    LevelSkin,
  }
}
