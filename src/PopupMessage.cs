/*
 * Popup that scales in on Start. On its first click it plays a click sound, scales out, and then
 * destroys the object two levels above it.
 */
using UnityEngine;
using System.Collections;

public class PopupMessage : UIButtonBase
{
    [SerializeField]
    private AnimationCurve _inCurve;

    [SerializeField]
    private AnimationCurve _outCurve;

    private Transform _transform;
    private bool _clicked;

    public virtual void Start()
    {
        _transform = transform;
        StartCoroutine(GrowIntoPlace(_inCurve, 0.5f));
    }

    IEnumerator GrowIntoPlace(AnimationCurve curve, float duration)
    {
        float timer = 0;

        while (timer < 1.0f)
        {
            _transform.localScale = Vector3.one * curve.Evaluate(timer);

            timer += Time.deltaTime / duration;
            yield return null;
        }

        // Sets the exact end value, because the loop stops as soon as the timer passes 1 and never
        // evaluates the curve at 1 itself.
        _transform.localScale = Vector3.one * curve.Evaluate(1.0f);
    }

    IEnumerator ClickRoutine()
    {
        yield return StartCoroutine(GrowIntoPlace(_outCurve, 0.35f));
        Destroy(_transform.parent.transform.parent.gameObject);
    }

    public override void ClickEvent()
    {
        // Stops repeated clicks from starting several close routines.
        if (!_clicked)
        {
            _clicked = true;
            SoundManager.Instance.PlayClick();
            StartCoroutine(ClickRoutine());
        }

    }

}
