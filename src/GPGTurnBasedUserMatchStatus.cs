/// <summary>
/// Turn-based user match status.
/// </summary>
public enum GPGTurnBasedUserMatchStatus
{
	/// <summary>
	/// The user has been invited, but has not yet started his/her turn.
	/// </summary>
	Invited = 0,
	/// <summary>
	/// This user is awaiting a turn or waiting for more players to accept an invitation.
	/// </summary>
	AwaitingTurn = 1,
	/// <summary>
	/// It's this user's turn in a match.
	/// </summary>
	YourTurn	= 2,
	/// <summary>
	/// The user has either won or lost a match.
	/// </summary>
	MatchCompleted = 3
}
