/*
 * Immutable touch record for the UI layer, built either from explicit values or by copying each
 * field of a Unity Touch. The private setters fix every value at construction.
 */
using UnityEngine;

public struct tk2dUITouch
{
  public const int MOUSE_POINTER_FINGER_ID = 9999;
  /// <summary>
  /// Chaining to this() zero-initializes the struct, which lets the constructor call the
  /// auto-property setters before every backing field is assigned.
  /// </summary>
  public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) : this()
  {
    phase = _phase;
    fingerId = _fingerId;
    position = _position;
    deltaPosition = _deltaPosition;
    deltaTime = _deltaTime;
  }
  
  public tk2dUITouch(Touch touch) : this()
  {
    phase = touch.phase;
    fingerId = touch.fingerId;
    position = touch.position;
    deltaPosition = touch.deltaPosition;
    deltaTime = touch.deltaTime;
  }
  
  public TouchPhase phase { get; private set; }
  public int fingerId { get; private set; }
  public Vector2 position { get; private set; }
  public Vector2 deltaPosition { get; private set; }
  public float deltaTime { get; private set; }
  
  /// <summary>
  /// Joins the phase, finger id, position, delta position and delta time with commas, in that
  /// order.
  /// </summary>
  public override string ToString()
  {
    return phase + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
  }
}
