/*
 * Game states: four session phases followed by four tutorial states, numbered 0 to 7. New at 0 is
 * the default value.
 */
namespace Enums
{
	/// <summary>
	/// Name   : Game State
	/// Enumerated types (labels) for the possible game states 
	/// such as New game, in-session, dead, hidden...
	/// </summary>
	public enum GameState
	{
		New,
		InSession,
		Dead,
		Hidden,
    JumpTutorial,
    ShoppingTutorial,
    SubmitRunTutorial,
    LeaderboardTutorial
	}
}
