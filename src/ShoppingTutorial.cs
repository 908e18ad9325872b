/*
 * Runs the shop tutorial as a chain of coroutines, each of which points an arrow at one button,
 * waits until the player clicks the expected button type, then moves on. OnButtonClick records a
 * click only when it matches _nextButton, and each step polls _currentButtonClick every frame. The
 * phase number is saved after each purchase, so a restart resumes at the matching step, with Awake
 * reopening the right menu tab and re-equipping what earlier phases gave. TutorialButton wraps one
 * named button and its arrow, enabling or disabling its collider.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;

public class ShoppingTutorial : MonoBehaviour
{
    /// <summary>
    /// Saved phase, 1 when never set; 1 grants gems, 2 to 5 resume the matching step, and any other
    /// value starts no step.
    /// </summary>
    private int ShoppingTutorialPhase
    {
        get { return ObscuredPrefs.GetInt("ShoppingTutorialPhase", 1); }
        set { ObscuredPrefs.SetInt("ShoppingTutorialPhase", value); }
    }

    [SerializeField]
    private TutorialButton[] _tutorialButtons;
    [SerializeField]
    private GameObject[] _hideUI;
    [SerializeField]
    private UIScrollView[] _scrollViews;
    [SerializeField]
    private GameObject _messageBox;
    [SerializeField]
    private GameObject _messageBoxFirst;
    [SerializeField]
    private UILabel _messageLabel;
    [SerializeField]
    private List<Enums.TextKeys> _tutorialMessages;
    [SerializeField]
    private GameObject _clicktoStartCollider;
    [SerializeField]
    private GameObject _clicktoStartMessage;
    [SerializeField]
    private UIItemsMenu _itemsMenu;
    [SerializeField]
    private UIGrid _skinsGrid;

    private UIButtonType _currentButtonClick;
    private UIButtonType _nextButton;
    private Enums.PlayerSkinType _unlockedSkin;
    private string _unlockedSkinName;
    private GameObject _currentButton;

    private const string _goatSkinName = "ElsaSkin";
    private const string _mooSkinName = "UltraCowSkin";
    private const string _chinaSkinName = "FlappySkin";

    private void Awake()
    {
        // Everything is locked first; the steps then re-enable single buttons by name.
        foreach (var go in _hideUI) go.SetActive(false);
        foreach (var sv in _scrollViews) sv.enabled = false;
        foreach (var button in _tutorialButtons) button.SetActive(false, false);

        Interface.Instance.CurrentGameState = Enums.GameState.ShoppingTutorial;
        _currentButtonClick = UIButtonType.None;
        // Must run before any step, since the steps build button names from _unlockedSkinName.
        SetUnlockedSkin();

        switch (ShoppingTutorialPhase)
        {
            case 1:
                Phase1();
                break;
            case 2:
                StartCoroutine(Step2_PowerUp());
                break;
            case 3:
                StartCoroutine(Step3_PowerUpEquip());
                _itemsMenu.ForceOpenMenu("Powerups");
                break;
            case 4:
                StartCoroutine(Step4_Skin());
                _itemsMenu.ForceOpenMenu("Skins");
                // A restart at phase 4 skips the power-up steps, so the bear bought in step 2 is
                // equipped here again.
                LocalPlayer.Instance.CurrentPowerUp = Enums.PowerUpType.Bear;
                LocalPlayer.Instance.OnEquipPowerUp(LocalPlayer.Instance.CurrentPowerUp);
                break;
            case 5:
                StartCoroutine(Step5_SkinEquip());
                _itemsMenu.ForceOpenMenu("Themes");
                LocalPlayer.Instance.CurrentPowerUp = Enums.PowerUpType.Bear;
                LocalPlayer.Instance.OnEquipPowerUp(LocalPlayer.Instance.CurrentPowerUp);
                // Phase 5 also re-applies the free skin and announces the change, since Step4
                // selected it before phase 5 was saved.
                UnlockManager.Instance.CurrentPlayerSkin = _unlockedSkin;
                EventManager.OnPlayerSkinChange(UnlockManager.Instance.CurrentPlayerSkin, UnlockManager.Instance.CurrentLevelSkin);
                break;
            default:
                break;
        }
    }

    private void OnEnable()
    {
        EventManager.OnUIButtonClicked += OnButtonClick;
    }

    private void OnDisable()
    {
        EventManager.OnUIButtonClicked -= OnButtonClick;
    }

    //Give player gems
    private void Phase1()
    {
        // Phase 2 is saved right after the grant, so a later restart skips it.
        Interface.Instance.GemScore += 4000;
        ShoppingTutorialPhase = 2;
        StartCoroutine(Step2_PowerUp());
    }

    //Determines which skin the tutorial gives free
    private void SetUnlockedSkin()
    {
        _unlockedSkin = Enums.PlayerSkinType.Elsa;
        _unlockedSkinName = _goatSkinName;
    }

    private void SetTutorialText(int index)
    {
        // Out-of-range indices leave the label unchanged; index n shows the nth text key from the
        // inspector list.
        if (_tutorialMessages.Count > index && index > -1)
        {
            _messageLabel.text = Language.Get(_tutorialMessages[index].ToString());
        }
    }

    //Points at powerup tab, and waits for player to buy bear
    private IEnumerator Step2_PowerUp()
    {
        SetActiveByName("PowerupTab", true, true);
        _messageBoxFirst.SetActive(true);
        // Steps poll this every frame; OnButtonClick stores a click only if it equals _nextButton,
        // so other clicks are ignored.
        _nextButton = UIButtonType.PowerupTab;
        while (_currentButtonClick != _nextButton) yield return null;

        SetActiveByName("PowerupTab", false, true);
        // checkArrow false toggles only the collider, without touching any arrow.
        SetActiveByName("CloseCollider", false, false);
        SetActiveByName("PowerupActivate", false, false);
        SetActiveByName("PowerupBuy", true, true);
        _messageBoxFirst.SetActive(false);
        _messageBox.SetActive(true);
        SetTutorialText(0);

        _nextButton = UIButtonType.BuyItem;
        while (_currentButtonClick != _nextButton) yield return null;

        SetActiveByName("PowerupBuy", false, true);
        _nextButton = UIButtonType.Purchase;
        while (_currentButtonClick != _nextButton) yield return null;

        // Saved once the purchase is confirmed, before the popup closes, so a restart from here
        // begins at Step3.
        ShoppingTutorialPhase = 3;

        _nextButton = UIButtonType.ClosePopup;
        while (_currentButtonClick != _nextButton) yield return null;

        // Each step starts the next coroutine and then ends itself.
        StartCoroutine(Step3_PowerUpEquip());
    }

    //Points at bear and tells player to equip it
    private IEnumerator Step3_PowerUpEquip()
    {
        _messageBoxFirst.SetActive(false);
        _messageBox.SetActive(true);
        SetActiveByName("PowerupActivate", true, true);
        SetTutorialText(1);

        _nextButton = UIButtonType.ActivateItem;
        while (_currentButtonClick != _nextButton) yield return null;

        // Each step hides the arrow of the button just clicked before pointing at the next one.
        SetActiveByName("PowerupActivate", false, true);
        SetActiveByName("SkinsTab", true, true);
        SetTutorialText(2);

        _nextButton = UIButtonType.SkinsTab;
        while (_currentButtonClick != _nextButton) yield return null;

        SetActiveByName("SkinsTab", false, true);
        // Names are the skin name plus a Buy or Activate suffix.
        SetActiveByName(_unlockedSkinName + "Buy", true, true);
        // Repositions the free skin's parent entry on the grid with argument 1; _currentButton
        // comes from the SetActiveByName call just above.
        _skinsGrid.RepositionElement(_currentButton.transform.parent, 1);
        SetTutorialText(3);

        _nextButton = UIButtonType.BuyItem;
        while (_currentButtonClick != _nextButton) yield return null;

        SetActiveByName(_unlockedSkinName + "Buy", false, true);
        _nextButton = UIButtonType.Purchase;
        while (_currentButtonClick != _nextButton) yield return null;

        ShoppingTutorialPhase = 4;

        _nextButton = UIButtonType.ClosePopup;
        while (_currentButtonClick != _nextButton) yield return null;

        StartCoroutine(Step4_Skin());
    }

    //Points at skin and asks player to equip it
    private IEnumerator Step4_Skin()
    {
        _messageBoxFirst.SetActive(false);
        _messageBox.SetActive(true);
        SetActiveByName(_unlockedSkinName + "Activate", true, true);
        SetTutorialText(4);

        _nextButton = UIButtonType.ActivateItem;
        while (_currentButtonClick != _nextButton) yield return null;

        // The free skin is selected when its activate button is clicked.
        UnlockManager.Instance.CurrentPlayerSkin = _unlockedSkin;
        SetActiveByName(_unlockedSkinName + "Activate", false, true);
        SetActiveByName("LevelTab", true, true);
        SetTutorialText(5);

        _nextButton = UIButtonType.LevelTab;
        while (_currentButtonClick != _nextButton) yield return null;

        SetActiveByName("LevelTab", false, true);
        SetActiveByName("FrozenLevelBuy", true, true);
        SetTutorialText(6);

        _nextButton = UIButtonType.BuyItem;
        while (_currentButtonClick != _nextButton) yield return null;

        SetActiveByName("FrozenLevelBuy", false, true);
        _nextButton = UIButtonType.Purchase;
        while (_currentButtonClick != _nextButton) yield return null;

        ShoppingTutorialPhase = 5;

        _nextButton = UIButtonType.ClosePopup;
        while (_currentButtonClick != _nextButton) yield return null;

        StartCoroutine(Step5_SkinEquip());
    }

    //Points at level and asks player to equip it
    private IEnumerator Step5_SkinEquip()
    {
        _messageBoxFirst.SetActive(false);
        _messageBox.SetActive(true);
        SetActiveByName("FrozenLevelActivate", true, true);
        SetTutorialText(7);

        _nextButton = UIButtonType.ActivateItem;
        while (_currentButtonClick != _nextButton) yield return null;

        SetActiveByName("FrozenLevelActivate", false, true);
        SetTutorialText(8);
        // Completion is flagged as soon as the level is activated, before the final close and
        // click.
        Interface.Instance.CompletedShoppingTutorial = true;

        yield return null;

        _clicktoStartMessage.SetActive(true);
        SetActiveByName("CloseCollider", true, false);

        _nextButton = UIButtonType.CloseMenu;
        while (_currentButtonClick != _nextButton) yield return null;

        _messageBox.SetActive(false);
        // After the menu closes, a left mouse press ends the tutorial by returning the game state
        // to New.
        _clicktoStartCollider.SetActive(true);

        while (!Input.GetMouseButtonDown(0)) yield return null;

        Interface.Instance.CurrentGameState = Enums.GameState.New;
    }

    /// <summary>
    /// Finds the first button with the given name, remembers its object in _currentButton and sets
    /// its state; an unknown name does nothing.
    /// </summary>
    public void SetActiveByName(string name, bool active, bool checkArrow = true)
    {
        foreach (var button in _tutorialButtons)
        {
            if (button.Name == name)
            {
                _currentButton = button.Button.gameObject;
                button.SetActive(active, checkArrow);
                break;
            }
        }
    }

    private void OnButtonClick(UIButtonType buttonType)
    {
        Debug.Log(buttonType.ToString());
        // Clicks of other types are dropped, so the waiting step keeps polling.
        if (_nextButton == buttonType)
        {
            _currentButtonClick = buttonType;
        }
    }
}

/// <summary>
/// Pairs a tutorial button with its optional pointing arrow under a lookup name.
/// </summary>
[System.Serializable]
public class TutorialButton
{
    public GameObject Button;
    public GameObject Arrow;
    public string Name;
    public bool Active;

    public void SetActive(bool active, bool checkArrow = true)
    {
        Active = active;
        // Button must have a Collider; its enabled state follows active.
        Button.GetComponent<Collider>().enabled = active;
        UIButton uiButton = Button.GetComponent<UIButton>();

        if (uiButton != null)
        {
            // Keeps the button drawn in white even in its disabled state.
            uiButton.disabledColor = Color.white;
        }

        if (checkArrow && Arrow != null)
        {
            // Showing anchors the arrow on the button; hiding plays its TweenScale backwards
            // rather than deactivating it.
            if (active)
            {
                Arrow.SetActive(active);
                Arrow.GetComponent<UISprite>().SetAnchor(Button);
            }
            else
            {
                Arrow.GetComponent<TweenScale>().PlayReverse();
            }
        }
    }
}
