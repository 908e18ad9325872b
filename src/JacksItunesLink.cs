/*
 * When the network is reachable, a click logs the same event to both analytics paths and opens an
 * external tracking link. Otherwise the no-connectivity popup appears.
 */
using UnityEngine;

public class JacksItunesLink : MonoBehaviour {

    void Awake()
    {
 
    }

    public void ClickEvent()
    {
        if(Interface.Instance.NetworkReachable)
        {
            FlurryCombo.Instance.LogEvent("Jack_And_Jack_Songs");
            UpsightManager.CustomEvent("Jack_And_Jack_Songs", "External_Links");
            Application.OpenURL("https://control.kochava.com/v1/cpi/click?campaign_id=YOUR_KOCHAVA_CAMPAIGN_ID&session_id=%25click_id%25&site_id=1");
        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5f, 0, 0), Quaternion.identity);
        }


    }
}
