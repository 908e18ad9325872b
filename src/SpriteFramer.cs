/*
 * Keeps a child positioned and sized relative to a tk2d sprite whose scale changes. Every frame it
 * multiplies its starting local offset and scale by the parent sprite's current scale.
 */
using UnityEngine;

public class SpriteFramer : MonoBehaviour {
	[SerializeField]
	private tk2dSprite _parent;

	private Vector3 _offsetMult;
	private Vector3 _scaleMult;

	[SerializeField]
	private bool _scaleX = true;

	[SerializeField]
	private bool _scaleY = true;

	public void Awake() {
		// The authored local position and scale are the base values later multiplied by the sprite
		// scale.
		_offsetMult = transform.localPosition;
		_scaleMult = transform.localScale;
	}

	public void LateUpdate() {
		Vector3 scale = _parent.scale;
		Vector3 offset = _offsetMult;
		offset.x *= scale.x;
		offset.y *= scale.y;
		transform.localPosition = offset;
		Vector3 size = _scaleMult;
		if (_scaleX) {
			size.x *= scale.x;
		}

		if (_scaleY) {
			size.y *= scale.y;
		}

		transform.localScale = size;
	}
}
