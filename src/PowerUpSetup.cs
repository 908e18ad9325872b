/*
 * Inspector data for one power-up type, plus the steps that equip it. These spawn its handler
 * prefab under the power-up transform and hand it the player, pick the power-up sprite or
 * animation, adjust the goat's animations, play an equip effect, and set both transforms from
 * templates or reset them.
 */
using UnityEngine;

[System.Serializable]
public class PowerUpSetup {
	public string Description;
	public Enums.PowerUpType Type;

	public GameObject PowerUpEventHandler;

	public tk2dSpriteCollectionData SpriteCollection;
	public string SpriteName;

	public string PowerUpAnimation;
	public string GoatIdleAnimation;
	public string GoatRunAnimation;
	public string GoatJumpAnimation;

	public Transform PowerUpTransform;
	public Transform GoatTransform;

	public GameObject OnEquipEffect;

	public void Init(Player player, Transform powerUp, Transform goat, ref GameObject currentPowerUp, tk2dSpriteAnimation animationLibrary) {
		// The power-up renderer is hidden for the None type.
		powerUp.GetComponent<Renderer>().enabled = Type != Enums.PowerUpType.None;

		if(Interface.Instance.CurrentGameState == Enums.GameState.Dead || Interface.Instance.CurrentGameState == Enums.GameState.ShoppingTutorial) { // don't destroy if our movement restarts due to continue
			if(currentPowerUp != null) {
				Object.Destroy(currentPowerUp);
			}
		}

		currentPowerUp = (GameObject)GameObject.Instantiate(PowerUpEventHandler);

		PowerUp data = currentPowerUp.GetComponent<PowerUp>();
		data.transform.parent = powerUp;
		// Init wires the handler's hooks into the player and plays its equip sound.
		data.Init(player);

		if(SpriteCollection != null) { // set by inspector
			powerUp.GetComponent<tk2dSprite>().SetSprite(SpriteCollection, SpriteName);
		} else if(animationLibrary != null && Type != Enums.PowerUpType.None) { // loaded from skin
			tk2dSpriteAnimator anim = powerUp.GetComponent<tk2dSpriteAnimator>();
			anim.Library = animationLibrary;
			// Resetting the frame before Play starts the new animation from its first frame.
			anim.StopAndResetFrame();
			anim.Play(PowerUpAnimation);
		}

		// handle goat animation (should only need to do the idle animation)
		if(!string.IsNullOrEmpty(GoatIdleAnimation) && player.CurrentPlayerState == Enums.PlayerState.Idle) {
			tk2dSpriteAnimator goatAnim = goat.GetComponent<tk2dSpriteAnimator>();
			goatAnim.StopAndResetFrame();
			goatAnim.Play(GoatIdleAnimation);
		}

		// handle changing jump and run animations
		if(!string.IsNullOrEmpty(GoatJumpAnimation)) {
			// Empty names leave the player's current jump or run animation in place.
			player.JumpAnimation = GoatJumpAnimation;
		}
		if(!string.IsNullOrEmpty(GoatRunAnimation)) {
			player.RunAnimation = GoatRunAnimation;
		}

		if(OnEquipEffect != null) {
			GameObject particleSystem = (GameObject)GameObject.Instantiate(OnEquipEffect);
			// The effect sits at the goat but is shifted in z by minus the camera's
			// ControlForZFlip z.
			particleSystem.transform.position = new Vector3(goat.position.x, goat.position.y, goat.position.z - CameraRunnerScript.Instance.ControlForZFlip.z);
			particleSystem.GetComponent<ParticleSystem>().Play();
		}

		// it is important this be done after we play the goat's idle animation
		if(PowerUpTransform != null) {
			// The template's world position, scaled by ControlForZFlip, becomes the local
			// position; without a template, the transform is reset to identity values.
			powerUp.localPosition = Vector3.Scale(PowerUpTransform.position, CameraRunnerScript.Instance.ControlForZFlip);
			powerUp.localRotation = PowerUpTransform.rotation;
			powerUp.localScale = PowerUpTransform.localScale;
		} else {
			powerUp.localPosition = Vector3.zero;
			powerUp.localRotation = Quaternion.Euler(Vector3.zero);
			powerUp.localScale = Vector3.one;
		}

		if(GoatTransform != null) {
			// Unlike the power-up, the goat's template position is used without scaling by
			// ControlForZFlip.
			goat.localPosition = GoatTransform.position;
			goat.localRotation = GoatTransform.rotation;
			goat.localScale = GoatTransform.localScale;
		} else {
			goat.localPosition = Vector3.zero;
			goat.localRotation = Quaternion.Euler(Vector3.zero);
			goat.localScale = Vector3.one;
		}
	}
}
