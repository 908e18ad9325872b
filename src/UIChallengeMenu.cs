/*
 * Manages a two-tab menu popup with Settings and Leaderboard tabs and a shared close collider.
 * Opening the first tab adds the popup to the UIPopup queue. Clicking the open tab closes the
 * menu, and clicking the other tab switches tabs. Closing hides the current tab, clears it and
 * raises a CloseMenu button event.
 */
using UnityEngine;

public class UIChallengeMenu : UIPopup
{
    #region Exposed Fields

    [SerializeField]
    private GameObject SettingsTab;

    [SerializeField]
    private GameObject LeaderboardTab;

    [SerializeField]
    private GameObject CloseCollider;

    #endregion

    #region Private Fields

    private GameObject _currentTab;

    private GameObject _clickedTab;

    #endregion

    #region External Calls
    /// <summary>
    /// Always reports success after leaving the queue and hiding the tabs.
    /// </summary>
    public override bool ClosePopup()
    {
        RemoveFromQueue();
        CloseMenu();
        return true;
    }

    /// <summary>
    /// The tab is chosen by the clicked button's name. Any other name leaves _clickedTab as it was
    /// from the previous click.
    /// </summary>
    public void ClickedTabButton()
    {
        switch (UIButton.current.name)
        {
            case "Settings":
                _clickedTab = SettingsTab;
                break;
            case "Leaderboard":
                _clickedTab = LeaderboardTab;
                break;
        }

        if (_currentTab == null)
        {
            AddToQueue();
            _clickedTab.SetActive(true);
            _currentTab = _clickedTab;
            CloseCollider.SetActive(true);
        }
        else if (_currentTab == _clickedTab)
        {
            ClosePopup();
        }
        else
        {
            _currentTab.SetActive(false);
            _clickedTab.SetActive(true);
            _currentTab = _clickedTab;
        }
    }

    /// <summary>
    /// Marks the leaderboard as current without showing it or queueing the popup, so the next
    /// leaderboard click closes the menu instead of opening it.
    /// </summary>
    public void ForceSetLeaderboardTab()
    {
        _currentTab = LeaderboardTab;
    }
    #endregion

    #region Internal Methods
    public void CloseMenu()
    {
        if (_currentTab != null)
        {
            _currentTab.SetActive(false);
            _currentTab = null;
        }
        CloseCollider.SetActive(false);
        if (EventManager.OnUIButtonClicked != null)
            EventManager.OnUIButtonClicked(UIButtonType.CloseMenu);
    }
    #endregion
}
