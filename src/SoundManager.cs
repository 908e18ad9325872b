using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof (AudioSource))]
public class LevelMusic
{
	public string Description;
	public Enums.LevelSkinType[] Levels; //the level skins for which this music applies
	public AudioClip Music; //the music for the above skins.
}

[System.Serializable]
public class LevelSounds
{
	public string Description;
	public Enums.LevelSkinType[] Levels;
	public DeathSound[] DeathSounds; //sounds that get played with player death
}

[System.Serializable]
public class DeathSound
{
	public string Description;
	public Enums.PlayerSkinType[] PlayerSkins;
	public DeathType[] Deaths; //something to differenciate the sounds that get played with different death types
	public AudioClip[] Clips; //the sounds to play for the above death, on the levels above
	public float[] Pauses; //the pauses between the above clips
}

[System.Serializable]
public class PlayerSpecificSound
{
	public string Description;
	public Enums.PlayerSkinType[] PlayerSkins;
	public AudioClip[] Clips; //the sounds to play
	public float[] Pauses; //the pauses between the above clips
}

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	[SerializeField]
	private GameObject _oneShotSoundPrefab;
	[SerializeField]
	private AudioClip _click;
	[SerializeField]
	private LevelSounds[] _levelSounds; //sounds that get played for specific level skins, with an array of death types and the sounds that get played for that
	[SerializeField]
	private LevelSounds[] _levelNightPassSounds;
	[SerializeField]
	private PlayerSpecificSound[] _closeCallSounds;
	[SerializeField]
	private PlayerSpecificSound[] _onFireSounds;
	[SerializeField]
	private LevelMusic[] _levelMusics;
	[SerializeField]
	private AudioSource _musicSource;
	[SerializeField]
	private Enums.LevelSkinType _activeLevel;

	private AudioSource _source;
	private bool _paused;

	public bool MusicEnabled { get; private set; }

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			//always use the first instance
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(gameObject); //persist between scenes

			_source = GetComponent<AudioSource>();
			MusicEnabled = PlayerPrefs.GetInt("music", 1) > 0;
			AudioListener.volume = MusicEnabled ? 1 : 0;

			_activeLevel = UnlockManager.Instance.CurrentLevelSkin;
		}
	}

	private void OnEnable()
	{
		EventManager.OnLocalPlayerDeath += PlayDeathSound;
		EventManager.OnCloseCall += PlayCloseCall;
		EventManager.OnJumpOverSpike += PlayPassSound;
		EventManager.OnCatchFire += PlayOnFire;
		EventManager.OnStartGame += PlayMusic;
		EventManager.OnStartJumpTutorial += PlayMusic;
		EventManager.OnLocalPlayerDeath += StopMusic;
		EventManager.OnLevelSkinChange += SetActiveLevel;
	}

	//one-shot play anytime
	public void Play(AudioClip clip, bool loop = false)
	{
		if (clip != null)
		{
			if (!_source.isPlaying) //if the player source isn't playing, play it through
			{
				_source.clip = clip;
				_source.loop = loop;
				_source.Play();
			}
			else //if it is playing, this sound needs to overlap.
			{
				GameObject soundObj = GameObject.Instantiate(_oneShotSoundPrefab, Vector3.zero, Quaternion.identity);
				soundObj.transform.parent = transform;
				OneShotSound oneshotSound = soundObj.GetComponent<OneShotSound>();
				oneshotSound.Source.clip = clip;
				oneshotSound.Source.loop = loop;
				oneshotSound.Source.Play();
			}
		}
		else
		{
			Debug.LogError("Clip is null in SoundManager.Play");
		}
	}

	//plays the click sound, overlapping it when the main source is busy
	public void PlayClick()
	{
		if (!_source.isPlaying) //if the player source isn't playing, play it through
		{
			_source.clip = _click;
			_source.Play();
		}
		else //if it is playing, this sound needs to overlap.
		{
			GameObject soundObj = GameObject.Instantiate(_oneShotSoundPrefab, Vector3.zero, Quaternion.identity);
			soundObj.transform.parent = transform;
			OneShotSound oneshotSound = soundObj.GetComponent<OneShotSound>();
			oneshotSound.Source.clip = _click;
			oneshotSound.Source.Play();
		}
	}

	public void ToggleMusic()
	{
		MusicEnabled = !MusicEnabled;
		AudioListener.volume = MusicEnabled ? 1 : 0;

		PlayerPrefs.SetInt("music", MusicEnabled ? 1 : 0);
	}

	public void Pause()
	{
		_paused = true;
		_musicSource.Pause();
	}

	//plays the level music for the current level
	private void PlayMusic()
	{
		if (MusicEnabled)
		{
			foreach (LevelMusic music in _levelMusics)
			{
				//get the current level's skin type
				Enums.LevelSkinType activeSkin = _activeLevel;
				foreach (Enums.LevelSkinType skin in music.Levels)
				{
					//if this level music applies for the current level, play it
					if (skin == activeSkin)
					{
						if (!_paused)
						{
							_musicSource.clip = music.Music;
							_musicSource.loop = true;
						}
						_paused = false;
						_musicSource.Play();
					}
				}
			}
		}
	}

	private void StopMusic(DeathInfo info)
	{
		_paused = false;
		_musicSource.Stop();
	}

	//plays the death sound for the level that the player died on
	private void PlayDeathSound(DeathInfo deathInfo)
	{
		PlayLevelSounds(deathInfo.Type, _levelSounds);
	}

	private void PlayLevelSounds(DeathType type, LevelSounds[] levelSounds)
	{
		List<DeathSound> deathSounds = GetDeathSounds(type, levelSounds);

		foreach (var deathSound in deathSounds)
		{
			if (deathSound.Pauses != null && deathSound.Pauses.Length > 0)
			{
				StartCoroutine(PlayWithPauses(deathSound.Clips, deathSound.Pauses));
			}
			else
			{
				foreach (AudioClip clip in deathSound.Clips)
				{
					Play(clip);
				}
			}
		}
	}

	//plays a sequence of clips with interstitial pauses
	private IEnumerator PlayWithPauses(AudioClip[] clips, float[] pauses)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			Play(clips[i]);
			if (i < pauses.Length)
				yield return new WaitForSeconds(pauses[i]);
		}
	}

	//gets the death sounds for the corresponding death type and player skin type
	private List<DeathSound> GetDeathSounds(DeathType type, LevelSounds[] levelSounds)
	{
		List<DeathSound> sounds = new List<DeathSound>();
		//check the level sounds for the current level
		foreach (var level in levelSounds)
		{
			foreach (var levelSkin in level.Levels)
			{
				//if this is the active level to play death sounds for
				if (_activeLevel == levelSkin)
				{
					//check the level sounds for the current player skin type
					foreach (var deathSound in level.DeathSounds)
					{
						//if the current deathsound has differing playerSkins to play from
						if (deathSound.PlayerSkins != null && deathSound.PlayerSkins.Length > 0)
						{
							//add the deathsound when it's on the correct player skin
							foreach (var playerSkin in deathSound.PlayerSkins)
							{
								if (playerSkin == UnlockManager.Instance.CurrentPlayerSkin)
								{
									//add the deathsound when the type matches
									foreach (var deathType in deathSound.Deaths)
									{
										if (deathType == type)
										{
											sounds.Add(deathSound);
										}
									}
								}
							}
						}
						else
						{
							foreach (var deathType in deathSound.Deaths)
							{
								if (deathType == type)
								{
									sounds.Add(deathSound);
								}
							}
						}
					}
				}
			}
		}

		return sounds;
	}

	private void PlaySoundsForSkin(Enums.PlayerSkinType type, PlayerSpecificSound[] playerSpecificSounds)
	{
		foreach (var playerSound in playerSpecificSounds)
		{
			if (playerSound.PlayerSkins != null && playerSound.PlayerSkins.Length > 0)
			{
				foreach (var playerSkin in playerSound.PlayerSkins)
				{
					if (playerSkin == type)
					{
						PlayPlayerSpecificSound(playerSound);
					}
				}
			}
			else
			{
				PlayPlayerSpecificSound(playerSound);
			}
		}
	}

	private void PlayPlayerSpecificSound(PlayerSpecificSound playerSound)
	{
		if (playerSound.Pauses != null && playerSound.Pauses.Length > 0)
		{
			StartCoroutine(PlayWithPauses(playerSound.Clips, playerSound.Pauses));
		}
		else
		{
			foreach (AudioClip clip in playerSound.Clips)
			{
				Play(clip);
			}
		}
	}

	//play the closecall sound for the player skin
	private void PlayCloseCall()
	{
		PlaySoundsForSkin(UnlockManager.Instance.CurrentPlayerSkin, _closeCallSounds);
	}

	//set the active level for death/powerup/etc sounds
	private void SetActiveLevel(Enums.LevelSkinType levelType)
	{
		_activeLevel = levelType;
	}

	//play the on fire sound for the player skin
	private void PlayOnFire()
	{
		PlaySoundsForSkin(UnlockManager.Instance.CurrentPlayerSkin, _onFireSounds);
	}

	//play the level specific sound when the player passes a spike
	private void PlayPassSound(PointComboLevel level, DeadlyObstacle obstacle)
	{
		if (obstacle.Night == NightType.None)
		{
			Play(level.Sound);
		}
		else
		{
			PlayLevelSounds(obstacle.ObstacleDeathType, _levelNightPassSounds);
		}
	}
}
