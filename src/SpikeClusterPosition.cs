/*
 * SpikeClusterPosition.cs
 * 
 * Represents the "position" a spike is in if it is generated as part of a "cluster"
 * Meaning if Alone, LeftEnd, Middle or RightEnd of the cluster map objects
 */
public enum SpikeClusterPosition
{
	/// <summary>
	/// The values are explicit, so reordering the members leaves each position's number unchanged.
	/// </summary>
	Alone    = 0,
	LeftEnd  = 1,
	Middle   = 2,
	RightEnd = 3
}
