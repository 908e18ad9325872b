/*
 * On the first run, when the player enters this trigger it stops the player, shows a hand, text
 * and overlay, and rocks the hand along a curve until a left mouse press, then raises the end
 * event and destroys the tutorial parent.
 */
using UnityEngine;
using System.Collections;

public class TapToJumpTutorial : MonoBehaviour
{
    [SerializeField]
    private GameObject _tutHand;
    [SerializeField]
    private GameObject _tutText;
    [SerializeField]
    private GameObject _tutOverlay;
    [SerializeField]
    private GameObject _tutParent;
    [SerializeField]
    private AnimationCurve _curve;

    private void OnTriggerEnter2D(Collider2D col)
    {
        // A TotalRuns of 1 limits this to the first run; colliders without a LocalPlayer are
        // ignored.
        if (Interface.Instance.TotalRuns == 1)
        {
            var player = col.GetComponent<LocalPlayer>();

            if (player != null)
            {
                StartCoroutine(TapTutorial(player));
            }
        }
    }

    private IEnumerator TapTutorial(LocalPlayer player)
    {
        _tutHand.SetActive(true);
        _tutText.SetActive(true);
        _tutOverlay.SetActive(true);
        StartCoroutine(HandTap());
        player.Stop();

        yield return new WaitForSeconds(0.25f); //To prevent accidental click right before tutorial text appears

        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }

        EventManager.OnEndJumpTutorial();
        _tutText.SetActive(false);
        Destroy(_tutParent);
    }

    private IEnumerator HandTap()
    {
        float timer = 0f, duration = 0.66f;
        // Rotates the hand's first child, keeping its starting Y and Z angles.
        var trans = _tutHand.transform.GetChild(0);
        var eul = trans.localEulerAngles;

        // Checks _tutHand each frame so the loop stops once the hand is destroyed.
        while (_tutHand != null)
        {
            while (_tutHand != null && timer < 1)
            {
                trans.rotation = Quaternion.Euler(new Vector3(_curve.Evaluate(timer), eul.y, eul.z));
                timer += Time.deltaTime / duration;
                yield return null;
            }
            timer = 0f;
            yield return null;
        }
    }
}
