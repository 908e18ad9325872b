/// <summary>
/// Name   : Death Type
/// Enums that represent the reason a player died during a game. Relates to the animation
/// that should be played. (defined in the player animation controller).
/// </summary>
public enum DeathType
{
	/// <summary>
	/// None is value 0, so a DeathType field that is never assigned reads as None. Appending new
	/// kinds after Missile keeps the values of the existing members unchanged.
	/// </summary>
	None,
	KillFloor,
	KillCeiling,
	KillLeft,
	KillNightFloor,
	KillNightCeiling,
	KillNightDoubleRight,
	KillNightDoubleLeft,
	KillStop,
	KillSmackDaySpike,
	KillSmackNightSpike,
	KillSmackNightDoubleLeft,
	KillSmackWall,
	KillJumpSmackWall,
	KillObstacleInBack,
	KillFall,
	Missile,
	DoNothing,
	KillFloorSoft,
	KillFloorNormal,
	KillFloorFromJumpCenter,
}
