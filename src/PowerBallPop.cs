/*
 * On start, pushes each child's Rigidbody2D away from this object's centre with a random force
 * between minForce and maxForce.
 */
using UnityEngine;

public class PowerBallPop : MonoBehaviour {

	[SerializeField] private float minForce;
	[SerializeField] private float maxForce;
	private Transform _transform;
	
	private void Start () {
		_transform = transform;
		for(int i = 0; i < _transform.childCount; i++){
			float force = Random.Range(minForce, maxForce);
			Transform child = _transform.GetChild(i);
			Rigidbody2D rb2D = child.GetComponent<Rigidbody2D>();
			Vector2 dir = new Vector2(child.position.x - _transform.position.x , child.position.y - _transform.position.y);
			// The direction is not normalized, so farther children get more force: an offset of
			// (2, 0) with force 10 gives (20, 0).
			rb2D.AddForce(dir * force);
		}
	}
}
