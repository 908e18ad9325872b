/*
 * Makes a goat animator copy the player's fall animation and keeps its skin matched to the current
 * player and level skins. While enabled, it also updates on skin-change events.
 */
using UnityEngine;

public class RandomWilFall : MonoBehaviour {

	[SerializeField] tk2dSpriteAnimator _playerAnimator;

	[SerializeField] PlayerSkinDisplayer _playerSkinDisplayer;
	
	[SerializeField] tk2dSpriteAnimator _goatAnimator;
	
	private void Start () {
		// Plays "FallBack" only when the player's current clip has that name; every other clip
		// maps to "Fall".
		if(_playerAnimator.CurrentClip.name == "FallBack"){
			_goatAnimator.Play("FallBack");
		}else{
			_goatAnimator.Play("Fall");
		}

		DisplayNewSkin(UnlockManager.Instance.CurrentPlayerSkin, UnlockManager.Instance.CurrentLevelSkin);
	}

	private void OnEnable(){
		EventManager.OnPlayerSkinChange += DisplayNewSkin;
	}

	private void OnDisable(){
		EventManager.OnPlayerSkinChange -= DisplayNewSkin;
	}

	private void DisplayNewSkin(Enums.PlayerSkinType type, Enums.LevelSkinType level){
		// Find is used as a loop: the predicate always returns false, so every skin is visited and
		// the match is applied as a side effect.
		_playerSkinDisplayer.PlayerSkins.Find(skin =>
		{
			if (skin.Type == type){
				LevelLibrary levelLibrary = skin.Levels.Find(l => l.Level == level);
				if(levelLibrary != null){
					tk2dSpriteAnimation skinLibrary = PlayerSkinDisplayer .GetSkinLibrary(levelLibrary.AnimationLibrary);
					if(skinLibrary != null){
						// The current clip name is saved and replayed, so the goat stays in the
						// same animation after the library swap.
						string currentClipName = _goatAnimator.CurrentClip.name;
						_goatAnimator.Library = PlayerSkinDisplayer.GetSkinLibrary(levelLibrary.AnimationLibrary);
						_goatAnimator.Play(currentClipName);
					}
				} 
			}
			return false;
		});

	}
	
}
