/*
 * Forwards a button press to whatever listens on the leaderboard-tutorial advance event.
 */
using UnityEngine;

public class AdvanceLeaderboardTutorial : MonoBehaviour {
	
	public void AdvanceTutorial()
	{
		EventManager.OnAdvanceLeaderboardTutorial.Invoke();
	}
}
