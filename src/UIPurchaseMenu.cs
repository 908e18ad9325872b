/*
 * Gem store that slides in by playing two camera tweens forward and out by reversing them, with
 * MenuOpen tracking the state. It is in the popup queue only while open, and the static Instance
 * is whichever one ran Awake last.
 */
using UnityEngine;

public class UIPurchaseMenu : UIPopup
{
	[SerializeField] private GameObject _bundleFreeGems, _bundlePlayBBG;

	public static UIPurchaseMenu Instance { get; private set; }

	public TweenPosition UICameraTween, MainCameraTween;

    
	public GameObject FadeOut, FadeOutLower;
	public bool MenuOpen;

	/// <summary>
	/// Does not call the base Awake, so the store is not queued until OpenMenu.
	/// </summary>
	protected override void Awake()
	{
		Instance = this;

	}

	public static void TryCloseMenu()
	{
		if (Instance != null)
		{
			Instance.CloseMenu();
		}
	}

	public void ClickedGemsButton()
	{
		UpsightManager.CustomEvent("Clicked_" + UIButton.current.name, "Gems_Menu");
		if (!MenuOpen)
		{
			OpenMenu();
		}
		else
		{
			CloseMenu();
		}
	}

	public override bool ClosePopup()
	{
		// Returns whether it was open, so TryClosePopup reports false when the store was already
		// shut.
		bool wasOpened = MenuOpen;
		CloseMenu();
		return wasOpened;
	}

	#region Gemstore

	private void OpenMenu()
	{
		AddToQueue();
		FadeOut.SetActive(true);
		FadeOutLower.SetActive(true);
		UICameraTween.PlayForward();
		MainCameraTween.PlayForward();
		MenuOpen = true;
	}

	public void CloseMenu()
	{
		FadeOut.SetActive(false);
		FadeOutLower.SetActive(false);
		UICameraTween.PlayReverse();
		MainCameraTween.PlayReverse();
		MenuOpen = false;
		RemoveFromQueue();
	}

	#endregion
}
