/*
 * Places the spawned marker at PointAwarder's current x, at y 0 and a fixed depth.
 */
using UnityEngine;

public class HighScoreLine : MonoBehaviour {
	[SerializeField]
	float _zDepth = 10;
	
	public void SetupEvent (EventSpawner eS) {
		Vector3 position = new Vector3(PointAwarder.CurrentPosition.x, 0, _zDepth);
		transform.position = position;
	}
}
