/*
 * Switches the scene between recording the local run, replaying a leaderboard ghost, or neither,
 * by activating at most one of the recorder and player objects.
 */
using UnityEngine;

public class ReplayManager : MonoBehaviour {
	[SerializeField]
	private ReplayRecorder _recorder;

	[SerializeField]
	private ReplayPlayer _player;

	[SerializeField]
	private ReplayMode _mode = ReplayMode.Record;

	public static ReplayManager Instance { get; private set; }

	void Awake() {
		ReplayManager.Instance = this;
		// Routes the serialized value through the setter so the inspector choice activates the
		// matching object at startup.
		Mode = _mode;
	}

	public ReplayMode Mode { 
		get { 
			return _mode; 
		} 
		set {
			_mode = value;
			switch (_mode) {
			case ReplayMode.None:
				_recorder.gameObject.SetActive(false);
				_player.gameObject.SetActive(false);
				break;
			case ReplayMode.Play:
				_recorder.gameObject.SetActive(false);
				_player.gameObject.SetActive(true);
				break;
			case ReplayMode.Record:
				_recorder.gameObject.SetActive(true);
				_player.gameObject.SetActive(false);
				break;
			}
		} 
	}
}
