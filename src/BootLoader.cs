/*
 * The boot scene's script: loads the saved player data and runs, then the unlocks of the persistent
 * UnlockManager, tells the sound and unlocks the equipped level skin, and then loads the game scene.
 */
using UnityEngine;

public class BootLoader : MonoBehaviour
{
	/// <summary>
	/// Stored with each run sent; runs from the leaderboards and searches are kept only when their
	/// version is this one.
	/// </summary>
	public const string VERSION_NUMBER = "1.0";

	public const string GAME_SCENE = "Game";

	void Start()
	{
		// each start is a session; the rate button is offered from the third
		PlayerPrefs.SetInt("NumSessions", PlayerPrefs.GetInt("NumSessions") + 1);
		CachedDataManager.Instance.Load();
		UnlockManager.Instance.LoadAll();
		EventManager.OnLevelSkinChange(UnlockManager.Instance.CurrentLevelSkin);
		Application.LoadLevel(GAME_SCENE);
	}
}
