/// <summary>
/// Name   : Leaderboard
/// Enums that represent sets of contants that represent the names of Google Play and Game Center leaderboards
/// </summary>
public enum Leaderboard
{
	/// <summary>
	/// Values follow declaration order, so a default-initialized field reads as
	/// GPGTopMountainGoats.
	/// </summary>
	GPGTopMountainGoats,
	GCTopMountainGoats
}
