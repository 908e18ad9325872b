/*
 * Replaces the base trigger handling for the first spike with a simpler rule that reacts only to a
 * running local player.
 */
using UnityEngine;

public class FirstSpike : DeadlyObstacle
{
	/// <summary>
	/// With the Bear power-up, the spike's trigger is switched off and the hit is reported. With no
	/// power-up, the cause of death is recorded, the hit is reported and an achievement is
	/// unlocked. Any other power-up or player state does nothing.
	/// </summary>
	public override void OnTriggerEnter2D(Collider2D other)
	{
		if (ObstacleDeathType == DeathType.DoNothing)
		{
			return;
		}
		LocalPlayer player = other.GetComponent<LocalPlayer>();
		if (player != null)
		{
			switch (player.CurrentPlayerState)
			{
			case Enums.PlayerState.Running:
				switch (player.CurrentPowerUp)
				{
				case Enums.PowerUpType.Bear:
					GetComponent<Collider2D>().enabled = false;
					player.OnHitObstacle(this);
					break;
				case Enums.PowerUpType.None:
					DetermineCauseOfDeath(player);
					player.OnHitObstacle(this);
					SocialMediaManager.Instance.UnlockAchievement(Achievement.YoureGoingToGoFarKid);
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Hides the base method of the same name. Unlike the base, it stores the names unchanged with
	/// a fixed spike_floor cause.
	/// </summary>
	private void DetermineCauseOfDeath(LocalPlayer player)
	{
		if (!player.IsDead)
		{
			Player.DeathComponent[0] = transform.root.name;
			Player.DeathComponent[1] = name;
			Player.CauseOfDeath = "spike_floor";
		}
	}
}
