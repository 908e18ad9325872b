// ObstacleType.cs
// holds the possibly game obstacles, for use in map loader/generator and game manager

public enum ObstacleType
{
	None,				// just a gap between tiles

	/// <summary>
	/// Values run from 0 to 6 in declaration order, with None at 0 as the default. The floor and
	/// ceiling night spikes keep separate members, so code can tell which surface a spike is on.
	/// </summary>
	DaySpikeFloor,		// Day version of "Floor", reason smallest
	DaySpikeCeiling,	// Day version of "Ceiling", reason largest
	NightSpikeFloor,	// Single floor & ceiling spike by default
	NightSpikeCeiling,	// Single floor & ceiling spike by default
	NightDoubleLeft, 	// Double spike in center, floor variation
	NightDoubleRight,	// Double spike in center, ceiling variation
}
