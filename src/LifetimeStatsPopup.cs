/*
 * Fills the lifetime statistics popup once on Start from LifetimeStatsManager.MyStats, then
 * reports that the stats menu was opened.
 */
using UnityEngine;

public class LifetimeStatsPopup : UIPopup
{
    [SerializeField]
    private UILabel _txtTotalScore;

    [SerializeField]
    private UILabel _txtTotalGoats;

    [SerializeField]
    private UILabel _txtTotalGems;

    [SerializeField]
    private UILabel _txtTotalDeathSpike;

    [SerializeField]
    private UILabel _txtTotalDeathZombies;

    [SerializeField]
    private UILabel _txtTotalDeathWall;

    [SerializeField]
    private UILabel _txtTotalDeathFall;

    void Start()
    {
        // The "#,0" format groups thousands and shows zero as 0, so 1234567 becomes 1,234,567
        // under a culture that uses commas.
        _txtTotalScore.text = LifetimeStatsManager.MyStats.TotalScore.ToString("#,0");
        _txtTotalGoats.text = LifetimeStatsManager.MyStats.TotalRuns.ToString("#,0");
        _txtTotalGems.text = LifetimeStatsManager.MyStats.TotalGems.ToString("#,0");


        _txtTotalDeathSpike.text = LifetimeStatsManager.MyStats.TotalDeathSpike.ToString("#,0");
        _txtTotalDeathZombies.text = LifetimeStatsManager.MyStats.TotalDeathZombie.ToString("#,0");
        _txtTotalDeathWall.text = LifetimeStatsManager.MyStats.TotalDeathWall.ToString("#,0");
        _txtTotalDeathFall.text = LifetimeStatsManager.MyStats.TotalDeathFall.ToString("#,0");

        // Because sendFlurryEvent is true, this also logs a Flurry event named Game_Stats_Menu,
        // built from st1 and st2.
        UpsightManager.CustomEvent("Opened", "Game", null, "Stats_Menu", null, true);
    }
}
