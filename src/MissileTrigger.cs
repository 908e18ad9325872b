/*
 * Launches a linked missile once: the first local player to enter the trigger pushes the rigidbody
 * with the stored force and shows a warning at this trigger's height.
 */
using UnityEngine;

public class MissileTrigger : MonoBehaviour
{
	[SerializeField]
	private Vector2 _force;

	[SerializeField]
	private Rigidbody2D _rigidBody;

	private bool _triggered;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player" && other.GetComponent<Player>().Type == PlayerType.Local && !_triggered)
		{
			_triggered = true;
			_rigidBody.AddForce(_force);
			Interface.Instance.ShowWarning(transform.position.y);
		}
	}
}
