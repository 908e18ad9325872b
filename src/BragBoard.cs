/*
 * Shows or hides two buttons from the public flags and sizes the anchored frame to fit; call
 * Reorganize after changing a flag.
 */
using UnityEngine;

public class BragBoard : MonoBehaviour
{
    public GameObject TwitterButton
    {
        get
        {
            return _twitter;
        }
    }

    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _twitter;
    [SerializeField]
    private GameObject _everyPlay;
    [SerializeField]
    private int _padding = 100;
    [SerializeField]
    private UIWidget _anchor;
    public bool UseTwitter = true;
    public bool UseEveryPlay = false;

    public void Reorganize()
    {
        int count = 0;
        _twitter.SetActive(UseTwitter);
        _everyPlay.SetActive(UseEveryPlay);
        if (UseTwitter) count++;
        if (UseEveryPlay) count++;
        // Width is padding plus one grid cell per shown button; padding 100, cells 80 wide, both
        // shown gives 260.
        int newWidth = _padding + (int)_grid.cellWidth * count;
        _anchor.rightAnchor.absolute = _anchor.leftAnchor.absolute + newWidth;
    }
}
