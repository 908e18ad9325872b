/*
 * Walks the player through the leaderboard in five steps driven by events: a start event shows an
 * arrow at the leaderboard button, and each advance event hides the current popup and shows the
 * next, tracked by _progess. While it runs, one widget at a time is raised above an overlay by
 * depth, and its depth is saved in _originalDepth to be restored later. Completion is stored as a
 * pref, so the tutorial is not shown again.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LeaderboardTutorial : MonoBehaviour
{
    /// <summary>
    /// Pref key; it is set to true once the final step has run.
    /// </summary>
    private const string LEADERBOARD_TUTORIAL_PREF = "LBTStatus";
    private LeaderboardTutorialProgress _progess;

    [SerializeField]
    private UILeaderboard _leaderboard;

    [SerializeField]
    private GameObject _leaderboardTab;
    [SerializeField]
    private GameObject _openLeaderboardArrow;
    [SerializeField]
    private GameObject _searchPopup;
    [SerializeField]
    private GameObject _leaderboardPopup;
    [SerializeField]
    private GameObject _selectPopup;
    [SerializeField]
    private GameObject _pickPopup;
    [SerializeField]
    private UIWidget _leaderboardOverlay;
    [SerializeField]
    private UIWidget _searchOverlay;
    [SerializeField]
    private UIWidget _leaderboardButton;
    [SerializeField]
    private UIWidget _searchField;
    [SerializeField]
    private UIInput _searchInput;
    [SerializeField]
    private GameObject _scroll;
    [SerializeField]
    private UIChallengeMenu _challengeMenu;
    [SerializeField]
    private UIButton _searchButton;
    /// <summary>
    /// Holds the depth of whichever widget is currently raised: first the leaderboard button, then
    /// the search field.
    /// </summary>
    private int _originalDepth;

    private void Start()
    {
        EventManager.OnStartLeaderboardTutorial += ShowArrow;
        EventManager.OnAdvanceLeaderboardTutorial += AdvanceToNextStep;

        // The tutorial state is entered only when this tutorial is not yet completed and the
        // submit tutorial is.
        if (!ObscuredPrefs.GetBool(LEADERBOARD_TUTORIAL_PREF, false) && Interface.Instance.CompletedSubmitTutorial)
        {
            Interface.Instance.CurrentGameState = Enums.GameState.LeaderboardTutorial;
        }
    }

    private void OnDestroy()
    {
        EventManager.OnStartLeaderboardTutorial -= ShowArrow;
        EventManager.OnAdvanceLeaderboardTutorial -= AdvanceToNextStep;
    }

    private void AdvanceToNextStep()
    {
        // Each advance moves one step; advancing before ShowArrow runs acts on the default value
        // Arrow, the enum's first member.
        switch (_progess)
        {
            case LeaderboardTutorialProgress.Arrow:
                ShowSearchRules();
                break;
            case LeaderboardTutorialProgress.Search:
                ShowLeaderboardRules();
                break;
            case LeaderboardTutorialProgress.Rules:
                ShowSelectPopup();
                break;
            case LeaderboardTutorialProgress.Select:
                ShowPickRun();
                break;
            case LeaderboardTutorialProgress.Pick:
                ObscuredPrefs.SetBool(LEADERBOARD_TUTORIAL_PREF, true);
                Interface.Instance.CurrentGameState = Enums.GameState.New;
                // Restores the search field raised in ShowSearchRules and re-enables the input,
                // button and scrolling that earlier steps turned off.
                _searchField.depth = _originalDepth;
                _searchInput.enabled = true;
                _searchButton.enabled = true;
                _scroll.GetComponent<UIScrollView>().enabled = true;
                gameObject.SetActive(false);
                break;
        }
    }

    private void ShowArrow()
    {
        if (!ObscuredPrefs.GetBool(LEADERBOARD_TUTORIAL_PREF, false))
        {
            _openLeaderboardArrow.SetActive(true);
            _progess = LeaderboardTutorialProgress.Arrow;
            // Saves the button's depth and lifts it one above the overlay so it shows through,
            // then turns its collider off.
            _originalDepth = _leaderboardButton.depth;
            _leaderboardButton.depth = _leaderboardOverlay.depth + 1;
            _leaderboardButton.GetComponent<Collider>().enabled = false;
        }
    }

    private void ShowSearchRules()
    {
        _scroll.SetActive(false);
        _leaderboardButton.depth = _originalDepth;
        _leaderboardButton.GetComponent<Collider>().enabled = true;
        // _originalDepth is reused: the button's depth was restored just above, so it now holds
        // the search field's depth.
        _originalDepth = _searchField.depth;
        _searchField.depth = _searchOverlay.depth + 1;
        _searchInput.enabled = false;
        _searchButton.enabled = false;
        _leaderboardTab.gameObject.SetActive(true);
        _challengeMenu.ForceSetLeaderboardTab();
        _openLeaderboardArrow.SetActive(false);
        _searchPopup.SetActive(true);
        _progess = LeaderboardTutorialProgress.Search;
    }

    private void ShowLeaderboardRules()
    {
        _scroll.SetActive(true);
        // The list is shown again but cannot be scrolled until the tutorial ends.
        _scroll.GetComponent<UIScrollView>().enabled = false;
        _searchPopup.SetActive(false);
        _leaderboardPopup.SetActive(true);
        _progess = LeaderboardTutorialProgress.Rules;
    }

    private void ShowSelectPopup()
    {
        _leaderboardPopup.SetActive(false);
        _selectPopup.SetActive(true);
        _progess = LeaderboardTutorialProgress.Select;
    }

    private void ShowPickRun()
    {
        _selectPopup.SetActive(false);
        _pickPopup.SetActive(true);
        _progess = LeaderboardTutorialProgress.Pick;
    }

    private enum LeaderboardTutorialProgress
    {
        Arrow,
        Search,
        Rules,
        Select,
        Pick
    }
}
