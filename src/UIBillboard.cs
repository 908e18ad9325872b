/*
 * Holds click handlers for a billboard. Each handler opens a fixed store page through
 * Application.OpenURL, and the three object fields are only assigned in the inspector.
 */
using UnityEngine;

public class UIBillboard : MonoBehaviour {

    [SerializeField]
    private GameObject _freeGemsLabel;

    [SerializeField]
    private GameObject _freeGemsIcon;

    [SerializeField]
    private GameObject _moreGameLabel;

    #region Events

    private void Awake()
    {
    }

    public void OnBillboardClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=net.obmelor.battlebearsgold");
    }
    public void OnBillboardClick2()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=net.obmelor.letitgoat");
    }
}
#endregion
