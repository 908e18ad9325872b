/*
 * Pulses the parent's scale until a power suit is activated. On click it spends one suit, counts
 * lifetime uses in obscured prefs to drive two achievements, and raises the player's equip event.
 * Awake starts GrowShrink, which reads the shared activate flag, so setting that flag ends the
 * pulse and restores the original scale. With no suits, or with a suit already active, the click
 * opens the purchase menu instead.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class PowerUpActivate : UIButtonBase
{
	[SerializeField] LocalPlayer _player;
	[SerializeField] GameObject _purchaseMenu;
	[SerializeField] AudioClip _activateSuit;
	[SerializeField] AnimationCurve _curve;
	
	public bool activate = false; // true if in use
	
	private Transform _transform;
	private Vector3 _originalScale;

	private int _powerSuitsUsed{ //The number of suits used at any point in time
		get{ return ObscuredPrefs.GetInt("PowerSuitsUsed"); }
		set{ ObscuredPrefs.SetInt("PowerSuitsUsed", value); }
	}//_powerSuitsUsed

	private void Awake()
	{
		_transform = transform.parent.transform;
		StartCoroutine(GrowShrink());
	}

	private IEnumerator GrowShrink()
	{
		float timer = 0f;
		float duration = 0.5f;
		float scaleAmount = 1.25f;
		_originalScale = _transform.localScale;
		// activate is read only between full cycles, and each half takes about duration seconds,
		// so a pulse can finish before the scale resets.
		while(!activate)
		{
			while(timer < 1f)
			{
				_transform.localScale = Vector3.Slerp(_originalScale, _originalScale * scaleAmount, _curve.Evaluate(timer));
				timer += Time.deltaTime / duration;
				yield return null;
			}
			while(timer > 0f)
			{
				_transform.localScale = Vector3.Slerp(_originalScale, _originalScale * scaleAmount, _curve.Evaluate(timer));
				timer -= Time.deltaTime / duration;
				yield return null;
			}
		}
		_transform.localScale = _originalScale;
	}

	// Evoke powerup
	public override void ClickEvent()
	{
		// Make sure it's not in use yet and we have enough powerups
		if(Interface.Instance.PowerSuitCount > 0 && !activate)
		{
			FlurryCombo.Instance.LogEvent("Use_Power_Suit");
			UpsightManager.CustomEvent("Use_Power_Suit", "Power_Up_Menu", null, null, null);
			Interface.Instance.UsedPowerSuit = true;

			_powerSuitsUsed++;

			// The third use unlocks the first achievement and the tenth unlocks the second; every
			// later use repeats these unlock calls.
			if(_powerSuitsUsed >= 3)
				SocialMediaManager.Instance.UnlockAchievement(Achievement.Motorgoated, true);
			if(_powerSuitsUsed >= 10)
				SocialMediaManager.Instance.UnlockAchievement(Achievement.LosingYourWool, true);

			// Percent progress comes from the running count: 2 uses give 66.7 and 20. Float
			// division keeps the fraction, and the values pass 100 after the thresholds.
			SocialMediaManager.Instance.IncrementAchievement(Achievement.Motorgoated, 1, 100f*(_powerSuitsUsed/3f));
			SocialMediaManager.Instance.IncrementAchievement(Achievement.LosingYourWool, 1, 100f*(_powerSuitsUsed/10f));

			Interface.Instance.PowerSuitCount--;
			// Play powerup sound
			SoundManager.Instance.Play(_activateSuit, false);
			// Set activate to true
			activate = true;

			//Set off the OnEquipPowerUp event
			if(_player.OnEquipPowerUp != null)
			{
				_player.OnEquipPowerUp(Enums.PowerUpType.Bear);
			}
		}else	// Display the menu to purchase
		{
			FlurryCombo.Instance.LogEvent("PowerUp_Menu_Show");
			UpsightManager.CustomEvent("Show", "Power_Up_Menu", null, null, null);
			_purchaseMenu.SetActive(true);
		}
	}
}
