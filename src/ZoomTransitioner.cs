/*
 * Plays the zoom-in and zoom-out transition by scaling a tk2d sprite along an animation curve and
 * moving it onto a target point. ZoomIn or ZoomOut sets a direction and plays a sound. Update then
 * moves ZoomAmount between 0 and 1 over _zoomDuration seconds and invokes the matching callback
 * when the end is reached. The UI root stays hidden until a zoom-out finishes, and Awake starts
 * with a zoom-out from zero.
 */
using UnityEngine;
using System;

public class ZoomTransitioner : MonoBehaviour {
	[SerializeField]
	private tk2dSprite _sprite;

	[SerializeField]
	private Transform _zoomTarget;

	[SerializeField]
	private Camera _camera;

	[SerializeField]
	private AudioClip _zoomOutSound;

	[SerializeField]
	private AudioClip _zoomInSound;

	[SerializeField]
	private GameObject _UIRoot;

	[SerializeField]
	private Camera _NGUICamera;

	[SerializeField]
	private float _zoomDuration = 0.5f;

	[SerializeField]
	private AnimationCurve _zoomProfile = AnimationCurve.Linear(0, 0.01f, 1, 10);

	private float _zoomAmount = 0f;

	// -1 if zooming in
	// 1 if zooming out
	// 0 if not zooming
	private int _zoomMode = 0;

	public static ZoomTransitioner Instance { get; private set; }

	public float ZoomAmount {
		get {
			return _zoomAmount;
		}
		// Clamping keeps the curve input within 0 to 1. With the default linear curve from 0.01 to
		// 10, an amount of 0.5 gives scale 5.005.
		private set {
			_zoomAmount = Mathf.Clamp01(value);
			float scale = _zoomProfile.Evaluate(_zoomAmount);
			_sprite.scale = new Vector3(scale, scale, 1);
		}
	}

	public bool Zooming {
		get {
			return _zoomMode != 0;
		}
	}
		
	public System.Action OnZoomIn {
		get;
		set;
	}

	public System.Action OnZoomOut {
		get;
		set;
	}

	public void ZoomIn() {
		_zoomMode = -1;
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().clip = _zoomInSound;
		GetComponent<AudioSource>().Play();

		// The NGUI camera is switched off here and is not switched back on anywhere in this class.
		_NGUICamera.enabled = false;
	}

	public void ZoomOut() {
		_zoomMode = 1;
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().clip = _zoomOutSound;
		GetComponent<AudioSource>().Play();
	}

	void Awake() {
		ZoomTransitioner.Instance = this;
		ZoomAmount = 0f;
		_UIRoot.SetActive(false);
		ZoomOut();
	}

	void Update() {
		UpdateViewpoint();
		if (_zoomMode == -1) {
			// With the default 0.5 second duration at 60 frames per second, each frame removes
			// about 0.033, so a full zoom takes about 30 frames. Clamping lets the value land
			// exactly on 0.
			ZoomAmount -= Time.deltaTime / _zoomDuration;
			if (ZoomAmount <= 0f) {
				_zoomMode = 0;
				if (OnZoomIn != null)
                    OnZoomIn();
			}
		} else if (_zoomMode == 1) {
			ZoomAmount += Time.deltaTime / _zoomDuration;
			if (ZoomAmount >= 1f) {
				_UIRoot.SetActive(true);
				_zoomMode = 0;
				if (OnZoomOut != null)
                    OnZoomOut();
			}
		}
	}

	private void UpdateViewpoint() {
		Vector3 point = _zoomTarget.position;
		Vector3 cameraPos = _camera.transform.position;
		Vector3 cameraToPoint = point - cameraPos;

		// If the target lies outside the orthographic view, the sprite centres on the camera
		// instead of an off-screen point.
		if (Mathf.Abs(cameraToPoint.y) > _camera.orthographicSize || Mathf.Abs(cameraToPoint.x) > _camera.orthographicSize * _camera.aspect) {
			point = cameraPos;
		}

		point.z = transform.position.z;
		transform.position = point;
	}
}
