/// <summary>
/// Defines the instance's mode of operation for the replay system (none/record/play)
/// </summary>
public enum ReplayMode 
{
	/// <summary>
	/// None is 0, so a ReplayMode field that is never set means normal play.
	/// </summary>
	None,	// normal play
	Record,	// in recording (saving) mode
	Play,	// in playback mode
}
