using UnityEngine;

public class UIInstantiatePopup : MonoBehaviour {

    [SerializeField]
    GameObject _popup;

    public void ClickCreateEvent()
    {
        Instantiate(_popup);
    }

    public void ClickDestroyEvent()
    {
        Destroy(_popup);
    }
}
