using System;

/// <summary>
/// Stage results that rest on the battle's elapsed time.
/// </summary>
public static class TimeLogicUtility
{
	/// <summary>
	/// A clear gives one star, and one more for each of the stage's two conditions met: within
	/// timeLimit1 seconds with aliveHero1 heroes alive, within timeLimit2 seconds with aliveHero2
	/// alive. No table gives one star.
	/// </summary>
	public static int CalculateStar(PVEStageTable stage, TimeSpan elapsed, int aliveCount)
	{
		int stars = 1;
		if (stage == null)
		{
			return stars;
		}
		if (elapsed.TotalSeconds <= stage.timeLimit1 && aliveCount >= stage.aliveHero1)
		{
			stars++;
		}
		if (elapsed.TotalSeconds <= stage.timeLimit2 && aliveCount >= stage.aliveHero2)
		{
			stars++;
		}
		return stars;
	}
}
