/*
 * Slides a spawned backdrop across the camera view over _screenTime seconds of in-session time,
 * then destroys it. The x and y curves give offsets as fractions of the orthographic camera's
 * half-width and half-height.
 */
using UnityEngine;

public class ParallaxBackgroundEvent : MonoBehaviour {
	float _time = 0;
	Camera _camera;

	[SerializeField]
	float _screenTime = 20;
	[SerializeField]
	float _zDepth = 100;
	[SerializeField]
	AnimationCurve _xProfile = AnimationCurve.Linear(0, 1.5f, 1, -1.5f);
	[SerializeField]
	AnimationCurve _yProfile = AnimationCurve.Linear(0, -0.25f, 1, 0.25f);

	public void SetupEvent (EventSpawner eS) {
		_time = 0;
		_camera = eS.GetImportantObject<Camera>("camera");
		// Running LateUpdate at once positions the object before it first renders.
		LateUpdate();
	}
	
	public virtual void LateUpdate () {
		if(Interface.Instance.CurrentGameState == Enums.GameState.InSession)
			_time += Time.deltaTime/_screenTime;
		
		// With the default curves, _time 0 puts it 1.5 half-widths right of centre, and 1 puts it
		// 1.5 half-widths left.
		if(_time <= 1) {
			float percentX = _xProfile.Evaluate(_time);
			float percentY = _yProfile.Evaluate(_time);
			float halfHeight = _camera.orthographicSize;
			float halfWidth = _camera.aspect * halfHeight;
			Vector3 camPos = _camera.transform.position;
			transform.position = new Vector3(camPos.x + percentX * halfWidth, camPos.y + percentY * halfHeight, _zDepth);
			
		} else {
			Destroy(gameObject);
		}
	}
}
