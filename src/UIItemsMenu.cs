/*
 * Tabbed shop menu for powerups, player skins and level skins, built on the UIPopup queue. Tab
 * buttons open, switch or close tabs through _currentTab. Item toggles preview a skin or level via
 * events, equip it only when it is unlocked, and remember the last previewed IDs in _tempSkinID
 * and _tempLevelID. CloseMenu then commits an owned preview and saves, and it rebroadcasts the
 * current skins so a locked preview reverts. Powerup equipping briefly swaps CurrentPlayerSkin to
 * the previewed skin so the equip callback sees it, then restores it.
 */
using System;
using Parse;
using SkyVuParse;
using UnityEngine;

public class UIItemsMenu : UIPopup
{
	[SerializeField] private GameObject PowerupsTab, SkinsTab, ThemesTab, CloseCollider, BuyPopup, _menuItemMounty, _menuItemCow, _menuItemUltraCow, _menuItemJackBlonde, _equipEffect;

	[SerializeField] private Transform _playerTransform;

	[SerializeField] private AudioClip _equipSound;

	private GameObject _currentTab, _clickedTab;
	private string _tempSkinID;
	private string _tempLevelID;
	private bool _skinTabFirstLoad, _levelTabFirstLoad;

	/// <summary>
	/// Overrides the base Awake without calling it, so the menu is not queued on creation; it joins
	/// the popup queue only when a tab opens from the closed state.
	/// </summary>
	protected override void Awake()
	{
		SetDefaultMenuItemSkin();
		// While these flags are true, the first selection in each category plays no equip effect,
		// and SetActiveToggle resyncs that category's toggles on a tab switch.
		_skinTabFirstLoad = true;
		_levelTabFirstLoad = true;
	}

	/// <summary>
	/// Hides only _menuItemCow and _menuItemUltraCow; the other menu item objects keep their scene
	/// state.
	/// </summary>
	private void SetDefaultMenuItemSkin()
	{
		_menuItemCow.SetActive(false);
		_menuItemUltraCow.SetActive(false);
	}

	/// <summary>
	/// Leaves the popup queue and closes the tabs but, unlike the base version, does not destroy
	/// the GameObject, so the same menu opens again later.
	/// </summary>
	public override bool ClosePopup()
	{
		RemoveFromQueue();
		CloseMenu();
		return true;
	}

	public void ClickedTabButton()
	{
		// A button name outside the three cases leaves _clickedTab at its previous value.
		switch (UIButton.current.name)
		{
			case "Powerups":
				_clickedTab = PowerupsTab;
				if (EventManager.OnUIButtonClicked != null)
				{
					EventManager.OnUIButtonClicked(UIButtonType.PowerupTab);
				}
				UpsightManager.CustomEvent("Open", "Power_Up_Menu");
				break;
			case "Skins":
				_clickedTab = SkinsTab;
				if (EventManager.OnUIButtonClicked != null)
				{
					EventManager.OnUIButtonClicked(UIButtonType.SkinsTab);
				}
				UpsightManager.CustomEvent("Open", "Player_Skins_Menu");
				break;
			case "Themes":
				_clickedTab = ThemesTab;
				if (EventManager.OnUIButtonClicked != null)
				{
					EventManager.OnUIButtonClicked(UIButtonType.LevelTab);
				}
				UpsightManager.CustomEvent("Open", "Level_Skins_Menu");
				break;
		}

		// From closed: joins the queue, shows the close collider and resyncs toggles with
		// fromClosed true so the current skins appear selected.
		if (_currentTab == null)
		{
			AddToQueue();
			_clickedTab.SetActive(true);
			_currentTab = _clickedTab;
			CloseCollider.SetActive(true);
			SetActiveToggle(true);
		}
		else if (_currentTab == _clickedTab)
		{
			// Clicking the open tab again goes through ClosePopup, which leaves the queue and
			// commits previews.
			ClosePopup();
		}
		else
		{
			_currentTab.SetActive(false);
			_clickedTab.SetActive(true);
			_currentTab = _clickedTab;
			// Passing false resyncs toggles only for a category whose first-load flag is still
			// set.
			SetActiveToggle(false);
		}
	}

	/// <summary>
	/// Same open, switch and close logic as ClickedTabButton, driven by an argument. It does not
	/// join the popup queue, resync toggles or send analytics, and closing the same tab calls
	/// CloseMenu directly.
	/// </summary>
	public void ForceOpenMenu(string tabName)
	{
		switch (tabName)
		{
			case "Powerups":
				_clickedTab = PowerupsTab;
				if (EventManager.OnUIButtonClicked != null)
				{
					EventManager.OnUIButtonClicked(UIButtonType.PowerupTab);
				}
				break;
			case "Skins":
				_clickedTab = SkinsTab;
				if (EventManager.OnUIButtonClicked != null)
				{
					EventManager.OnUIButtonClicked(UIButtonType.SkinsTab);
				}
				break;
			case "Themes":
				_clickedTab = ThemesTab;
				if (EventManager.OnUIButtonClicked != null)
				{
					EventManager.OnUIButtonClicked(UIButtonType.LevelTab);
				}
				break;
		}

		if (_currentTab == null)
		{
			_clickedTab.SetActive(true);
			_currentTab = _clickedTab;
			CloseCollider.SetActive(true);
		}
		else if (_currentTab == _clickedTab)
		{
			CloseMenu();
		}
		else
		{
			_currentTab.SetActive(false);
			_clickedTab.SetActive(true);
			_currentTab = _clickedTab;
		}
	}

	public void ClickedPowerup()
	{
		// The item ID comes from the UIMenuItem on the toggle's parent; turning on equips that
		// powerup, turning off sets None.
		string clickedID = UIToggle.current.gameObject.transform.parent.GetComponent<UIMenuItem>().ID;
		bool turnOn = UIToggle.current.value;
		
		if (turnOn)
		{
			LocalPlayer.Instance.CurrentPowerUp = UnlockManager.Instance.GetUnlockable(clickedID).PowerupType;
			if (EventManager.OnUIButtonClicked != null)
			{
				EventManager.OnUIButtonClicked(UIButtonType.ActivateItem);
			}
		}
		else
		{
			LocalPlayer.Instance.CurrentPowerUp = Enums.PowerUpType.None;
		}

		if (LocalPlayer.Instance.OnEquipPowerUp != null)
		{
			// A previewed skin is made current only for the duration of the callback and then
			// restored, so the preview is shown with the powerup without equipping a skin that may
			// be locked.
			if (_tempSkinID != null)
			{
				Enums.PlayerSkinType tempSkin = UnlockManager.Instance.CurrentPlayerSkin;
				UnlockManager.Instance.CurrentPlayerSkin = UnlockManager.Instance.GetUnlockable(_tempSkinID).PlayerSkinType;
				LocalPlayer.Instance.OnEquipPowerUp(LocalPlayer.Instance.CurrentPowerUp);
				UnlockManager.Instance.CurrentPlayerSkin = tempSkin;    
			}
			else
			{
				LocalPlayer.Instance.OnEquipPowerUp(LocalPlayer.Instance.CurrentPowerUp);
			}
		}
	}

	public void ClickedPlayerSkin()
	{
		string clickedID = UIToggle.current.gameObject.transform.parent.GetComponent<UIMenuItem>().ID;
		// Only a toggle turning on does anything; turning off is ignored.
		bool turnOn = UIToggle.current.value;
		if (turnOn)
		{
			_tempSkinID = clickedID;
			if (EventManager.OnPlayerSkinChange != null)
			{
				// The preview is broadcast even for a locked skin. Equipping sits inside this null
				// check, so with no subscribers an owned skin is not equipped here.
				EventManager.OnPlayerSkinChange(UnlockManager.Instance.GetUnlockable(_tempSkinID).PlayerSkinType, UnlockManager.Instance.CurrentLevelSkin);
				
				// equip if you own it
				if (UnlockManager.Instance.GetUnlockable(_tempSkinID).Unlocked)
				{
					UnlockManager.Instance.CurrentPlayerSkin = UnlockManager.Instance.GetUnlockable(_tempSkinID).PlayerSkinType;

					// No equip effect while a powerup is equipped or on the first skin selection
					// after Awake.
					if (LocalPlayer.Instance.CurrentPowerUp == Enums.PowerUpType.None && !_skinTabFirstLoad)
					{
						ShowEquipEffect();
					}
				}
			}

			// Re-runs the powerup equip callback with the previewed skin swapped in temporarily,
			// as in ClickedPowerup.
			if (LocalPlayer.Instance.OnEquipPowerUp != null)
			{
				Enums.PlayerSkinType tempSkin = UnlockManager.Instance.CurrentPlayerSkin;
				UnlockManager.Instance.CurrentPlayerSkin = UnlockManager.Instance.GetUnlockable(_tempSkinID).PlayerSkinType;
				LocalPlayer.Instance.OnEquipPowerUp(LocalPlayer.Instance.CurrentPowerUp);
				UnlockManager.Instance.CurrentPlayerSkin = tempSkin;
			}
			
			// During the shopping tutorial any skin selection reports ActivateItem.
			if (EventManager.OnUIButtonClicked != null && Interface.Instance.CurrentGameState == Enums.GameState.ShoppingTutorial)
			{
				EventManager.OnUIButtonClicked(UIButtonType.ActivateItem);
			}

			_skinTabFirstLoad = false;
		}
	}

	public void ClickedLevelSkin()
	{
		string clickedID = UIToggle.current.gameObject.transform.parent.GetComponent<UIMenuItem>().ID;
		bool turnOn = UIToggle.current.value;
		if (turnOn)
		{
			_tempLevelID = clickedID;
			// Invoked without a null check, so a subscriber must exist before a level toggle turns
			// on.
			EventManager.OnLevelSkinChange(UnlockManager.Instance.GetUnlockable(_tempLevelID).LevelSkinType);
			if (UnlockManager.Instance.GetUnlockable(_tempLevelID).Unlocked)
			{
				UnlockManager.Instance.CurrentLevelSkin = UnlockManager.Instance.GetUnlockable(_tempLevelID).LevelSkinType;
				if (!_levelTabFirstLoad)
				{
					ShowEquipEffect();
				}
			}
			
			// Only the Classic level reports ActivateItem, whether or not it is owned.
			if (EventManager.OnUIButtonClicked != null && UnlockManager.Instance.GetUnlockable(_tempLevelID).LevelSkinType == Enums.LevelSkinType.Classic)
			{
				EventManager.OnUIButtonClicked(UIButtonType.ActivateItem);
			}

			_levelTabFirstLoad = false;
		}
	}

	public void ClickedBuy()
	{
		UIMenuItem parentItem = UIButton.current.gameObject.transform.parent.GetComponent<UIMenuItem>();
		string clickedID = parentItem.ID;
		// Spawns a buy popup at a fixed position and passes it the item ID and its UIMenuItem.
		var buyPopupObj = Instantiate(BuyPopup, new Vector3(-50.5f, 0f, 0f), Quaternion.identity);
		buyPopupObj.GetComponent<UIBuyPopup>().SetUnlockable(clickedID, parentItem);
		if (EventManager.OnUIButtonClicked != null)
		{
			EventManager.OnUIButtonClicked(UIButtonType.BuyItem);
		}
	}

	/// <summary>
	/// Commits previews. An owned previewed skin or level becomes current and is saved; in every
	/// case the events rebroadcast the current skins, which reverts a locked preview. The temp IDs
	/// are never cleared, so every later close re-checks the last previews.
	/// </summary>
	public void CloseMenu()
	{
		if (_tempSkinID != null)
		{
			if (UnlockManager.Instance.GetUnlockable(_tempSkinID).Unlocked)
			{
				UnlockManager.Instance.CurrentPlayerSkin = UnlockManager.Instance.GetUnlockable(_tempSkinID).PlayerSkinType;
				UnlockManager.Instance.SaveAll();
			}
			else if (LocalPlayer.Instance.OnEquipPowerUp != null && _currentTab != null)
			{
				LocalPlayer.Instance.OnEquipPowerUp(LocalPlayer.Instance.CurrentPowerUp); 
			}

			if (EventManager.OnPlayerSkinChange != null)
			{
				EventManager.OnPlayerSkinChange(UnlockManager.Instance.CurrentPlayerSkin, UnlockManager.Instance.CurrentLevelSkin);
			}
		}
		// Level previews are neither committed nor rebroadcast while a replay is playing.
		if (_tempLevelID != null && ReplayManager.Instance.Mode != ReplayMode.Play)
		{
			if (UnlockManager.Instance.GetUnlockable(_tempLevelID).Unlocked)
			{
				UnlockManager.Instance.CurrentLevelSkin = UnlockManager.Instance.GetUnlockable(_tempLevelID).LevelSkinType;
				UnlockManager.Instance.SaveAll();
			}
			EventManager.OnLevelSkinChange(UnlockManager.Instance.CurrentLevelSkin);
		}

		if (_currentTab != null)
		{
			_currentTab.SetActive(false);
			_currentTab = null;
		}
		CloseCollider.SetActive(false);
		if (EventManager.OnUIButtonClicked != null)
		{
			EventManager.OnUIButtonClicked(UIButtonType.CloseMenu);
		}
	}

	/// <summary>
	/// Walks every UIToggle whose parent has a UIMenuItem and switches on those matching the
	/// current player or level skin; powerup items are skipped and no toggle is switched off.
	/// fromClosed true forces the resync, otherwise a category resyncs only while its first-load
	/// flag is set.
	/// </summary>
	private void SetActiveToggle(bool fromClosed)
	{
		foreach (UIToggle toggle in UIToggle.list)
		{
			if (toggle.transform.parent.GetComponent<UIMenuItem>() != null)
			{
				Unlockable item = UnlockManager.Instance.GetUnlockable(toggle.transform.parent.GetComponent<UIMenuItem>().ID);
				if (item.Type == Enums.UnlockType.PlayerSkin)
				{
					if (fromClosed || _skinTabFirstLoad)
					{
						if (item.PlayerSkinType == UnlockManager.Instance.CurrentPlayerSkin)
						{
							toggle.value = true;   
						}
					}
					continue;
				}
				if (item.Type == Enums.UnlockType.LevelSkin)
				{
					if (fromClosed || _levelTabFirstLoad)
					{
						if (item.LevelSkinType == UnlockManager.Instance.CurrentLevelSkin)
						{
							toggle.value = true;
						}
					}
				}
			}
		}
	}

	private void ShowEquipEffect()
	{
		GameObject equipEffect = Instantiate(_equipEffect);
		// Placed at the player, with Z reduced by the camera runner's ControlForZFlip.z.
		equipEffect.transform.position = new Vector3(_playerTransform.position.x, _playerTransform.position.y, _playerTransform.position.z - CameraRunnerScript.Instance.ControlForZFlip.z);
		equipEffect.GetComponent<ParticleSystem>().Play();
		SoundManager.Instance.Play(_equipSound, false);
	}
}
