/*
 * Starts a run when the start area is clicked. It picks the game state, hides the listed UI and
 * both backgrounds, tells the camera to follow, and parents the background to the camera. It then
 * logs begin and comparison events built from the current level skin, player skin and power-up.
 */
using UnityEngine;

public class StartCollider : MonoBehaviour {
    public GameObject[] HiddenUI;

    public Transform Background;

    public GameObject bg1;
    public GameObject bg2;


    public void ClickedStartCollider()
    {
        // Only a New game changes state. The tutorial plays when TotalRuns is exactly 1; any other
        // count goes straight into the session.
        if (Interface.Instance.CurrentGameState == Enums.GameState.New)
        {
            int gamesPlayed = Interface.Instance.TotalRuns;
            if (gamesPlayed == 1)
            {
                Interface.Instance.CurrentGameState = Enums.GameState.JumpTutorial;
            }
            else
            {
                Interface.Instance.CurrentGameState = Enums.GameState.InSession;
            }
        }

        HideUI();

        bg1.SetActive(false);
        bg2.SetActive(false);

        CameraRunnerScript.Instance.Follow = true;
        // Reparenting makes the background move with the following camera.
        Background.parent = Camera.main.transform;
        LogUpsightBegin();
    }

    /// <summary>
    /// Each event is also sent to Flurry. An unmapped enum value gives an empty label, and
    /// UpsightManager then refuses that event with an error, because st1 or the test name would be
    /// empty.
    /// </summary>
    private void LogUpsightBegin()
    {
        string st1 = GetSt1();
        string st2 = GetSt2();
        string st3 = GetSt3();

        UpsightManager.CustomEvent("Begin", st1, null, st2, st3, true);
        UpsightManager.CustomEvent(st1, "Comparison", null, "Level", null, true);
        UpsightManager.CustomEvent(st2, "Comparison", null, "PlayerSkin", null, true);
        UpsightManager.CustomEvent(st3, "Comparison", null, "PowerUp", null, true);
    }

    string GetSt1()
    {
        switch(UnlockManager.Instance.CurrentLevelSkin)
        {
            case Enums.LevelSkinType.Classic: return "Classic";
            case Enums.LevelSkinType.Frozen: return "Froozen";
            case Enums.LevelSkinType.Jungle: return "WildLife";
            default: return string.Empty;
        }
    }

    string GetSt2()
    {
        switch (UnlockManager.Instance.CurrentPlayerSkin)
        {
            case Enums.PlayerSkinType.Classic: return "Mounty";
            case Enums.PlayerSkinType.FlappyBird: return "Gappy";
                case Enums.PlayerSkinType.Elsa: return "Gelsa";
                case Enums.PlayerSkinType.Mario: return "Gario";
                case Enums.PlayerSkinType.JackBlonde: return "Jack_Johnson";
                case  Enums.PlayerSkinType.JackBrown: return "Jack_Galinsky";
                case  Enums.PlayerSkinType.Pony: return "Gony";
            default: return string.Empty;
        }
    }

    string GetSt3()
    {
        switch(LocalPlayer.Instance.CurrentPowerUp)
        {
            case Enums.PowerUpType.Bear: return "Buddy";
            case Enums.PowerUpType.Buster: return "Vacuum";
            case Enums.PowerUpType.PrincessFloat: return "Floaty";
            default: return string.Empty;
        }
    }

    private void HideUI()
    {
        foreach(GameObject ui in HiddenUI)
        {
            ui.SetActive(false);
        }

    }


}
