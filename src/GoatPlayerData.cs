/*
 * Holds currency, high score and integer values keyed by unlock string.
 */
using System.Collections.Generic;

public class GoatPlayerData
{
	public int Currency;
	public int HighScore;
	public Dictionary<string, int> Unlocks = new Dictionary<string, int>();
}
