/*
 * Keeps an object pinned to a point on an orthographic camera's view. ScreenPoint turns percent
 * and offset settings into a world position. On Start, AnchorToScreen resolves the camera,
 * compares the screen width with the base layout width, and scales the chosen transforms by that
 * ratio. It then writes the anchor position either once or in every LateUpdate.
 */
using UnityEngine;


[System.Serializable]
public class ScreenPoint
{
    public float OffsetX = 0f;
    public float OffsetY = 0f;

    public float PercentX = 0.5f;
    public float PercentY = 0.5f;

    /// <summary>
    /// Lerp runs from minus to plus the half-extent, so percent 0 is the left or bottom edge and 1
    /// is the right or top edge. With orthographicSize 5 and aspect 1.6, PercentX 1 gives x = 8,
    /// plus OffsetX, plus the camera's x. Lerp clamps percents to the 0..1 range.
    /// </summary>
    public Vector2 Position(Camera camera)
    {
        Vector3 camPosition = camera.transform.position;
        float ortSize = camera.orthographicSize;
        float width = ortSize * camera.aspect;
        float w1 = Mathf.Lerp(-width, width, PercentX);
        float w2 = w1 + OffsetX;   
        float h1 = Mathf.Lerp(-ortSize, ortSize, PercentY);
        float h2 = h1 + OffsetY;
        return new Vector2(w2 + camPosition.x, h2 + camPosition.y);
    }
}
public class AnchorToScreen : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private ScreenPoint _anchor = new ScreenPoint();

    [SerializeField]
    private bool _scale=true;

    [SerializeField]
    private bool _useLateUpdate = true;

    [SerializeField]
    private Transform[] _scaleThese;

    float _widthUnitConversion;

    Transform _childTransform;

    private void Start()
    {
        // Find main camera on Start, better then FindWithTag at time of Awake.
        if (_camera == null)
        {
            // This has to run before GetScreenInUnits, which reads the camera.
            _camera = Camera.main;
        }

        GetScreenInUnits();

        if (_scale)
        {
            float ratio = _widthUnitConversion;

            // With no listed transforms, only the first child is scaled, so the object then needs
            // at least one child. The z scale is left unchanged.
            if (_scaleThese.Length != 0)
            {
                for (int i = 0; i < _scaleThese.Length; i++)
                {
                    Vector3 scale = _scaleThese[i].localScale;
                    _scaleThese[i].localScale = new Vector3(scale.x * ratio, scale.y * ratio, scale.z);
                }
            }
            else
            {
                _childTransform = transform.GetChild(0);
                Vector3 scale = _childTransform.localScale;
                _childTransform.localScale = new Vector3(scale.x * ratio, scale.y * ratio, scale.z);
            }
            
        }

        // If we are not using LateUpdate perform the work once on Start.
        if (_useLateUpdate == false)
        {
            Vector2 screenPoint = _anchor.Position(_camera);
            Vector3 screenPosition = transform.position;
            screenPosition.x = screenPoint.x;
            screenPosition.y = screenPoint.y;
            transform.position = screenPosition;
        }
    }

    /// <summary>
    /// Runs after all Update calls, so the anchor follows a camera that moved this frame. Only x
    /// and y change; z is kept.
    /// </summary>
    public void LateUpdate()
    {
        if (_useLateUpdate)
        {
            Vector2 screenPoint = _anchor.Position(_camera);
            Vector3 screenPosition = transform.position;
            screenPosition.x = screenPoint.x;
            screenPosition.y = screenPoint.y;
            transform.position = screenPosition;
        }
    }

    /// <summary>
    /// Measures the live screen width in world units against UIElementAnchor's base width, so both
    /// components scale alike.
    /// </summary>
    private void GetScreenInUnits()
    {
        float screenWidthUnits = _camera.ViewportToWorldPoint(Vector3.one).x - _camera.ViewportToWorldPoint(Vector3.zero).x;
        _widthUnitConversion = screenWidthUnits / UIElementAnchor.BASE_SCREEN_WIDTH_UNITS; // Greater then one increases scale
    }
}
