/// <summary>
/// Player's lifetime run totals, saved as JSON by LifetimeStatsManager.
/// </summary>
public class LifetimeStats
{
	public int TotalRuns;
	public int TotalScore;
	public int TotalGems;
	public int TotalJumps;
	public int TotalDeathFall;
	public int TotalDeathSpike;
	public int TotalDeathWall;
	public int TotalDeathZombie;
}
