/// <summary>
/// Name   : Night Type
/// Enums that represent the possible night cycle "groups" of night ending spikes that can
/// be spawned by the game manager (loaded as part of map loader)
/// </summary>
public enum NightType
{
	/// <summary>
	/// None is value 0, so an unassigned NightType field reads as None. DoubleLeft pairs with the
	/// floor and DoubleRight with the ceiling, as in ObstacleType's night-double members.
	/// </summary>
	None,
	Single,		// only spawn night spikes on floor & ceiling
	DoubleLeft,	// only spawn double-night spikes on floor
	DoubleRight	// only spawn double-night spikes on ceiling
}
