/*
 * Exposes whether an exit menu exists. Awake stores the instance, and Unity's null comparison
 * makes IsActive false once it is destroyed.
 */
using UnityEngine;

public class UIExitGameMenu : UIPopup
{
    private static UIExitGameMenu _instance;

    public static bool IsActive
    {
        get { return _instance != null; }
    }

    protected override void Awake()
    {
        base.Awake();

        _instance = this;
    }

	public void ExitGame()
	{
        Application.Quit();
	}
}
