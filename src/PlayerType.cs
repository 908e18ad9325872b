/// <summary>
/// Name   : Player Type
/// Enums that represent the type of player in the game (represents the networked vs
/// local player controller scripts).
/// </summary>
public enum PlayerType
{
    /// <summary>
    /// Local is 0, so an unassigned PlayerType field reads as Local.
    /// </summary>
    Local,
    Ghost,
}
