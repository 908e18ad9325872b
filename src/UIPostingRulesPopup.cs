/*
 * Enabling advances the submit tutorial with the exit button as target; disabling ends it.
 */
using UnityEngine;

public class UIPostingRulesPopup : MonoBehaviour
{
	[SerializeField] private GameObject _exitButton;

	private void OnEnable()
	{
		if (EventManager.OnAdvanceSubmitTutorial != null)
		{
			EventManager.OnAdvanceSubmitTutorial(_exitButton, null, null);
		}
	}

	private void OnDisable()
	{
		if (EventManager.OnEndSubmitTutorial != null)
		{
			EventManager.OnEndSubmitTutorial();
		}
	}
}
