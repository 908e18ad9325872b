/*
 * Button that deactivates its own object in Awake; its click handler and leaderboard loader have
 * empty bodies.
 */
using UnityEngine;

public class GameCenterLogin : UIButtonBase 
{

	// Use this for initialization
	void Awake () 
    {
        this.gameObject.SetActive(false);
	}
	
    public override void ClickEvent()
    {
        
    }

    private void LoadLocalLeaderboard()
    {
        
    }
}
