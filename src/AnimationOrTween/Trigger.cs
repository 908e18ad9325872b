/*
 * Events that can start a tween. Hover, press, activate and select each have a base event plus
 * True and False variants. The values run from 0 to 13 in declaration order.
 */
namespace AnimationOrTween
{
  /// <summary>
  /// Event type that should trigger the activation.
  /// </summary>
  
  public enum Trigger
  {
    OnClick,
    OnHover,
    OnPress,
    OnHoverTrue,
    OnHoverFalse,
    OnPressTrue,
    OnPressFalse,
    OnActivate,
    OnActivateTrue,
    OnActivateFalse,
    OnDoubleClick,
    OnSelect,
    OnSelectTrue,
    OnSelectFalse,
  }
}
