/// <summary>
/// Name   : Anchor Position
/// Enums that represent the anchor for game objects, l/r/t/b determines attachment
/// points during screen resolution swaps.
/// </summary>
public enum AnchorPosition
{
	/// <summary>
	/// Implicit values run from Right = 0 to Bottom = 3, with the horizontal sides before the
	/// vertical ones.
	/// </summary>
	Right,
	Left,
	Top,
	Bottom,
}
