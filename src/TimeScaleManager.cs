/*
 * Speeds up game time during a session: on game start it finds the player, then a coroutine sets
 * Time.timeScale each frame from a curve over the player's x position until the session ends.
 */
using UnityEngine;
using System.Collections;

public class TimeScaleManager : MonoBehaviour
{
	private Transform _player;
	/// <summary>
	/// The default curve rises linearly from 1x at x=0 to 1.25x at x=1000, so x=500 gives 1.125x.
	/// </summary>
	[SerializeField]
	private AnimationCurve _timeScaleProfile = AnimationCurve.Linear(0, 1f, 1000, 1.25f);

	private void OnEnable()
	{
		EventManager.OnStartGame += GetPlayer;
		// Subscribed after GetPlayer, so _player is set before the coroutine reads it.
		EventManager.OnStartGame += CallManageTimeScale;
	}

	private void OnDisable()
	{
		EventManager.OnStartGame -= GetPlayer;
		EventManager.OnStartGame -= CallManageTimeScale;
	}

	private void GetPlayer()
	{
		_player = GameObject.FindWithTag("Player").transform;
	}

	//called with OnStartGame
	private void CallManageTimeScale()
	{
		StartCoroutine(ManageTimeScale());
	}

	//keep the timescale ramped up based on the player's distance traveled
	private IEnumerator ManageTimeScale()
	{
		while (Interface.Instance.CurrentGameState == Enums.GameState.InSession)
		{
			yield return new WaitForEndOfFrame();
			Time.timeScale = _timeScaleProfile.Evaluate(_player.position.x);
		}
		// Restores normal speed once the state leaves InSession.
		Time.timeScale = 1;
	}
}
