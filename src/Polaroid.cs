/*
 * Takes a snapshot around the goat and animates it into place as a tilted polaroid. TakePhoto is a
 * coroutine that fills the shared tex field and writes it as a PNG to the path SocialMediaManager
 * gives. ApplyPhoto shows whatever tex holds, so it belongs after TakePhoto has finished. When the
 * goat is moving, no screen capture is made: the falling sprite for its skin is shown over a
 * one-pixel sky-coloured texture.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Polaroid : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private Camera _NGUICamera;

    [SerializeField]
    private UITexture _texture;

    [SerializeField]
    private Vector3 _localOffSet;

    [SerializeField]
    private float _slerpTime;

    [SerializeField]
    private UITexture _playerFalling;
    [SerializeField]
    private PlayerSkinTexture[] _textures;

    private Texture2D tex;

    public IEnumerator TakePhoto(Color skyColor)
    {
        // ReadPixels reads the frame already drawn, so the capture waits for rendering to end.
        yield return new WaitForEndOfFrame();
        // Integer division: a 768-pixel-high screen gives 96, so the capture is a 192-pixel
        // square.
        var photoOffset = Screen.height / 8;
        var playerScreenPoint = _camera.WorldToScreenPoint(LocalPlayer.Instance.transform.position);
        if (tex != null) Destroy(tex);

        if (LocalPlayer.Instance.Components.rigidbody.velocity != Vector2.zero)
        {
            _playerFalling.enabled = true;
            // The first texture is the fallback when no entry matches the equipped skin.
            _playerFalling.mainTexture = _textures[0].texture;
            foreach (PlayerSkinTexture texture in _textures)
            {
                if (texture.skin == UnlockManager.Instance.CurrentPlayerSkin)
                {
                    _playerFalling.mainTexture = texture.texture;
                    break;
                }
            }
            tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
            tex.filterMode = FilterMode.Point;
            tex.SetPixel(0, 0, skyColor);
            tex.Apply();
        }
        else
        {
            // While the square would reach below the bottom of the screen, its centre moves up 20
            // pixels a frame. With an offset of 100 and the goat at y 45, it takes three frames to
            // reach 105.
            while (playerScreenPoint.y - photoOffset < 0)
            {
                playerScreenPoint = new Vector3(
                     playerScreenPoint.x, playerScreenPoint.y + 20, playerScreenPoint.z
                );
                yield return new WaitForEndOfFrame();
            }
            tex = new Texture2D(photoOffset * 2, photoOffset * 2, TextureFormat.RGB24, false);
            tex.filterMode = FilterMode.Point;
            tex.ReadPixels(
                    new Rect(playerScreenPoint.x - photoOffset, playerScreenPoint.y - photoOffset, photoOffset * 2, photoOffset * 2),
                    0,
                    0);
            tex.Apply();
        }

        File.WriteAllBytes(SocialMediaManager.Instance.ScreenShotName(), tex.EncodeToPNG());
    }

    public void ApplyPhoto()
    {
        _texture.mainTexture = tex;

        Vector3 NGUIPlayerPosition = Camera.main.WorldToScreenPoint(LocalPlayer.Instance.transform.position);
        gameObject.transform.position = _NGUICamera.ScreenToWorldPoint(NGUIPlayerPosition);

        _localOffSet = new Vector3(_localOffSet.x, _localOffSet.y, _localOffSet.z);

        // Tilts to 28.25 degrees and shrinks to 0.4 of the current scale while it moves to
        // _localOffSet.
        StartCoroutine(SlerpToLocalPositionRotationScale(transform, _localOffSet, Quaternion.Euler(new Vector3(0, 0, 28.25f)), transform.localScale * .4f, _slerpTime));
    }

    IEnumerator SlerpToLocalPositionRotationScale(Transform toLerp, Vector3 endPosition, Quaternion endRotation, Vector3 endScale, float lerpTime)
    {
        float startTime = Time.time;
        float percentComplete = (Time.time - startTime) / lerpTime;

        while (percentComplete < 1.0f)
        {
            // Each frame slerps from the current values with t growing toward 1, so the motion
            // eases out and lands on the end values once t reaches 1.
            percentComplete = (Time.time - startTime) / lerpTime;
            toLerp.localPosition = Vector3.Slerp(toLerp.localPosition, endPosition, percentComplete);
            toLerp.rotation = Quaternion.Slerp(toLerp.rotation, endRotation, percentComplete);
            toLerp.localScale = Vector3.Slerp(toLerp.localScale, endScale, percentComplete);
            yield return null;
        }
    }
}
