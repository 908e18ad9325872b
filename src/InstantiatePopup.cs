/*
 * Button that spawns a fresh copy of the assigned popup on every click.
 */
using UnityEngine;

public class InstantiatePopup : UIButtonBase {
    [SerializeField]
    private GameObject _popup;

    public override void ClickEvent()
    {
        Instantiate(_popup);
    }
}
