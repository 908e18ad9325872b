using UnityEngine;
using System.Collections;

public class DailyRewardButton : UIButtonBase
{
	// Instance variables
	private Rewards _myRewards;                  // The rewards amount (gems or power up)
	// Reference to game objects that were passed in
	private GameObject _checkMark;               // Shows up for rewarded days
	private GameObject _closeButton;             // Closes the daily reward menu
	private GameObject _gemBurst;                // The particle system to burst when receiving a gem reward
	private GameObject _goatBurst;               // The particle system to burst when receiving a power up reward
	private GameObject _anchoredParent;          // Parent to pop up reward to
	private GameObject _rewardText;              // The text representing reward amount
	private GameObject _sparkle;                  // The sparkle game object that loops around the current week/day
	private AudioClip _click;                    // The click sound that is dependent on reward type
	private tk2dSprite _glow;                    // The sprite to be glowing around current day
	private Color transparent;	             // The transparent version of the glow color
	private Vector3 _checkMarkLocalPlacement =   // Where to put the check mark
		new Vector3(-0.15f, -0.7f, -0.5f);
	private Vector3 _bigRewardLocalPlacement =   // Where to place the popped up reward
		new Vector3(0, 1.5f, -0.2f);
	private float _bigRewardScaleAmount = 2f;    // How big to make popped up reward compared to orginal

	private void Awake() 
	{
		_glow = transform.GetChild(1).gameObject.GetComponent<tk2dSprite>();
	}

	// Glows the sprite on this script, fading in and back out
	private IEnumerator Glow()
	{
		float timer = 0f;
		float duration = 0.5f;
		transparent = _glow.color;
		Color translucent = new Color(transparent.r, transparent.g, transparent.b, 0.6f);
		while(true)
		{
			while(timer < 1f)
			{
				_glow.color = Colorx.Slerp(transparent, translucent, timer);
				timer += Time.deltaTime / duration;
				yield return null;
			}
			while(timer > 0f)
			{
				_glow.color = Colorx.Slerp(transparent, translucent, timer);
				timer -= Time.deltaTime / duration;
				yield return null;
			}
		}
	}

	public override void ClickEvent()
	{
	}

	public void SetImportantObjects(GameObject anchoredParent, GameObject checkMark, GameObject closeButton, GameObject gemBurst, GameObject goatBurst, GameObject rewardText, GameObject sparkle, Rewards myRewards, AudioClip click)
	{
		_anchoredParent = anchoredParent;
		_checkMark = checkMark;
		_closeButton = closeButton;
		_gemBurst = gemBurst;
		_goatBurst = goatBurst;
		_rewardText = rewardText;
		_sparkle = sparkle;
		_myRewards = myRewards;
		_click = click;
	}

	/* 
	 * Pops up the reward for the day in the middle of the menu, with a central particle system
	 * and plays a reward noise
	 */
	public IEnumerator GetDailyReward()
	{
		yield return null;
		while(ZoomTransitioner.Instance.Zooming)
			yield return null;
		StopCoroutine("Glow");
		_glow.color = transparent;
		Interface.Instance.CollectedDailyReward = true;
		GetComponent<Collider>().enabled = false;
		
		// Play all of the sounds
		SoundManager.Instance.Play(_click, false);
		
		/* Create a big reward to pop up */
		GameObject bigReward = Instantiate(transform.GetChild(0).gameObject) as GameObject;
		Transform bigTrans = bigReward.transform;
		Transform anchorTrans = _anchoredParent.transform;
		bigTrans.parent = anchorTrans;
		bigTrans.localPosition = _bigRewardLocalPlacement;
		bigTrans.localScale *= _bigRewardScaleAmount;
		bigTrans.localScale *= anchorTrans.localScale.x;
		
		/* Pop up the reward text */
		_rewardText.GetComponent<tk2dTextMesh>().text = "x " + (_myRewards.Gems > 0 ? _myRewards.Gems.ToString() : _myRewards.Powerup.ToString());
		_rewardText.SetActive(true);
		
		/* Pop up the sparkle behind the big reward */
		GameObject sparkleClone = Instantiate(_sparkle) as GameObject;
		sparkleClone.transform.parent = anchorTrans;
		sparkleClone.transform.localPosition = new Vector3(0, 1.1f, -0.3f);
		sparkleClone.transform.localScale *= anchorTrans.localScale.x;
		
		/* Pop up the check mark over the current day */
		GameObject checkClone = Instantiate(_checkMark) as GameObject;
		checkClone.transform.parent = transform;
		checkClone.transform.localPosition = _checkMarkLocalPlacement;
		checkClone.transform.localScale *= anchorTrans.localScale.x;
		
		/* Add to the player's attributes */
		Interface.Instance.GemScore += _myRewards.Gems;
		Interface.Instance.PowerSuitCount += _myRewards.Powerup;
		
		/* Instantiate the proper reward burst */
		GameObject partClone = Instantiate(_myRewards.Gems > 0 ? _gemBurst : _goatBurst
			, new Vector3(bigReward.transform.position.x, bigReward.transform.position.y
			, gameObject.transform.position.z - 1f), Quaternion.identity) as GameObject;
		
		// Emit the particles
		ParticleSystem prt = partClone.GetComponent<ParticleSystem>();
		prt.Emit(_myRewards.Gems > 0 ? _myRewards.Gems : _myRewards.Powerup * 40);
		
		/* Wait until the particle system is done before destroying it */
		float wait = prt.startLifetime;
		yield return new WaitForSeconds(wait);
		Destroy(partClone);
		_closeButton.SetActive(true);
	}
}
