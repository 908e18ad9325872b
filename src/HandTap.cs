/*
 * Endlessly rocks this object's X rotation along an animation curve, replaying the curve every
 * 0.66 seconds.
 */
using UnityEngine;

public class HandTap : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _curve;

    private void Start()
    {
        StartCoroutine(HandTapRoutine());
    }

    private System.Collections.IEnumerator HandTapRoutine()
    {
        float timer = 0f, duration = 0.66f;
        var trans = transform;
        var eul = trans.localEulerAngles;

        while (true)
        {
            while (timer < 1)
            {
                // The curve's output at normalized time 0 to 1 is the X angle in degrees; Y and Z
                // stay at the starting values.
                trans.rotation = Quaternion.Euler(new Vector3(_curve.Evaluate(timer), eul.y, eul.z));
                timer += Time.deltaTime / duration;
                yield return null;
            }
            timer = 0f;
            yield return null;
        }
    }
}
