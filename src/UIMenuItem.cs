/*
 * Shop row bound to the unlockable whose ID is set on the component. Awake fills the name, price
 * and icon, registers itself on the unlockable as MenuItem, and shows the amount circle only for
 * powerups. UpdateAmount and CheckUnlocked refresh the row from the unlockable and can be called
 * again after it changes.
 */
using System.Linq;
using UnityEngine;

public class UIMenuItem : MonoBehaviour
{
	public string ID;

	[SerializeField] private GameObject _disableCollider, _buyButton;
	[SerializeField] private UILabel _name, _price, _amount;
	[SerializeField] private UISprite _iconSprite;
	[SerializeField] private GameObject _CircleSprite;
	[SerializeField] private GameObject _gemIcon;
	[SerializeField] private UIGrid _UIGrid;
	[SerializeField] private UIToggle _toggleButton;

	private Unlockable _unlockable;

	private void Awake()
	{
		// ID has to be set before Awake, so it comes from the serialized prefab value.
		_unlockable = UnlockManager.Instance.GetUnlockable(ID);
		Debug.Log(_unlockable.ID);
		_name.text = _unlockable.GetTitle();

		// Level-skin IDs replace the title with fixed names; matching uses Contains, so if several
		// match, the last check wins.
		if(_unlockable.ID.Contains("LevelSkin_Frozen"))
		{
			_name.text = "Frozen";
		}
		if(_unlockable.ID.Contains("LevelSkin_ExplosionBay"))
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
		_price.text = _unlockable.Price.ToString();

		// Powerup_Bear uses a fixed sprite name instead of the unlockable's own.
		if (ID.Equals("Powerup_Bear"))
		{
			_iconSprite.spriteName = "Skin_Wil";
		}
		else
		{
			_iconSprite.spriteName = _unlockable.SpriteName;
		}
		
		_unlockable.MenuItem = this;

		if (_unlockable.Type == Enums.UnlockType.Powerup)
		{
			_CircleSprite.SetActive(true);
			UpdateAmount();
		}
		else
		{
			_CircleSprite.SetActive(false);
		}

		CheckUnlocked();
	}

	public void UpdateAmount()
	{
		// A zero amount colors the count red, disables the toggle's collider and shows the
		// blocking collider; any other amount reverses all three.
		if (_unlockable.Amount == 0)
		{
			_amount.color = new Color(255, 0, 0);
			_toggleButton.GetComponent<Collider>().enabled = false;
			_disableCollider.SetActive(true);
		}
		else
		{
			_amount.color = new Color(255, 255, 255, 255);
			_toggleButton.GetComponent<Collider>().enabled = true;
			_disableCollider.SetActive(false);
		}
		_amount.text = _unlockable.Amount.ToString();
	}

	/// <summary>
	/// Powerups are left unchanged here. An unlocked skin or level hides the buy controls, prefixes
	/// the object name with "1" and repositions the grid; every further call on an unlocked item
	/// prepends another "1".
	/// </summary>
	public void CheckUnlocked()
	{
		if (_unlockable.Unlocked)
		{
			if (_unlockable.Type != Enums.UnlockType.Powerup)
			{
				_disableCollider.SetActive(false);
				_buyButton.SetActive(false);
				_price.gameObject.SetActive(false);
				_gemIcon.SetActive(false);
				gameObject.name = "1" + gameObject.name;
				_UIGrid.Reposition();
			}
		}
		else
		{
			if (_unlockable.Type != Enums.UnlockType.Powerup)
			{
				_disableCollider.SetActive(true);
				_buyButton.SetActive(true);
				_price.gameObject.SetActive(true);
				_gemIcon.SetActive(true);
			}
		}
	}
}
