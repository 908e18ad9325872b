/*
 * Runs a shop purchase popup for one Unlockable, which is set through SetUnlockable or the
 * inspector before Start reads it. Start fills in the title, description, icon and quantity. Plus
 * and minus change a quantity of at least 1, and the total is recomputed as quantity times unit
 * price. ClickedPurchase spends gems from Interface. Powerups gain the bought quantity, and other
 * types become unlocked. During the shopping tutorial, extra steps guide the player through the
 * arrows and by enabling colliders.
 */
using System;
using UnityEngine;

public class UIBuyPopup : UIPopup
{
    #region Exposed Fields
    [SerializeField]
    private Unlockable _unlockable;

    [SerializeField]
    private UIMenuItem _menuItem;

    [SerializeField]
    private UILabel _name;

    [SerializeField]
    private UILabel _amountLabel;

    [SerializeField]
    private UILabel _totalLabel;


    [SerializeField]
    private UILabel _messageLabel;

    [SerializeField]
    private UILabel _description;

    [SerializeField]
    private UISprite _iconSprite;

    [SerializeField]
    private GameObject[] _hiddenUI;
    [SerializeField]
    private GameObject _purchaseButton;

    [SerializeField]
    private UIAtlas _pointAtlas;
    [SerializeField]
    private GameObject[] _hiddenForTutorial;
    [SerializeField]
    private Collider _backgroundCollider;
    [SerializeField]
    private Collider _closeButtonCollider;
    [SerializeField]
    private GameObject _arrowPurchase;
    [SerializeField]
    private GameObject _arrowClose;
    #endregion
    #region Private Fields
    /// <summary>
    /// Quantity chosen, never below 1.
    /// </summary>
    private int _amount;

    private int _price;

    /// <summary>
    /// Always _amount * _price after any change, e.g. 3 × 40 = 120.
    /// </summary>
    private int _total;
    #endregion
    #region Unity Callbacks

    /// <summary>
    /// Start needs _unlockable already set, because every label and sprite comes from it.
    /// </summary>
    private void Start()
    {
        _messageLabel.enabled = false;
        _amount = 1;

        _price = _unlockable.Price;
        _total = _price;

        _name.text = _unlockable.GetTitle();

        // These ID checks override the localized title. If several substrings match, the last
        // matching check wins.
        if (_unlockable.ID.Contains("LevelSkin_Frozen"))
        {
            _name.text = "Frozen";
        }
        if (_unlockable.ID.Contains("LevelSkin_ExplosionBay"))
        {
            _name.text = "Paradise";
        }
        if (_unlockable.ID.Contains("LevelSkin_Classic"))
        {
            _name.text = "Classic";
        }
        if (_unlockable.ID.Contains("LevelSkin_PandaWall"))
        {
            _name.text = "PandaWall";
        }
        if (_unlockable.ID.Contains("LevelSkin_Jungle"))
        {
            _name.text = "Wildlife";
        }

        _description.text = _unlockable.GetDescription();
        _amountLabel.text = _amount.ToString();
        _totalLabel.text = _total.ToString();

        // Player skins and the bear powerup take their icon from the point atlas. The bear uses
        // the fixed sprite "Skin_Wil" instead of its own SpriteName.
        if (_unlockable.Type == Enums.UnlockType.PlayerSkin || _unlockable.ID.Equals("Powerup_Bear"))
        {
            _iconSprite.atlas = _pointAtlas;
        }
        if (_unlockable.ID.Equals("Powerup_Bear"))
        {
            _iconSprite.spriteName = "Skin_Wil";
        }
        else
        {
            _iconSprite.spriteName = _unlockable.SpriteName;
        }

        // Only powerups keep the _hiddenUI objects, which lets quantity apply only to stackable
        // items.
        if (_unlockable.Type != Enums.UnlockType.Powerup)
            HideObjects(_hiddenUI);

        // The tutorial hides extra UI, points at the purchase button and disables both colliders
        // so the popup cannot be dismissed early.
        if (Interface.Instance.CurrentGameState == Enums.GameState.ShoppingTutorial)
        {
            HideObjects(_hiddenForTutorial);
            _arrowPurchase.SetActive(true);
            _backgroundCollider.enabled = false;
            _closeButtonCollider.enabled = false;
        }
    }
    #endregion

    #region External Calls

    /// <summary>
    /// Must run before Start, since Start reads the unlockable immediately.
    /// </summary>
    public void SetUnlockable(string id, UIMenuItem menuItem)
    {
        _unlockable = UnlockManager.Instance.GetUnlockable(id);
        _menuItem = menuItem;
    }

    public void ClickedPlus()
    {
        _messageLabel.enabled = false;
        // There is no upper limit. The total grows linearly, e.g. price 25 at amount 4 gives 100.
        _amount++;

        _amountLabel.text = _amount.ToString();

        _total = _amount * _price;
        _totalLabel.text = _total.ToString();
    }

    public void ClickedMinus()
    {
        _messageLabel.enabled = false;
        // Keeps the quantity at 1 or more. At 1 the click only hides the message.
        if (_amount > 1)
        {
            _amount--;

            _amountLabel.text = _amount.ToString();

            _total = _amount * _price;
            _totalLabel.text = _total.ToString();
        }
    }

    public void ClickedPurchase()
    {
        SoundManager.Instance.PlayClick();

        // An exact balance is enough, e.g. 120 gems buy a 120 total and leave 0.
        if (Interface.Instance.GemScore >= _total)
        {
            // Logged before the quantity is reset below, so analytics receive the amount actually
            // bought.
            LogPurchaseWithUpsight();

            Interface.Instance.GemScore -= _total;

            if (_unlockable.Type == Enums.UnlockType.Powerup)
            {
                // After the powerup count is added, the popup resets to a quantity of 1 so it is
                // ready to buy again.
                _unlockable.Amount += _amount;
                _menuItem.UpdateAmount();
                _amount = 1;
                _total = _price;
                    

                _amountLabel.text = _amount.ToString();
                _totalLabel.text = _total.ToString();

                _unlockable.Save();
            }
            else
            {
                // One-time unlocks hide the purchase button, so they cannot be bought twice from
                // this popup.
                _unlockable.Unlocked = true;
                _unlockable.Save();
                _menuItem.CheckUnlocked();
                _purchaseButton.SetActive(false);

            }
            _messageLabel.enabled = true;
            _messageLabel.text = Language.Get(Enums.TextKeys.SHOP_SUCCESS.ToString());

        }
        else
        {
            _messageLabel.enabled = true;
            _messageLabel.text = Language.Get(Enums.TextKeys.SHOP_NOT_ENOUGH.ToString());
            Debug.Log("Not Enough Gems!");
        }

        // This tutorial step runs whether or not the purchase succeeded. It moves the guide from
        // the purchase arrow to the close button.
        if (Interface.Instance.CurrentGameState == Enums.GameState.ShoppingTutorial)
        {
            if (EventManager.OnUIButtonClicked != null)
                EventManager.OnUIButtonClicked(UIButtonType.Purchase);
            _purchaseButton.GetComponent<Collider>().enabled = false;
            _arrowPurchase.GetComponent<TweenScale>().PlayReverse();
            _arrowClose.SetActive(true);
            _closeButtonCollider.enabled = true;
        }
    }
    #endregion

    #region Internal Methods
    private void HideObjects(GameObject[] hideObjects)
    {
        foreach(GameObject gb in hideObjects)
        {
            gb.SetActive(false);
        }
    }
    #endregion

    #region Upsight

    /// <summary>
    /// Maps the unlock type to an analytics page name. Any other type leaves the page empty.
    /// </summary>
    private void LogPurchaseWithUpsight()
    {
        string page = string.Empty;
        switch (_unlockable.Type)
        {
            case Enums.UnlockType.Powerup:
                page = "Power_Up_Menu";
                break;
            case Enums.UnlockType.PlayerSkin:
                page = "Player_Skins_Menu";
                break;
            case Enums.UnlockType.LevelSkin:
                page = "Level_Skins_Menu";
                break;
        }

        UpsightManager.CustomEventWithValue(_unlockable.ID, page, value: _amount, st2: "Purchase", sendFlurryEvent: true);
    }

    #endregion
}
