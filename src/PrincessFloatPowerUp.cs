/*
 * Lets the player float once per airborne jump. A mouse press in the air starts DoTheFloat if
 * spikes lie below or the ground is more than 0.7 units down. The float zeroes vertical speed and
 * gravity and sets the player's velocity callback to a constant horizontal speed. It then tilts
 * the goat and power-up along _floatingCurve for at most two seconds, while the button is held for
 * the local player or until a release x is passed for others. Press and release positions go to
 * the ReplayRecorder when one exists. After the float gravity is restored, and a living player
 * uses up the power-up.
 */
using UnityEngine;
using System.Collections;

public class PrincessFloatPowerUp : PowerUp {
	[SerializeField] private AnimationCurve _floatingCurve;
	[SerializeField] private AudioClip _flyAway;
	[SerializeField] private LayerMask _whatIsGround;
	[SerializeField] private LayerMask _spikes;
	
	/// <summary>
	/// Gravity saved by DoTheFloat and restored when the float ends or when an obstacle is hit.
	/// </summary>
	private float _origGravity;
	
	public override void JumpInput() {
        if (Input.GetMouseButtonDown(0)) {

            	if (!_player.Grounded && !_player.UsedDoubleTap) {
					float height = DistanceToGround();
					Debug.Log("Distance is " + height);

					// Height is measured to the ground collider's transform origin, e.g. player y
					// 3.0 over ground at y 2.0 gives 1.0, which is above 0.7, so the float starts.
					if (EnemyBelow() || height > 0.7f) {
						_player.UsedDoubleTap = true;
						StartCoroutine(DoTheFloat());
                        if (ReplayRecorder.Instance != null)
                            ReplayRecorder.Instance.AddPowerUpPress(_player.transform.position.x);
					}
				}
            // JumpTime is updated on every press, whether or not a float started.
            _player.CurrentMovement.JumpTime = Time.time;
        }
	}
	
	private float DistanceToGround() {
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(_components.parentTransform.position.x, _components.parentTransform.position.y), new Vector2(0f, -1f), Mathf.Infinity, _whatIsGround);
	
		if (hit) {
			return _components.parentTransform.position.y - hit.collider.transform.position.y;
		}
		
		return Mathf.Infinity;
	}

	private bool EnemyBelow() {
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(_components.parentTransform.position.x, _components.parentTransform.position.y), new Vector2(0f, -1f), Mathf.Infinity, _spikes);
		return hit;
	}

	public IEnumerator DoTheFloat(float releasePoint = 0f) {
		Rigidbody2D rgdbody = _components.rigidbody;

		SoundManager.Instance.Play(ActivateSound);
		
		this._components.goatAnimator.Play("Floaty/Activate");
		this._components.powerUpAnimator.Play("Floaty/Activate");
		
		Vector3 pos = this._components.powerUpTransform.localPosition;
		// Only the power-up's z is changed, to 0.1; x and y stay as they were.
		this._components.powerUpTransform.localPosition = new Vector3(pos.x, pos.y, 0.1f);
		
		this._origGravity = rgdbody.gravityScale;
		
		Vector2 vel = rgdbody.velocity;
		vel.y = 0f;
		rgdbody.velocity = vel;
		rgdbody.gravityScale = 0f;
		
		// While floating, the player's velocity step uses this class's SetVelocity, keeping
		// vertical speed at zero.
		_player.SetVelocity = SetVelocity;
		
		float timer = 0f;
		float floatDuration = 2f;
		float maxAngle = 50f;
        // Progress per frame is deltaTime over 2, so the float ends after 2 s at most; it also
        // ends on release or death.
        while ((timer < 1f) && KeepFloating(releasePoint) && !_player.IsDead) {
			Vector3 slant = new Vector3(
				0f, 0f, _floatingCurve.Evaluate(timer) * maxAngle);
			_components.goatTransform.rotation = Quaternion.Euler(slant);
			_components.powerUpTransform.rotation = Quaternion.Euler(slant);
			timer += Time.deltaTime / floatDuration;
			yield return null;
		}
        if (ReplayRecorder.Instance != null)
            ReplayRecorder.Instance.AddPowerUpRelease(_player.transform.position.x);
		// A player still airborne after the float goes back to the jump clip.
		if (!_player.IsDead && !_player.Grounded) {
			_components.goatAnimator.Play("Jump");
		}
		_components.goatTransform.rotation = Quaternion.Euler(Vector3.zero);
		_components.powerUpTransform.rotation = Quaternion.Euler(Vector3.zero);
		rgdbody.gravityScale = _origGravity;

        // A dead player only raises OnUsedPowerUp and does not run OnUsedUp.
        if (!_player.IsDead) {
            SoundManager.Instance.Play(_flyAway);
            OnUsedUp(true);
        }
        else if (_player.OnUsedPowerUp != null)
            _player.OnUsedPowerUp(Type);
	}
	
	private bool KeepFloating(float releasePoint = 0f) {
		// Non-local players float while their x is at or below releasePoint; with the default 0
		// the float stops once x passes 0.
		return _player.Type == PlayerType.Local ? Input.GetMouseButton(0) : _player.transform.position.x <= releasePoint;
	}
	
	public override void OnHitObstacle(DeadlyObstacle obstacle) {
		_components.rigidbody.gravityScale = _origGravity;
		base.OnHitObstacle(obstacle);
	}
	
	/// <summary>
	/// Moves at the current MoveSpeed with no vertical speed, so the player holds height during the
	/// float.
	/// </summary>
	public override void SetVelocity() {
		Rigidbody2D body = _components.rigidbody;
		body.velocity = new Vector2(_player.CurrentMovement.MoveSpeed, 0);
	}
}
