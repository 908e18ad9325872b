/*
 * On click, opens the purchase menu when the network is reachable; otherwise it spawns the
 * no-connectivity popup.
 */
using UnityEngine;

public class FreeGemsLink : UIButtonBase
{
    [SerializeField]
    private GameObject _purchaseMenu;

    public override void ClickEvent()
    {
        if (Interface.Instance.NetworkReachable)
        {
            _purchaseMenu.SetActive(true);
        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5f, 0, 0), Quaternion.identity);
        }
    }
}
