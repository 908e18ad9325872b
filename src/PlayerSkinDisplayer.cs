/*
 * Swaps the player sprite animator's library to match the selected player skin and level skin. A
 * local player follows the global skin-change events from Start until OnDisable, while a ghost
 * player is set once from its own stored skins. Each change finds a matching PlayerSkin and
 * LevelLibrary entry, loads that prefab from Resources, and restarts the current clip name on the
 * new library.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSkinDisplayer : MonoBehaviour 
{

    #region Public properties for Interface

    public List<PlayerSkin> PlayerSkins
    {
        get { return _playerSkins; }
    }

    #endregion

    #region Exposed internal properties...

    [SerializeField]
    private List<PlayerSkin> _playerSkins;

    [SerializeField]
    private tk2dSpriteAnimator _goatAnimator;

    [SerializeField]
    private Player _player;

    #endregion

    #region Private consts

    /// <summary>
    /// Path prefix inside Resources. Library names from LevelLibrary are appended directly.
    /// </summary>
    private static string ANIMATION_LIBRARY_FOLDER = "AnimationLibraries/";

    #endregion

    #region Unity closed functions...

    /// <summary>
    /// A local player subscribes first, then shows the current skins at once. A ghost is never
    /// subscribed, so it keeps the skin it started with.
    /// </summary>
    private void Start()
    {
        if (_player.Type == PlayerType.Local)
        {
            EventManager.OnPlayerSkinChange += DisplayNewSkin;
            EventManager.OnLevelSkinChange += OnLevelChanged;
            DisplayNewSkin(UnlockManager.Instance.CurrentPlayerSkin, UnlockManager.Instance.CurrentLevelSkin);
        }

        if (_player.Type == PlayerType.Ghost)
        {
            GhostPlayer gp = _player as GhostPlayer;
            DisplayNewSkin(gp.PlayerSkin, gp.LevelSkin);
        }
    }

    /// <summary>
    /// Unsubscribes only what Start subscribed. Start runs once, so re-enabling does not subscribe
    /// again.
    /// </summary>
    private void OnDisable()
    {
        if (_player.Type == PlayerType.Local)
        {
            EventManager.OnPlayerSkinChange -= DisplayNewSkin;
            EventManager.OnLevelSkinChange -= OnLevelChanged;
        }
    }

    /// <summary>
    /// The event argument is ignored. Both skins are read again from UnlockManager.
    /// </summary>
    private void OnLevelChanged(Enums.LevelSkinType levelType)
    {
        DisplayNewSkin(UnlockManager.Instance.CurrentPlayerSkin, UnlockManager.Instance.CurrentLevelSkin);
    }

    /// <summary>
    /// Keeps the current clip name so the same animation continues on the new library. If loading
    /// fails, the animator is left as it was, and unused assets are unloaded in both cases.
    /// </summary>
    private void LoadSkin(string resourceName)
    {
        tk2dSpriteAnimation library = GetSkinLibrary(resourceName);
        if (library != null)
        {
            string clipName = _goatAnimator.CurrentClip.name;
            _goatAnimator.Library = library;
            _goatAnimator.Play(clipName);
        }

        Resources.UnloadUnusedAssets();
    }

    #endregion

    #region Core functionality...

    /// <summary>
    /// Find is used for its side effect. It stops at the first skin of the requested type that has
    /// the requested level, and loads nothing when no entry matches.
    /// </summary>
    private void DisplayNewSkin(Enums.PlayerSkinType type, Enums.LevelSkinType level)
    {
        _playerSkins.Find(skin =>
        {
            if (skin.Type == type)
            {
                LevelLibrary set = skin.Levels.Find(l => l.Level == level);
                if (set != null)
                {
                    LoadSkin(set.AnimationLibrary);
                    return true;
                }
            }

            return false;
        });
    }

    /// <summary>
    /// Returns null when the prefab is missing or has no tk2dSpriteAnimation component.
    /// </summary>
    public static tk2dSpriteAnimation GetSkinLibrary(string resourceName)
    {
        GameObject resource = Resources.Load(ANIMATION_LIBRARY_FOLDER + resourceName) as GameObject;

        if (resource != null)
        {
            return resource.GetComponent<tk2dSpriteAnimation>();
        }

        return null;
    }

    #endregion
}

[System.Serializable]
public class PlayerSkin
{
    public string Description;

    public Enums.PlayerSkinType Type;

    public List<LevelLibrary> Levels;
}

[System.Serializable]
public class LevelLibrary
{
    public Enums.LevelSkinType Level;

    public string AnimationLibrary;
}
