/*
 * Fills a UILabel with the localized string for the chosen text key on Awake, and sets outlined
 * labels to an outline distance of 15.
 */
using UnityEngine;

public class SetLocalizedText : MonoBehaviour {
	[SerializeField]
	private Enums.TextKeys _textKey;

	[SerializeField]
	private UILabel _uiLabel;

	private void Awake() {
		int emoteDefaultSize = 15;

		// Falls back to a UILabel on the same object when none is assigned, and does nothing if
		// neither exists.
		_uiLabel = _uiLabel != null ? _uiLabel : GetComponent<UILabel>();
		if (_uiLabel != null) {
			_uiLabel.text = Language.Get(_textKey.ToString());

			if (_uiLabel.effectStyle == UILabel.Effect.Outline) {
				_uiLabel.effectDistance = new Vector2(emoteDefaultSize, emoteDefaultSize);
			}
		}
	}
}
