/*
 * Squashes and stretches the goat sprite every frame from the player's state, keeping x times y at
 * 1; a dead player or a sprite not parented to the player gets scale 1.
 */
using UnityEngine;

public class PlayerStretcher : MonoBehaviour {
	[SerializeField] private Player _player;
	[SerializeField] private tk2dSprite _sprite;
	[SerializeField] private AnimationCurve _jumpStretching = AnimationCurve.Linear(0f, 1f, 20f, 1.5f);
	[SerializeField] private float _landSquashDuration = 0.3333f;
	[SerializeField] private AnimationCurve _landSquashing = AnimationCurve.Linear(0f, 1f, 1f, 1.5f);

	private float _squashTimer;
	private bool _wasOnGround = true;

	private void Update () {
		Vector3 scale = new Vector3(1f, 1f, 1f);

		if(!_player.IsDead && _player.transform == transform.parent) {
			if(!_player.Grounded || _player.Jumping) {
				_wasOnGround = false;
				float speed = _player.GetComponent<Rigidbody2D>().velocity.y;
				// Only upward motion stretches; with the default curve a vertical speed of 10
				// gives 1.25 tall and 0.8 wide.
				if(speed > 0) {
					float f = _jumpStretching.Evaluate(speed);
					scale.y = f;
					scale.x = 1f / f;
				}
			} else {
				if(!_wasOnGround) {
					// Landing restarts the squash, which then decays by deltaTime divided by the
					// duration; with the default curve it begins 1.5 wide and about 0.67 tall.
					_squashTimer = 1;
				}
				_wasOnGround = true;
				if(_squashTimer > 0) {
					float f = _landSquashing.Evaluate(_squashTimer);
					scale.x = f;
					scale.y = 1 / f;
				}
				_squashTimer -= Time.deltaTime / _landSquashDuration;
			}
		}
		
		_sprite.scale = scale;
	}
}
