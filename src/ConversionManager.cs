/*
 * Converts between screen pixels and world units for the main camera: PixelsPerUnit is the screen
 * height in pixels over the camera's orthographic view height in units.
 */
using UnityEngine;

public class ConversionManager : MonoBehaviour {
	public static ConversionManager Instance { get; private set; }

	public float PixelsPerUnit {
		get { return Screen.height / (Camera.main.orthographicSize * 2f); }
	}

	void Awake() {
		ConversionManager.Instance = this;
	}
}
