/*
 * Holds a fixed set of sample challenge runs, exposed as a static field so they are read through
 * the class rather than through a component instance. Each entry is a GoatChallenge built by
 * object initialiser with a score, seed, level, skin, power-up window, death position and an
 * ascending list of jump positions. All four share seed 4 and the power-up window 0 to 12. Most of
 * their jump lists are the same sequence with a few entries dropped or added, so the runs differ
 * mainly in score, skin, level and how far they got.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Derives from MonoBehaviour but has no per-instance state or methods; the static list below is
/// all it offers.
/// </summary>
public class LeaderboardTester : MonoBehaviour {

	/// <summary>
	/// The list is mutable and shared, so any code that adds, removes or edits an entry changes it
	/// for every later reader.
	/// </summary>
	public static List<GoatChallenge> TestChallenges = new List<GoatChallenge>
	{
		new GoatChallenge()
		{
			// Jump values run in ascending order and stay below DeathPosition; for example the
			// first run's last jump is at 366.96 against a death at 374.5, and the third run's
			// last jump is at 146.56 against a death at 154.5.
			Owner = "Sam K",
			Score = 707,
			Seed = 4,
			Level = "Jungle",
			Skin = "JackBlonde",
			Powerup = "Bear",
			PowerupStart = 0,
			PowerupEnd = 12,
			DeathPosition = 374.5,
			Jumps = new List<double>()
			{
				-43.571929931640625,
				-29.556480407714844,
				-11.8887300491333,
				-4.004425048828125,
				7.721479892730713,
				19.171850204467773,
				55.71495056152344,
				68.72132873535156,
				84.49772644042969,
				118.71330261230469,
				135.5666961669922,
				139.63560485839844,
				146.5634002685547,
				152.20660400390625,
				163.6085968017578,
				176.45480346679688,
				184.37680053710938,
				193.37620544433594,
				231.3883056640625,
				239.1510009765625,
				245.27850341796875,
				250.7615966796875,
				262.747802734375,
				275.30810546875,
				282.2359924316406,
				289.0038146972656,
				295.9661865234375,
				301.3970947265625,
				316.48388671875,
				324.394287109375,
				330.3796081542969,
				339.539794921875,
				347.62530517578125,
				359.5152893066406,
				366.9560852050781
			}
		},
		new GoatChallenge()
		{
			Owner = "Peach",
			Score = 430,
			Seed = 4,
			Level = "Classic",
			Skin = "Elsa",
			Powerup = "PrincessFloat",
			PowerupStart = 0,
			PowerupEnd = 12,
			DeathPosition = 374.5,
			Jumps = new List<double>()
			{
				-43.571929931640625,
				-29.556480407714844,
				-11.8887300491333,
				-4.004425048828125,
				7.721479892730713,
				19.171850204467773,
				31.8585205078125,
				45.34659957885742,
				55.71495056152344,
				68.72132873535156,
				84.49772644042969,
				118.71330261230469,
				135.5666961669922,
				139.63560485839844,
				146.5634002685547,
				152.20660400390625,
				163.6085968017578,
				176.45480346679688,
				184.37680053710938,
				193.37620544433594,
				231.3883056640625,
				239.1510009765625,
				245.27850341796875,
				250.7615966796875,
				262.747802734375,
				275.30810546875,
				282.2359924316406,
				289.0038146972656,
				295.9661865234375,
				301.3970947265625,
				316.48388671875,
				324.394287109375,
				330.3796081542969,
				339.539794921875,
				347.62530517578125,
				359.5152893066406,
				366.9560852050781
			}
		},
		new GoatChallenge()
		{
			Owner = "Bowser",
			Score = 123,
			Seed = 4,
			Level = "Classic",
			Skin = "UltraCow",
			Powerup = "None",
			PowerupStart = 0,
			PowerupEnd = 12,
			DeathPosition = 154.5,
			Jumps = new List<double>()
			{
				-43.571929931640625,
				-29.556480407714844,
				-11.8887300491333,
				-4.004425048828125,
				7.721479892730713,
				19.171850204467773,
				31.8585205078125,
				45.34659957885742,
				55.71495056152344,
				68.72132873535156,
				84.49772644042969,
				118.71330261230469,
				135.5666961669922,
				139.63560485839844,
				146.5634002685547
			}
		},
		new GoatChallenge()
		{
			Owner = "Mario",
			Score = 23,
			Seed = 4,
			Level = "Frozen",
			Skin = "Mario",
			Powerup = "Buster",
			PowerupStart = 0,
			PowerupEnd = 12,
			DeathPosition = 374.5,
			Jumps = new List<double>()
			{
				-29.556480407714844,
				-11.8887300491333,
				-4.004425048828125,
				7.721479892730713,
				19.171850204467773,
				31.8585205078125,
				45.34659957885742,
				55.71495056152344,
				68.72132873535156,
				84.49772644042969,
				118.71330261230469,
				135.5666961669922,
				139.63560485839844,
				146.5634002685547,
				152.20660400390625,
				163.6085968017578,
				176.45480346679688,
				184.37680053710938,
				193.37620544433594,
				231.3883056640625,
				239.1510009765625,
				245.27850341796875,
				250.7615966796875,
				262.747802734375,
				275.30810546875,
				282.2359924316406,
				289.0038146972656,
				295.9661865234375,
				301.3970947265625,
				316.48388671875,
				324.394287109375,
				330.3796081542969,
				339.539794921875,
				347.62530517578125,
				359.5152893066406,
				366.9560852050781
			}
		}
	};
}
