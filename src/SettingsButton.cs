/*
 * Slides a settings panel (the "train") in and out along x. The motion comes from an
 * AnimationCurve sampled by a 0..1 timer that advances over _duration seconds. Clicks are ignored
 * while a slide runs. Pressing swaps '1' digits in the sprite name for '2', and releasing swaps
 * them back. At the end of a slide the timer snaps to 0 or 1, and the train's child renderers are
 * shown only when it is fully out.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Controls the settings button.
/// </summary>
public class SettingsButton : UIButtonBase {
	
	[SerializeField]
	private Transform _settingsTrain;
	
	[SerializeField]
	private AnimationCurve _trainCurve;
	
	/// <summary>
	/// Target direction: true means the last click asked for the out position.
	/// </summary>
	private bool _trainOut;
	
	private bool _trainMoving;
	
	/// <summary>
	/// Progress from 0 (in) to 1 (out). It persists between slides, so each slide starts where the
	/// last one ended.
	/// </summary>
	private float _timer;
	
	[SerializeField]
	private float _duration = 1.0f;
	
	tk2dSprite _settingSprite;
	
	/// <summary>
	/// Reset attributes.
	/// </summary>
	void Awake()
	{
		_settingSprite = GetComponent<tk2dSprite>();
	}
	
	/// <summary>
	/// Controls the click event.
	/// </summary>
	public override void ClickEvent()
	{
		if(!_trainMoving)
		{
			_trainOut = !_trainOut;
			FlurryCombo.Instance.LogEvent((_trainOut) ? "Settings_Show" : "Settings_Hide");
			UpsightManager.CustomEvent((_trainOut) ? "Show" : "Hide", "Settings", null);
			StartCoroutine(MoveTrain());
		}
	}
	
	/// <summary>
	/// Controls the mouse down event.
	/// </summary>
	public override void DownEvent()
	{
		// Every '1' in the name is replaced, so, for example, "settings_01" becomes "settings_02".
		string name = _settingSprite.CurrentSprite.name;
		
		name = name.Replace('1', '2');
		
		_settingSprite.SetSprite(name);
	}
	
	/// <summary>
	/// Controls the mouse up event.
	/// </summary>
	public override void UpEvent()
	{
		string name = _settingSprite.CurrentSprite.name;
		
		name = name.Replace('2', '1');
		
		_settingSprite.SetSprite(name);
	}
	
	/// <summary>
	/// Holds the train in motion over a specified duration.
	/// </summary>
	/// <returns>Enforced return type.</returns>
	private IEnumerator MoveTrain()
	{
		_trainMoving = true;
		
		if(_trainOut)
		{
			// The first step moves the timer off exactly 0 or 1. Without it the while condition
			// fails at once and the train never moves. For example, with _duration 1 and deltaTime
			// 0.016, an outward slide starts at 0.016.
			_timer += Time.deltaTime/_duration;
		}
		else
		{
			_timer -= Time.deltaTime/_duration;
		}
		
		// Each frame writes the curve's value at the timer to local x, keeping y and z.
		while(_timer > 0 && _timer < 1)
		{
			_trainCurve.Evaluate(_timer);
			
			_settingsTrain.localPosition = new Vector3(_trainCurve.Evaluate(_timer), _settingsTrain.localPosition.y, _settingsTrain.localPosition.z);
			
			if(_trainOut)
			{
				_timer += Time.deltaTime/_duration;
			}
			else
			{
				_timer -= Time.deltaTime/_duration;
			}
			
			yield return null;
		}
		
		// Overshoot is snapped: for example, a timer of 1.01 becomes 1 and the train is placed at
		// the curve's value at 1.
		if(_timer >= 1)
		{
			_settingsTrain.localPosition = new Vector3(_trainCurve.Evaluate(1), _settingsTrain.localPosition.y, _settingsTrain.localPosition.z);
			_timer = 1;
		}
		else
		{
			_settingsTrain.localPosition = new Vector3(_trainCurve.Evaluate(0), _settingsTrain.localPosition.y, _settingsTrain.localPosition.z);
			_timer = 0;
		}
		
		for(int i = 0; i < _settingsTrain.childCount; i++)
		{
			// Every child needs a MeshRenderer. Children render only when _timer is exactly 1,
			// that is, fully out.
			_settingsTrain.GetChild(i).gameObject.GetComponent<MeshRenderer>().enabled = (_timer == 1);
		}
		
		// Cleared last, so a click during a slide cannot start a second coroutine on the same
		// timer.
		_trainMoving = false;
	}
}
