/*
 * Listens to the player's OnEquipPowerUp while enabled and, for each announced type, sets up the
 * matching PowerUpSetup with an animation library chosen by the player's skin. The current handler
 * object is kept in _currentPowerUp and passed by reference so that a setup can replace it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpInitializer : MonoBehaviour
{

	private static string ANIMATION_LIBRARY_FOLDER = "Powerups/";

	[SerializeField]
	private Player _player;
	[SerializeField]
	private List<PowerUpSetup> _powerUps;
	[SerializeField]
	private Transform _goatTransform;
	private GameObject _currentPowerUp;

	public static readonly Dictionary<Enums.PlayerSkinType, string> PowerupSkinMapping = new Dictionary<Enums.PlayerSkinType, string> {
		{ Enums.PlayerSkinType.Classic, "PowerUps_Anims_Trump" },
		{ Enums.PlayerSkinType.Cow, "PowerUps_Anims_Default" },
		{ Enums.PlayerSkinType.Elsa, "PowerUps_Anims_Trump" },
		{ Enums.PlayerSkinType.Pony, "PowerUps_Anims_Default" },
		{ Enums.PlayerSkinType.JackBlonde, "PowerUps_Anims_Default" },
		{ Enums.PlayerSkinType.JackBrown, "PowerUps_Anims_Gelsa" },
		{ Enums.PlayerSkinType.FlappyBird, "PowerUps_Anims_Default" },
		{ Enums.PlayerSkinType.Mario, "PowerUps_Anims_Gario" },
		{ Enums.PlayerSkinType.Batman, "PowerUps_Anims_GoatMan" },
		{ Enums.PlayerSkinType.Flash, "PowerUps_Anims_Default" },
		{ Enums.PlayerSkinType.UltraCow, "PowerUps_Anims_Default" },
		{ Enums.PlayerSkinType.Wil, "PowerUps_Anims_Trump" },
		{ Enums.PlayerSkinType.SailorMoon, "PowerUps_Anims_Goon" },
		{ Enums.PlayerSkinType.Richy, "PowerUps_Anims_Richy" },
	};

	private void OnEnable() {
		_player.OnEquipPowerUp += ShowPowerUp;
	}

	private void OnDisable() {
		_player.OnEquipPowerUp -= ShowPowerUp;
	}

	public void ShowPowerUp(Enums.PowerUpType powerUp) {
		foreach(PowerUpSetup set in _powerUps) {
			Enums.PlayerSkinType currentSkin;

			if(_player.Type == PlayerType.Ghost) {
				currentSkin = ((GhostPlayer)_player).PlayerSkin;
			} else {
				currentSkin = UnlockManager.Instance.CurrentPlayerSkin;
			}

			// The first setup with the requested type is used. If the skin has no entry in the
			// mapping, nothing is set up, because every later match fails the same skin check.
			if(set.Type == powerUp && PowerupSkinMapping.ContainsKey(currentSkin)) {
				set.Init(_player, transform, _goatTransform, ref _currentPowerUp, GetSkinLibrary(PowerupSkinMapping[currentSkin]));
				return;
			}
		}
	}

	/// <summary>
	/// Loads a prefab from the Powerups/ resources folder and returns its tk2dSpriteAnimation; a
	/// missing asset gives null, which PowerUpSetup treats as no library.
	/// </summary>
	public static tk2dSpriteAnimation GetSkinLibrary(string resourceName) {
		GameObject asset = Resources.Load(ANIMATION_LIBRARY_FOLDER + resourceName) as GameObject;
		if(asset != null) {
			return asset.GetComponent<tk2dSpriteAnimation>();
		}
		return null;
	}
}
