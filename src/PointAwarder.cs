/*
 * Awards a jump-over point once per obstacle. The first entry while not spent asks the local
 * player for a point, raises the jump-over event and shows feedback by night role. It then marks
 * itself spent until Reset. It expects a DeadlyObstacle on its parent, whose PlayDeathAnimation
 * reads IsSpent. The pulse sprite shown as feedback is hidden again by the animator's completion
 * event.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(tk2dSpriteAnimator))]
public class PointAwarder : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite _spikeSprite;

	[SerializeField]
	private tk2dSprite _pulseSprite;

	[SerializeField]
	private tk2dSpriteAnimator _pulseAnim;

	[SerializeField]
	private ParticleSystem _bloodSpurt;

	[SerializeField]
	private JumpOverOptions[] _jumpOverOptions;

	private Color _origColor;

	private DeadlyObstacle _obstacle;

	/// <summary>
	/// Shared by every instance; set at any entry while not spent, even one that awards nothing.
	/// </summary>
	public static Vector3 CurrentPosition { get; private set; }

	public bool IsSpent { get; set; }

	private void Awake()
	{
		_pulseSprite.GetComponent<Renderer>().enabled = false;
		_pulseAnim.AnimationCompleted += OnClipEnd;
	}

	private void PlayPulseAnimation(Color pulseColor = default(Color))
	{
		_pulseSprite.GetComponent<Renderer>().enabled = true;
		_pulseSprite.color = pulseColor;
		_pulseAnim.Play();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!IsSpent)
		{
			// Captured at each entry before tinting, so Reset restores the color seen at the
			// latest entry.
			_origColor = _spikeSprite.color;
			CurrentPosition = transform.position;
			_obstacle = transform.parent.GetComponent<DeadlyObstacle>();
			if (_obstacle != null)
			{
				LocalPlayer localPlayer = other.gameObject.GetComponent<LocalPlayer>();
				PointComboLevel pointComboLevel = null;
				// No point is given when AwardPoint returns null or the PowerBall power-up is
				// active.
				if (localPlayer != null && CanCollectPoint() && (pointComboLevel = localPlayer.AwardPoint()) != null)
				{
					if (EventManager.OnJumpOverSpike != null)
					{
						EventManager.OnJumpOverSpike(pointComboLevel, _obstacle);
					}
					switch (_obstacle.Night)
					{
					case NightType.None:
						if (_obstacle.ObstacleDeathType == DeathType.Missile)
						{
							// A missile's Night stays None, so a missile passed while the moon is
							// out is handled here and gives an extra point. Missiles are tinted
							// grey instead of pulsing.
							if (DayTimeTracker.Instance.MoonIsOut())
							{
								localPlayer.AwardPoint();
							}
							_spikeSprite.color = new Color32(175, 175, 175, 255);
						}
						else
						{
							PlayPulseAnimation(pointComboLevel.Color);
							_spikeSprite.color = pointComboLevel.Color;
						}
						if (pointComboLevel.Level > 5)
						{
							SocialMediaManager.Instance.UnlockAchievement(Achievement.WhateverFloatsYourGoat);
						}
						break;
					case NightType.Single:
						_obstacle.Anim.Play("Night/Spike/Pass");
						PlayJumpOverOptions();
						break;
					case NightType.DoubleRight:
						_obstacle.Anim.Play("Night/DoubleRight/Pass");
						PlayJumpOverOptions();
						break;
					}
					// Marked spent only after a point was actually awarded, so a failed attempt
					// lets a later entry try again.
					IsSpent = true;
				}
			}
		}
	}

	private bool CanCollectPoint()
	{
		return LocalPlayer.Instance.CurrentPowerUp != Enums.PowerUpType.PowerBall;
	}

	private void OnClipEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		_pulseSprite.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Reopens the awarder for another point and restores the tint captured at the last entry.
	/// </summary>
	public void Reset()
	{
		IsSpent = false;
		_spikeSprite.color = _origColor;
		_pulseSprite.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Logs an error when no option matches the active level skin.
	/// </summary>
	private void PlayJumpOverOptions()
	{
		JumpOverOptions jumpOverOptions = SelectJumpOverOptions(UnlockManager.Instance.ActiveLevelSkin);
		if (jumpOverOptions != null)
		{
			if (jumpOverOptions.UsesParticles)
			{
				_bloodSpurt.Play();
			}
		}
		else
		{
			Debug.LogError("Couldn't find option");
		}
	}

	/// <summary>
	/// Returns the first entry that either lists the level or has no levels at all, so an empty
	/// entry acts as a catch-all and order matters. For example, a catch-all placed first wins over
	/// every later, more specific entry.
	/// </summary>
	private JumpOverOptions SelectJumpOverOptions(Enums.LevelSkinType level)
	{
		foreach (JumpOverOptions jumpOverOptions in _jumpOverOptions)
		{
			if (jumpOverOptions.Levels != null && jumpOverOptions.Levels.Length > 0)
			{
				foreach (Enums.LevelSkinType levelSkinType in jumpOverOptions.Levels)
				{
					if (levelSkinType == level)
					{
						return jumpOverOptions;
					}
				}
			}
			else
			{
				return jumpOverOptions;
			}
		}
		return null;
	}
}
