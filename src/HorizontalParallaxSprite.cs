/*
 * Each frame, places a sprite ahead of a viewpoint at an offset that slides from _maxX to _minX
 * over one period of viewpoint travel and then wraps.
 */
using UnityEngine;

public class HorizontalParallaxSprite : MonoBehaviour {

	[SerializeField] private Transform _viewpoint;
	[SerializeField] private float _minX;
	[SerializeField] private float _shiftMult = 0.25f;
	[SerializeField] private float _maxX = 16f;
	
	private void LateUpdate () {
		float x = _viewpoint.position.x;
		// With the defaults the period is (16 - 0) / 0.25 = 64, so at x 32 the fraction is 0.5 and
		// the sprite sits at 40.
		float normalizedMaxMin = (_maxX - _minX) / _shiftMult;
		float normalizedProgressOfParallax = x / normalizedMaxMin;
		// C# % keeps the dividend's sign, so negative progress is mirrored back into 0..1.
		if(normalizedProgressOfParallax < 0.0){
			normalizedProgressOfParallax = 1.0f - (-normalizedProgressOfParallax%1.0f);
		}else{
			normalizedProgressOfParallax = normalizedProgressOfParallax % 1.0f;
		}
		Vector3 position = transform.position;
		position.x = x + Mathf.Lerp(_maxX, _minX, normalizedProgressOfParallax);
		transform.position = position;
	}
}
