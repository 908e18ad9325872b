/*
 * Power-up whose death handlers spawn a separate bear object at the goat's position, which plays
 * the scripted death through BearDeath. One frame later the handler passes the real death on to
 * the player's handler, announces the power-up as used and destroys itself. Each handler first
 * raises OnEquipPowerUp with PowerBall.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BearPowerUp : PowerUp {
	[SerializeField] private GameObject _wilPrefab;
	/// <summary>
	/// Ghost players get the bear's alpha multiplied by this, so 1.0 becomes 0.3.
	/// </summary>
	private float _transparencyFactor = 0.3f;
	
	public BearPowerUp() {
	}

	public override void OnHitObstacle(DeadlyObstacle obstacle) {
		if(_player.OnEquipPowerUp != null) { _player.OnEquipPowerUp(Enums.PowerUpType.PowerBall); }

		GameObject bear = (GameObject)Instantiate(_wilPrefab, _components.goatTransform.position, Quaternion.identity);
		CheckSetGhostAlpha(bear);
		BearDeath wilDeath = bear.GetComponent<BearDeath>();

		wilDeath.WilDeath(_player.DeathInfos, _player.CurrentMovement, CurrentPlayersSkin(), obstacle.ObstacleDeathType, obstacle);

		StartCoroutine(WaitAndCallEvent(obstacle.ObstacleDeathType, obstacle));
	}

	public override void OnFall() {
		if(_player.OnEquipPowerUp != null) { _player.OnEquipPowerUp(Enums.PowerUpType.PowerBall); }

		GameObject bear = (GameObject)Instantiate(_wilPrefab, _components.goatTransform.position, Quaternion.identity);
		CheckSetGhostAlpha(bear);
		BearDeath wilDeath = bear.GetComponent<BearDeath>();

		wilDeath.WilDeath(_player.DeathInfos, _player.CurrentMovement, CurrentPlayersSkin(), DeathType.KillFall);

		StartCoroutine(WaitAndCallEvent(DeathType.KillFall));
	}

	/// <summary>
	/// The bear plays a KillStop death, which BearDeath may reclassify, while the deferred event
	/// uses KillSmackWall so that it is routed to the player's OnStuck.
	/// </summary>
	public override void OnStuck() {
		if(_player.OnEquipPowerUp != null) { _player.OnEquipPowerUp(Enums.PowerUpType.PowerBall); }

		GameObject bear = (GameObject)Instantiate(_wilPrefab, _components.goatTransform.position, Quaternion.identity);
		CheckSetGhostAlpha(bear);
		BearDeath wilDeath = bear.GetComponent<BearDeath>();

		wilDeath.WilDeath(_player.DeathInfos, _player.CurrentMovement, CurrentPlayersSkin(), DeathType.KillStop);

		StartCoroutine(WaitAndCallEvent(DeathType.KillSmackWall));
	}

	public override void OnStartGame() {
		 _components.powerUpAnimator.Play("Bear/Run");
	}

	private void CheckSetGhostAlpha(GameObject bear) {
		if(_player.Type == PlayerType.Ghost) {
			tk2dSprite renderer = bear.GetComponentInChildren<tk2dSprite>();
			Color col = renderer.color;
			col.a *= _transparencyFactor;
			renderer.color = col;
		}
	}

	/// <summary>
	/// Ghost players carry their own skin; any other player uses the skin currently selected in
	/// UnlockManager.
	/// </summary>
	private Enums.PlayerSkinType CurrentPlayersSkin() {
		Enums.PlayerSkinType currentSkin;

		if(_player.Type == PlayerType.Ghost) {
			GhostPlayer gplayer = _player as GhostPlayer;
			currentSkin = gplayer.PlayerSkin;
		} else {
			currentSkin = UnlockManager.Instance.CurrentPlayerSkin;
		}

		return currentSkin;
	}

	/// <summary>
	/// Waits one frame, then maps the type to a player handler: KillFall goes to OnFall, the two
	/// smack-wall types go to OnStuck, and anything else goes to OnHitObstacle with the obstacle.
	/// </summary>
	private IEnumerator WaitAndCallEvent(DeathType type, DeadlyObstacle obstacle = null) {
		yield return null;

		switch(type) {
			case DeathType.KillFall:
				_player.OnFall();
				break;
			case DeathType.KillSmackWall:
			case DeathType.KillJumpSmackWall:
				_player.OnStuck();
				break;
			default:
				_player.OnHitObstacle(obstacle);
				break;
		}

		if(_player.OnUsedPowerUp != null) { _player.OnUsedPowerUp(Type); }
		Destroy(gameObject);
	}
}
