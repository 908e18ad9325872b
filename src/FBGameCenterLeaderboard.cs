using UnityEngine;

/// <summary>
/// Controls the FB game center leaderboard.
/// </summary>
public class FBGameCenterLeaderboard : SocialLeaderboard {}
