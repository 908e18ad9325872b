/*
 * Sizes and places a blocker over a banner-sized area at the bottom center of the screen. Start
 * gives it a 320x50 footprint in world units, rescales it by the reported ad view height and moves
 * it to the bottom of the viewport.
 */
using UnityEngine;
using System;

public class AdButtonBlocker : MonoBehaviour {
    private int adWidth = 320;
    private int adHeight = 50;

	// Use this for initialization
	void Start () {
        transform.localScale = new Vector3(adWidth / ConversionManager.Instance.PixelsPerUnit, adHeight / ConversionManager.Instance.PixelsPerUnit, 0);
        transform.localScale *= AdMobAndroid.getAdViewHeight() / adHeight;
        Vector3 position = new Vector3(.5f, 0, 5);
        transform.position = Camera.main.ViewportToWorldPoint(position);
    }

    /// <summary>
    /// Looks for the smallest integer multiplier i that makes x/y whole to two decimals, and
    /// returns that whole number with i. For example, 16 and 9 give 1.7778, which times 9 rounds to
    /// 16, so the result is (16, 9).
    /// </summary>
    public static Vector2 GetAspectRatio(int x, int y)
    {
        float gcdFloat = (float)x / (float)y;
        int i = 0;
        while (true)
        {
            i++;
            if (Math.Round(gcdFloat * i, 2) == Mathf.RoundToInt(gcdFloat * i))
            {
                break;
            }
        }

        return new Vector2((float)Math.Round(gcdFloat * i, 2), i);
    }
}
