/*
 * Sits on the main camera. While Follow is set, LateUpdate keeps the camera at its starting x
 * distance from the local goat; y and z stay where the scene put them. CauseScreenShake starts a
 * short shake whose offset dies away over the shake time. ControlForZFlip is (1, 1, 1) for a
 * camera that looks down +z and (1, 1, -1) for one turned to look down -z, so "in front of" and
 * "behind" offsets come out the same way for both.
 */
using UnityEngine;

public class CameraRunnerScript : MonoBehaviour
{
	private static CameraRunnerScript _instance;
	public static CameraRunnerScript Instance { get { return _instance; } }

	public bool Follow;

	[SerializeField]
	private float _shakeTime = 0.3f;

	[SerializeField]
	private float _shakeStrength = 0.15f;

	[SerializeField]
	private float _shakeSpeed = 60f;

	private float _xOffset;
	private bool _hasOffset;
	private float _shakeCounter;
	private Vector3 _shakeOffset;

	public Vector3 ControlForZFlip
	{
		get { return new Vector3(1f, 1f, transform.forward.z < 0f ? -1f : 1f); }
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		TakeOffset();
	}

	public void CauseScreenShake()
	{
		_shakeCounter = _shakeTime;
	}

	private void TakeOffset()
	{
		if (!_hasOffset && LocalPlayer.Instance != null)
		{
			_xOffset = transform.position.x - LocalPlayer.Instance.transform.position.x;
			_hasOffset = true;
		}
	}

	void LateUpdate()
	{
		// The last frame's shake is taken off first, so it never adds up in the position.
		Vector3 position = transform.position - _shakeOffset;
		_shakeOffset = Vector3.zero;

		TakeOffset();
		if (Follow && _hasOffset && LocalPlayer.Instance != null)
		{
			position.x = LocalPlayer.Instance.transform.position.x + _xOffset;
		}

		if (_shakeCounter > 0f)
		{
			_shakeCounter -= Time.deltaTime;
			float strength = _shakeStrength * Mathf.Clamp01(_shakeCounter / _shakeTime);
			float phase = _shakeCounter * _shakeSpeed;
			_shakeOffset = new Vector3(Mathf.Sin(phase) * strength, Mathf.Cos(phase * 1.3f) * strength, 0f);
		}

		transform.position = position + _shakeOffset;
	}
}
