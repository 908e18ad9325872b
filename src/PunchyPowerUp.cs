/*
 * Punches up to three obstacles away as projectiles, then explodes. Each obstacle hit raises
 * _timesUsed. On the local player hits one to three run HitObstacle, which turns the obstacle into
 * a PunchyProjectile flying at _velocity. For night double obstacles a detached head becomes the
 * projectile instead. HitObstacle then plays the punch tween and either shows the next arm clip
 * or, on the third use, calls OnUsedUp. A fourth hit goes to the player's default handling.
 * OnUsedUp plays the explosion clip before the base handling runs.
 */
using UnityEngine;
using System.Collections;

public class PunchyPowerUp : PowerUp {
	[SerializeField] private AudioClip _explodeSound;
	[SerializeField] private float _velocity;
	[SerializeField] private float _gravity;
	private int _timesUsed;
	private string _animationPrefix = "Punchy/Activate/0";
	private string _explosionAnimation = "Explosion";
	private string _projectileLayer = "IgnorePlayer";
	
	private TweenRotation _tween;
	
	public override void OnHitObstacle(DeadlyObstacle obstacle) {
		_timesUsed++;
		// Other player types count the use but launch nothing, so HitObstacle's third-use OnUsedUp
		// is not reached for them.
		if (_timesUsed <= 3) {
			if (_player.Type == PlayerType.Local) {
                StartCoroutine(HitObstacle(obstacle));
            }
		}
		else {
			_player.DefaultHitObstacle(obstacle);
			OnUsedUp();
		}
	}
	
	public override void OnUsedUp() {
		StartCoroutine(OnUsedRoutine());
	}
	
	public override void OnStartGame() {
		_components.powerUpAnimator.Play(_animationPrefix + _timesUsed);
	}

	/// <summary>
	/// Caches the rotation tween that HitObstacle plays for each punch.
	/// </summary>
	void Start() {
		_tween = _components.powerUpTransform.GetComponent<TweenRotation>();
	}
	
	private IEnumerator HitObstacle(DeadlyObstacle obstacle) {
        if (_timesUsed == 1 &&  _player.OnUsedPowerUp != null)
            _player.OnUsedPowerUp(Type);

        ObstacleType obstacleType = obstacle.Info.Obstacle;
		
		Collider2D obstacleCollider = obstacle.GetComponent<Collider2D>();
		
		PunchyProjectile projectile;
		Rigidbody2D rigidBody;
		// For night double obstacles both colliders are turned off. If a right partner exists, it
		// is killed and its detached head flies; otherwise this obstacle's own head does.
		if (obstacleType == ObstacleType.NightDoubleLeft || obstacleType == ObstacleType.NightDoubleRight) {
			obstacleCollider.enabled = false;
			if (obstacle.Right != null) {
				obstacle.Right.GetComponent<Collider2D>().enabled = false;
				obstacle.Right.KillObstacle(LocalPlayer.Instance, false);
				projectile = obstacle.Right.DetachHead().AddComponent<PunchyProjectile>();
			}
			else {
				obstacle.KillObstacle(LocalPlayer.Instance, false);
				projectile = obstacle.DetachHead().AddComponent<PunchyProjectile>();
			}
			rigidBody = projectile.GetComponent<Rigidbody2D>();
		}
		else {
			// Other obstacles fly whole, and a Rigidbody2D is added if they have none.
			obstacleCollider.enabled = true;
			projectile = obstacle.gameObject.AddComponent<PunchyProjectile>();
			rigidBody = projectile.gameObject.GetComponent<Rigidbody2D>();
			if (rigidBody == null) {
				rigidBody = projectile.gameObject.AddComponent<Rigidbody2D>();
			}
		}
		
		rigidBody.velocity = new Vector2(_velocity, 0f);
		rigidBody.gravityScale = _gravity;
		rigidBody.fixedAngle = true;
		rigidBody.drag = 0f;
		
		projectile.GetComponent<Collider2D>().isTrigger = false;
		projectile.projectileCollider = projectile.GetComponent<Collider2D>();
		// The projectile moves to the "IgnorePlayer" layer, and its collider is stored for
		// PunchyProjectile to turn off later.
		projectile.gameObject.layer = LayerMask.NameToLayer(_projectileLayer);

        SoundManager.Instance.Play(ActivateSound);
		
		_tween.PlayForward();
		
		// Waits until the tween component has been disabled before showing the next clip.
		while (_tween.enabled) {
			yield return null;
		}
		
		// After hits 1 and 2 the clip for the remaining punches is shown; the third hit ends the
		// power-up.
		if (_timesUsed < 3) {
			_components.powerUpAnimator.Play(_animationPrefix + _timesUsed);
		}
		else {
			OnUsedUp();
		}
	}

    private IEnumerator OnUsedRoutine()
    {
		if (_player.Type == PlayerType.Local) {
			SoundManager.Instance.Play(_explodeSound);
		}
        _components.powerUpAnimator.Play(_explosionAnimation);

        while (_components.powerUpAnimator.IsPlaying(_explosionAnimation))
        {
            yield return null;
        }
        base.OnUsedUp();
    }
}
