/*
 * Moves a sun- or moon-like object across the sky each frame from the shared day clock. The time
 * since its rise becomes an arc position, where 0..1 is visible, and two curves map that position
 * to offsets scaled by the camera view. Past 1, the object is pushed far back in z.
 */
using UnityEngine;

public class HeavenlyBody : MonoBehaviour {

	[SerializeField] private Camera _camera;
	
	private Transform _transform;

	[SerializeField] private float _riseTime = -0.15f;
	[SerializeField] private float _duration = 0.5f;

	[SerializeField] private AnimationCurve _xProfile = AnimationCurve.Linear(0f, 1.5f, 1f, -1.5f);
	[SerializeField] private AnimationCurve _yProfile = AnimationCurve.Linear(0f, -.3f, 1f, .3f);

	private float _positionOnAnalemmaCurve;

	private float _originalZLocalPosition;

	private void Awake(){
		_transform = transform;
		_originalZLocalPosition = _transform.localPosition.z;
	}

	private void LateUpdate() {
		SetPositionInSky();
	}

	private void SetPositionInSky(){
		_positionOnAnalemmaCurve = CalculatePositionOnAnalemmaCurve();
		if(HeavenlyBodyIsVisible()){
			ShowHeavenlyBodyInSky();
		}else{
			HideHeavenlyBodyInSky();
		}
	}
	
	private float CalculatePositionOnAnalemmaCurve(){
		// positionInSky           |         /------\
		//                         |      /          \
		//                         |   /               \
		// horizon ----------------o/----------------------o--------
		// -1000 is off camera     |   normalizedTimeOfDay
		// -0.15 is the self._riseTime
		// 1.0 is the end of the day.
		float nonnegativeTimeSinceSunrise = DayTimeTracker.Instance.NormalizedTimeOfDay - _riseTime;
		// With the defaults, time 0.1 minus rise time -0.15 gives 0.25, and dividing by duration
		// 0.5 gives 0.5, the middle of the arc. Time 0.5 gives 1.3, so the body is hidden.
		float normalizedTimeSinceSunrise = MathUtil.ModulusWithPositiveRemainder(nonnegativeTimeSinceSunrise, 1f);
		return normalizedTimeSinceSunrise/_duration;
	}

	bool HeavenlyBodyIsVisible(){
		return _positionOnAnalemmaCurve <=1;
	}

	void ShowHeavenlyBodyInSky(){
		Vector3 position = new Vector3(0f, 0f, _originalZLocalPosition);

		float xValue = _xProfile.Evaluate(_positionOnAnalemmaCurve);
		float yValue = _yProfile.Evaluate(_positionOnAnalemmaCurve);
		// Orthographic size is half the view height, and aspect times size is half the width. An x
		// value of 1.5 therefore puts the body beyond the screen edge.
		float size   = _camera.orthographicSize;
		float width  = _camera.aspect * size;
		position.x = xValue * width;
		position.y = yValue * size;

		_transform.localPosition = position;
	}

	void HideHeavenlyBodyInSky(){
		// Writes world rather than local position and keeps x and y, so only depth changes.
		Vector3 position = new Vector3(_transform.position.x, _transform.position.y, -1000);
		_transform.position = position;
	}
}
