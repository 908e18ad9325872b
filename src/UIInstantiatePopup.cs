using UnityEngine;

public class UIInstantiatePopup : MonoBehaviour {

    [SerializeField]
    GameObject _popup;

    GameObject _shownPopup;

    public void ClickCreateEvent()
    {
        // Only the latest copy is remembered, so a second create makes ClickDestroyEvent remove
        // just the newer one.
        _shownPopup = (GameObject)Instantiate(_popup);
    }

    public void ClickDestroyEvent()
    {
        Destroy(_shownPopup);
    }
}
