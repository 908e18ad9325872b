/*
 * Plain data record for one recorded run. CreateGoatChallengeFromChallenge fills it by mapping the
 * challenge's JSON Data string through LitJson, then adds the challenge's creation time and object
 * ID.
 */
using System;
using System.Collections.Generic;
using Parse;
using SkyVuParse;
using UnityEngine;

public class GoatChallenge
{	
	public string Owner;
	public int Score;
	public int Seed;
	public List<double> Jumps;
	public string Skin, Level, Powerup;
	public double PowerupStart, PowerupEnd, DeathPosition;
	public DateTime CreatedAt;
	public string ID;
	public string Version;
	
	
	public static GoatChallenge CreateGoatChallengeFromChallenge (Challenge challenge)
	{
		GoatChallenge goatChallenge = new GoatChallenge();

		try
		{
			goatChallenge = LitJson.JsonMapper.ToObject<GoatChallenge>(challenge.Data);
			goatChallenge.CreatedAt = challenge.CreatedAt.Value;
			goatChallenge.ID = challenge.ObjectId;
		}
		catch(Exception e)
		{
			Debug.Log("Error converting Parse data to goat challenge. Possible version mismatch.");
			Debug.LogError("Message: " + e.Message);
		}
		
		
		return goatChallenge;
	}
}
