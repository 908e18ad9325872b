/*
 * Holds the data recorded for one run: score, session time, the chosen skins and power-up, the
 * seed, jump positions, power-up press and release positions, and the death position.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameRunData
{
	private int _score;
	public int Score
	{
		get { return _score; }
		// Negative values are clamped, e.g. setting -5 stores 0.
		set
        {
			if(value >= 0)
				this._score = value;
			else
				this._score = 0;
		}
	}

	public float SessionTime;
	public Enums.LevelSkinType LevelSkin;
	public Enums.PlayerSkinType PlayerSkin;
	public Enums.PowerUpType PowerUp;
    public int Seed;

    public List<float> Jumps = new List<float>();
    public float PowerUpPress = -1000f;
    public float PowerUpRelease = -1000f;
	
	public float DeathPosition;
	
	public void AddJump(float position)
    {
        Jumps.Add(position);
	}
}
