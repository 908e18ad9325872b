/*
 * A punched obstacle in flight kills any DeadlyObstacle it touches for the local player, and its
 * collider turns off once its horizontal velocity is no longer positive.
 */
using UnityEngine;

public class PunchyProjectile : MonoBehaviour {
	public Collider2D projectileCollider;
	
	public void OnTriggerEnter2D(Collider2D other) {
		DeadlyObstacle obstacle = other.GetComponent<DeadlyObstacle>();
		if (obstacle != null) {
			obstacle.KillObstacle(LocalPlayer.Instance);
		}
	}
	
	private void Update() {
		if (GetComponent<Rigidbody2D>().velocity.x <= 0f) {
			projectileCollider.enabled = false;
		}
	}
}
