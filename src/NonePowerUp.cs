/*
 * Clears the player's core gameplay and removes itself as soon as it is equipped.
 */
using UnityEngine;

public class NonePowerUp : PowerUp {
    public override void OnEquip() {
        _player.ResetCoreGameplay(Enums.CoreGameplay.All);
		Destroy(gameObject);
    }
}
