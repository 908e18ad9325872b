using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;

[Serializable]
public class Unlockable
{
	public string Description;

	public Enums.TextKeys _titleKey; //try to get the text for this value, if this is NONE, try to use the other name
	public Enums.TextKeys _descriptionKey; //try to get the text for this value, if this is NONE, try to use the other shopdescription

	public bool Unlocked;
    public string Name;
	public string ShopDescription;
    public int Price;
	public int Amount;
	public Enums.UnlockType Type;
	public Enums.PowerUpType PowerupType;
	public Enums.PlayerSkinType PlayerSkinType;
	public Enums.LevelSkinType LevelSkinType;
	public string SpriteName;
	public UIMenuItem MenuItem; //a way to to easy binding for visually unlocking things, sloppy i know

	private string _id = string.Empty;
	public string ID { get { return _id; } }

	public string GetDescription()
	{
		return _descriptionKey != Enums.TextKeys.NONE ? Language.Get(_descriptionKey.ToString()) : ShopDescription;
	}

    public string GetTitle()
	{
		return _titleKey != Enums.TextKeys.NONE ? Language.Get(_titleKey.ToString()) : Name;
	}

	public void Load()
	{
		SetID();
		Unlocked = ObscuredPrefs.GetInt("Unlock:" + ID, (Unlocked) ? 1 : 0) != 0;
		Amount = ObscuredPrefs.GetInt("Amount:" + ID, 0);
	}

	public void Save()
	{
		ObscuredPrefs.SetInt("Unlock:" + ID, (Unlocked) ? 1 : 0);
		ObscuredPrefs.SetInt("Amount:" + ID, Amount);

		if (Unlocked)
		{
			if (CachedDataManager.Instance.LocalPlayerData.Unlocks.ContainsKey(ID))
			{
				CachedDataManager.Instance.LocalPlayerData.Unlocks[ID] = Amount;
			}
			else
			{
				CachedDataManager.Instance.LocalPlayerData.Unlocks.Add(ID, Amount);
			}
			CachedDataManager.Instance.SavePlayerData();
		}
    }

	private void SetID()
	{
		if (Type == Enums.UnlockType.Powerup)
		{
			_id = Type + "_" + PowerupType;
		}
		else if (Type == Enums.UnlockType.PlayerSkin)
		{
			_id = Type + "_" + PlayerSkinType;
		}
		else
		{
			_id = Type + "_" + LevelSkinType;
		}
	}
}

public class UnlockManager : MonoBehaviour
{
	public static UnlockManager Instance { get; private set; }
    public Enums.LevelSkinType CurrentLevelSkin;
    public Enums.PlayerSkinType CurrentPlayerSkin;

	public Enums.LevelSkinType ActiveLevelSkin
	{
		get { return _activeLevel; }
	}

	[SerializeField]
	private Unlockable[] _unlocks;

	private Enums.LevelSkinType _activeLevel;

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			//always use the first instance
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(gameObject); //persist between scenes
		}
	}

	private void OnEnable()
	{
		EventManager.OnLevelSkinChange += SetActiveLevel;
	}

	private void OnDisable()
	{
		EventManager.OnLevelSkinChange -= SetActiveLevel;
	}

    //set the active level skin
    private void SetActiveLevel(Enums.LevelSkinType levelType)
    {
        _activeLevel = levelType;
    }

	//gets the unlockable by id, for powerup or other unlockable (not skins)
	public Unlockable GetUnlockable(string id)
	{
		Unlockable unl = null;

		foreach (var unlock in _unlocks)
		{
			if (unlock.ID == id)
			{
				unl = unlock;
			}
		}

		return unl;
	}
	
	//use a powerup and reduce the amount of uses/time of it
	public void UsePowerup(Enums.PowerUpType powerupType)
	{
		foreach (var unlockable in _unlocks)
		{
			if (unlockable.Type == Enums.UnlockType.Powerup && unlockable.PowerupType == powerupType)
			{
				if (unlockable.Amount > 0)
				{
					unlockable.Amount--;
					unlockable.Save();
				}
			}
		}
	}

	//updates the unlocks from the service
	public void UpdateUnlocksFromServer()
	{
		//set everything as locked and zero out the amounts
		foreach (var unlockable in _unlocks)
		{
			unlockable.Unlocked = false;
			unlockable.Amount = 0;
		}
		
		//override default with anything in the player's unlockables
		foreach (var unlock in CachedDataManager.Instance.LocalPlayerData.Unlocks)
		{
			var unl = GetUnlockable(unlock.Key);
			if (unl == null)
			{
				continue;
			}
			unl.Unlocked = true;
			unl.Amount = unlock.Value;
		}

	}

	public void LoadAll()
	{
		foreach (var item in _unlocks)
		{
			item.Load();
		}

		//load skin values
        CurrentLevelSkin =
            (Enums.LevelSkinType)
			Enum.Parse(typeof(Enums.LevelSkinType), ObscuredPrefs.GetString("CurrentLevelSkin", "Frozen"), true);
        CurrentPlayerSkin =
            (Enums.PlayerSkinType)
			Enum.Parse(typeof(Enums.PlayerSkinType), ObscuredPrefs.GetString("CurrentPlayerSkin", "Classic"), true);
	}

	public void SaveAll()
	{
		foreach (var item in _unlocks)
		{
			item.Save();
		}
        ObscuredPrefs.SetString("CurrentLevelSkin", CurrentLevelSkin.ToString());
        ObscuredPrefs.SetString("CurrentPlayerSkin", CurrentPlayerSkin.ToString());
    }
}
