/*
 * Makes the try-again button fill the rate button's space by copying its right anchor, then hides
 * the rate button.
 */
using UnityEngine;

public class TryAgainRateBoard : MonoBehaviour
{
    [SerializeField]
    private UIWidget _tryAgainButton;

    [SerializeField]
    private UIWidget _rateButton;

    public void SetBigButton()
    {
        _tryAgainButton.rightAnchor = _rateButton.rightAnchor;
        _rateButton.gameObject.SetActive(false);
    }
}
