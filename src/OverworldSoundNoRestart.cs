/*
 * Keeps one instance across scene loads; any later duplicate destroys its own GameObject in Awake.
 */
using UnityEngine;

public class OverworldSoundNoRestart : MonoBehaviour
{

	public static OverworldSoundNoRestart Instance { get; private set; }
	
	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
