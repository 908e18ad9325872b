/// <summary>
/// Advances sprite animations in LateUpdate by tk2dUITime.deltaTime rather than the frame's scaled
/// time.
/// </summary>
[UnityEngine.AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator
{
  public override void LateUpdate()
  {
    UpdateAnimation(tk2dUITime.deltaTime);
  }
}
