/*
 * Destroys the assigned popup, either at once on a click or when a tween finishes playing in
 * reverse.
 */
using UnityEngine;

public class UIDestroyPopup : MonoBehaviour
{

    [SerializeField]
    GameObject _popup;

    public void ClickDestroyEvent()
    {
        Destroy(_popup);
    }

    public void TweenFinished()
    {
        // Forward completions are ignored, so only the closing animation destroys the popup.
        if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
        {
            if (EventManager.OnUIButtonClicked != null)
                EventManager.OnUIButtonClicked(UIButtonType.ClosePopup);

                Destroy(_popup);
        }
    }
}
