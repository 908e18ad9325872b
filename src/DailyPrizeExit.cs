/*
 * Exit control for the daily prize menu. When enabled it grows from nothing into place, and a
 * click destroys the assigned menu object.
 */
using UnityEngine;
using System.Collections;

public class DailyPrizeExit : UIButtonBase
{
    [SerializeField]
    private AnimationCurve _curve;

    [SerializeField]
    private GameObject _menuDaily;

    private Transform _transform;

    public override void OnEnable()
    {
        base.OnEnable();
        _transform = transform;
        StartCoroutine(GrowIntoPlace());
    }

    public override void ClickEvent()
    {
        Destroy(_menuDaily);
    }

    /// <summary>
    /// The timer goes from 0 to 1 over 0.66 seconds. The curve scales the (1.5, 1.5, 1) target
    /// while Slerp eases from zero toward it.
    /// </summary>
    IEnumerator GrowIntoPlace()
    {
        float timer = 0;
        float duration = 0.66f;

        while (timer < 1.0f)
        {
            _transform.localScale = Vector3.Slerp(Vector3.zero, new Vector3(1.5f, 1.5f, 1f) * _curve.Evaluate(timer), timer);

            timer += Time.deltaTime / duration;
            yield return null;
        }
    }

}
