using UnityEngine;

/// <summary>
/// Controls the music toggle.
/// </summary>
public class MusicToggle : MonoBehaviour {
	
	UISprite _musicSprite;
	UIButton _musicButton;

	
	/// <summary>
	/// Inititialization
	/// </summary>
	void Start()
	{
		_musicSprite = GetComponent<UISprite>();
		_musicButton = GetComponent<UIButton>();
		_musicSprite.spriteName = (SoundManager.Instance.MusicEnabled) ? "music_01" : "music_off_01";
		_musicButton.normalSprite = _musicSprite.spriteName;
	}
	
	/// <summary>
	/// Click event for toggling the music on or off.
	/// </summary>
	public void ClickEvent()
	{
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.ToggleMusic();
			FlurryCombo.Instance.LogEvent((SoundManager.Instance.MusicEnabled) ? "Music_On" : "Music_Off");
			UpsightManager.CustomEvent((SoundManager.Instance.MusicEnabled) ? "Music_On" : "Music_Off", "Settings", null);
			
			_musicSprite.spriteName = (SoundManager.Instance.MusicEnabled) ? "music_01" : "music_off_01";
			_musicButton.normalSprite = _musicSprite.spriteName;
		}
	}
}
