/*
 * When the network is reachable, a click logs the visit to both analytics paths, unlocks the
 * LocalGoatHero achievement and opens an external tracking link. When offline it spawns the
 * no-connectivity popup.
 */
using UnityEngine;

public class PlayBB : MonoBehaviour
{
    public void ClickEvent()
    {
        if(Interface.Instance.NetworkReachable)
        {
            FlurryCombo.Instance.LogEvent("visit_BBG");
            UpsightManager.CustomEvent("Visit_BBU", "External_Links");
            SocialMediaManager.Instance.UnlockAchievement(Achievement.LocalGoatHero);
            Application.OpenURL("https://control.kochava.com/v1/cpi/click?campaign_id=YOUR_KOCHAVA_CAMPAIGN_ID&network_id=779&device_id=device_id&site_id=1&creative_id=01_dt_800x480.png");

        }
        else
        {
            Instantiate(Interface.Instance.PopupNoConnectivity, new Vector3(-50.5f, 0, 0), Quaternion.identity);
        }
    }
}
