using System;

/// <summary>
/// The stage's star rating of a PvE clear: one star for the clear, one more for each pair of limits met
/// (within timeLimit1 seconds with at least aliveHero1 heroes alive, within timeLimit2 with aliveHero2).
/// </summary>
public static class TimeLogicUtility
{
    public static int CalculateStar(PVEStageTable stage, TimeSpan elapsed, int aliveCount)
    {
        if (stage == null)
            return 1;

        int star = 1;
        if (elapsed.TotalSeconds <= stage.timeLimit1 && aliveCount >= stage.aliveHero1)
            star++;
        if (elapsed.TotalSeconds <= stage.timeLimit2 && aliveCount >= stage.aliveHero2)
            star++;
        return star;
    }
}
