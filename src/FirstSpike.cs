using UnityEngine;

public class FirstSpike : DeadlyObstacle
{
	public override void OnTriggerEnter2D(Collider2D other)
	{
		if (ObstacleDeathType == DeathType.DoNothing)
		{
			return;
		}
		LocalPlayer component;
		if ((bool)(component = other.GetComponent<LocalPlayer>()))
		{
			switch (component.CurrentPlayerState)
			{
			case Enums.PlayerState.Running:
				switch (component.CurrentPowerUp)
				{
				case Enums.PowerUpType.Bear:
					GetComponent<Collider2D>().enabled = false;
					component.OnHitObstacle(this);
					break;
				case Enums.PowerUpType.None:
					DetermineCauseOfDeath(component);
					component.OnHitObstacle(this);
					SocialMediaManager.Instance.UnlockAchievement(Achievement.YoureGoingToGoFarKid);
					break;
				}
				break;
			}
		}
	}

	private void DetermineCauseOfDeath(LocalPlayer player)
	{
		if (!player.IsDead)
		{
			string causeOfDeath = "spike_floor";
			string name = base.transform.root.name;
			Player.DeathComponent[0] = name;
			Player.DeathComponent[1] = base.name;
			Player.CauseOfDeath = causeOfDeath;
		}
	}
}
