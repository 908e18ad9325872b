using UnityEngine;

/// <summary>
/// Controls the vibration toggle.
/// </summary>
public class VibrateToggle : MonoBehaviour {
	
	UISprite _vibrateSprite;
	UIButton _vibrateButton;
	
	
	/// <summary>
	/// Inititialization
	/// </summary>
	void Awake()
	{
		_vibrateSprite = GetComponent<UISprite>();
		_vibrateButton = GetComponent<UIButton>();
		_vibrateSprite.spriteName = (Interface.Instance.VibrateOn) ? "vibration_01" : "vibration_off_01";
		_vibrateButton.normalSprite = _vibrateSprite.spriteName;
	}
	
	/// <summary>
	/// Click event for toggling the VIBRATE on or off.
	/// </summary>
	public void ClickEvent()
	{
		Interface.Instance.VibrateOn = !Interface.Instance.VibrateOn;
		FlurryCombo.Instance.LogEvent((Interface.Instance.VibrateOn) ? "Vibrate_On" : "Vibrate_Off");
		UpsightManager.CustomEvent((Interface.Instance.VibrateOn) ? "Vibrate_On" : "Vibrate_Off", "Settings", null);
		
		_vibrateSprite.spriteName = (Interface.Instance.VibrateOn) ? "vibration_01" : "vibration_off_01";
		_vibrateButton.normalSprite = _vibrateSprite.spriteName;
	}
}
