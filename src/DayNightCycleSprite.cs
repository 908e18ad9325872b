/*
 * Tints a 2D Toolkit sprite and/or tiled sprite by sampling a gradient at the shared normalized
 * time of day. SetupSkin points both at same-named sprites in a level's collection.
 */
using UnityEngine;

public class DayNightCycleSprite : MonoBehaviour {
	
	[SerializeField] private tk2dSprite _sprite;
	[SerializeField] private tk2dTiledSprite _tiledSprite;

	[SerializeField] private Gradient _colorProfile = new Gradient();

	[SerializeField] private int _minPause = 5;
	[SerializeField] private int _maxPause = 10;

	private int _pause;

	//------------------------------
	// Update
	//------------------------------

	public void LateUpdate(){
		// Recolouring runs only every few frames. The countdown drops each frame, and when it
		// reaches zero it is reset to 5..9 with the defaults, because the int Random.Range
		// excludes its max.
		if(DayTimeTracker.Instance != null && _pause <= 0){
			float pos = DayTimeTracker.Instance.NormalizedTimeOfDay;
			if(_sprite != null){
				_sprite.color = _colorProfile.Evaluate(pos);
			}
			if(_tiledSprite != null){
				_tiledSprite.color = _colorProfile.Evaluate(pos);
			}
			_pause = Random.Range(_minPause, _maxPause);
		}
		_pause--;
	}

	public void SetupSkin(LevelSpawnInfo spawnInfo){
		string spriteName = null;
		// The new collection must contain a sprite with the current name.
		if(_sprite != null){
			spriteName = _sprite.CurrentSprite.name;
			_sprite.SetSprite(spawnInfo.SpriteCollection, spriteName);
		}
		if(_tiledSprite != null){
			spriteName = _tiledSprite.CurrentSprite.name;
			_tiledSprite.SetSprite(spawnInfo.SpriteCollection, spriteName );
		}
	}
}
