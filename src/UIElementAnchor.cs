/*
 * Pins a UI element to one screen edge and adapts it to the current screen size. Start measures
 * the screen in world units against a fixed base layout and can scale the first child by the width
 * ratio. It then moves this object to the chosen edge along one axis. Finally it either scales the
 * child's designed offset or shifts the child by half its mesh size, so the mesh sits flush
 * against that edge.
 */
using UnityEngine;

public class UIElementAnchor : MonoBehaviour
{
    [SerializeField]
    private AnchorPosition _anchorPosition;

    [SerializeField]
    private bool _scale;

    [SerializeField]
    private bool _offset;

    // Iphone 5 base resolution - 1136 x 640
    public const float BASE_SCREEN_WIDTH = 1136;
    public const float BASE_SCREEN_HEIGHT = 640;

    // Iphone 5 base size - 23.0714 x 12.99798
    public const float BASE_SCREEN_WIDTH_UNITS = 23.0714f;
    /// <summary>
    /// Both base unit sizes match the base pixel sizes at about 49.238 pixels per unit (1136 /
    /// 23.0714 and 640 / 12.99798).
    /// </summary>
    public const float BASE_SCREEN_HEIGHT_UNITS = 12.99798f;

    // Iphone 5 base size pixels - 49.23845
    public const float BASE_PIXELS_PER_UNIT = 49.23845f;

    // Width conversion.
    private float _widthUnitConversion;

    /// <summary>
    /// Stays zero until Start has run, since only GetScreenInUnits sets it.
    /// </summary>
    public float WidthUnitConversion
    {
        get { return _widthUnitConversion; }
    }

    // Height conversion.
    private float _heightUnitConversion;

    public float HeightUnitConversion
    {
        get { return _heightUnitConversion; }
    }

    private Camera _mainCam;

    private Transform _childTransform;
    private Mesh _childMesh;

    private void Start()
    {
        _mainCam = Camera.main;
        GetScreenInUnits();

        // Needs at least one child; only the first child is positioned and scaled.
        _childTransform = transform.GetChild(0).transform;

        // Without a MeshFilter, the flush offsets below are skipped and the child keeps its
        // position.
        if (_childTransform.GetComponent<MeshFilter>() == null)
        {
            // Do nothing, the child has no mesh to measure.
        }
        else
        {
            _childMesh = _childTransform.GetComponent<MeshFilter>().mesh;
        }

        // Height is also scaled by the width ratio, which keeps the child's aspect. This happens
        // before positioning, so the flush offsets below use the new scale.
        if (_scale)
        {
            // Use Width Conversion Only
            float scaleX_Y = _widthUnitConversion;

            // Assume child... a bit hacky.
            Vector3 lsp = _childTransform.localScale;
            _childTransform.localScale = new Vector3(lsp.x * scaleX_Y, lsp.y * scaleX_Y, lsp.z);
        }

        switch (_anchorPosition)
        {
            // Only x of this object moves, to the right edge; y and z stay. With _offset, the
            // child's own x offset is multiplied by the width ratio. Otherwise the child moves
            // left by half its mesh width times its scale, so a 2-unit mesh at scale 0.77 shifts
            // by -0.77.
            case AnchorPosition.Right :

                // Use Width Conversion Only (World Units)
                transform.position = new Vector3(Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x, transform.position.y, transform.position.z);

                // Adjust child position to compensate for bounds of child transform.
                if (_offset)
                {
                    _childTransform.localPosition = new Vector3(_childTransform.localPosition.x * _widthUnitConversion, _childTransform.localPosition.y, _childTransform.localPosition.z);
                }
                else
                {
                    // Offestting to make the mesh flush to edge of screen.
                    if(_childMesh != null)
                        _childTransform.localPosition = new Vector3((_childMesh.bounds.size.x / -2.0f) * _childTransform.localScale.x, _childTransform.localPosition.y, _childTransform.localPosition.z);
                }
                break;
            // Mirror of Right: the object goes to the left edge and the child shifts right by half
            // its width.
            case AnchorPosition.Left :

                transform.position = new Vector3(Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0)).x, transform.position.y, transform.position.z);

                if (_offset)
                {
                    _childTransform.localPosition = new Vector3(_childTransform.localPosition.x * _widthUnitConversion, (_childTransform.localPosition.y), _childTransform.localPosition.z);
                }
                else
                {
                    if (_childMesh != null)
                        _childTransform.localPosition = new Vector3((_childMesh.bounds.size.x / 2.0f) * _childTransform.localScale.x, (_childTransform.localPosition.y), _childTransform.localPosition.z);
                }
                break;
            // Top moves y only. The flush case shifts the child down by half its mesh height, and
            // _offset scales its y by the height ratio.
            case AnchorPosition.Top :

                transform.position = new Vector3(transform.position.x, Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0)).y, transform.position.z);


                if(_offset)
                {
                    _childTransform.localPosition = new Vector3(_childTransform.localPosition.x, _childTransform.localPosition.y * _heightUnitConversion, _childTransform.localPosition.z);

                }
                else
                {
                    if (_childMesh != null)
                        _childTransform.localPosition = new Vector3(_childTransform.localPosition.x, (_childMesh.bounds.size.y * -1.0f / 2.0f) * _childTransform.localScale.y, _childTransform.localPosition.z);
                }
  


                break;
            // Bottom shifts the child up by half its mesh height.
            case AnchorPosition.Bottom :

                transform.position = new Vector3(transform.position.x, Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0)).y, transform.position.z);

                if (_offset)
                {
                    _childTransform.localPosition = new Vector3(_childTransform.localPosition.x, _childTransform.localPosition.y * _heightUnitConversion, _childTransform.localPosition.z);
                }
                else
                {
                    if (_childMesh != null)
                        _childTransform.localPosition = new Vector3(_childTransform.localPosition.x, (_childMesh.bounds.size.y / 2.0f) * _childTransform.localScale.y, _childTransform.localPosition.z);
                }

       
                break;
            default : break;
        }
    }

    /// <summary>
    /// With orthographic size 5 and a 16:9 aspect, the screen is about 17.78 units wide and 10
    /// units high. That gives a width ratio and a height ratio both near 0.77.
    /// </summary>
    private void GetScreenInUnits()
    {
        float screenWidthUnits = _mainCam.ViewportToWorldPoint(Vector3.one).x - _mainCam.ViewportToWorldPoint(Vector3.zero).x;

        _widthUnitConversion = screenWidthUnits / BASE_SCREEN_WIDTH_UNITS; // Greater then one increases scale


        float screenHeightUnits = _mainCam.ViewportToWorldPoint(Vector3.one).y - _mainCam.ViewportToWorldPoint(Vector3.zero).y;

        _heightUnitConversion = screenHeightUnits / BASE_SCREEN_HEIGHT_UNITS;
    }
}
