/*
 * Holds a Specter Chase stage in a richer form than its table row: run days as DayOfWeek values,
 * allowed hero classes as HeroTypes, and clear rewards as item objects. IsHeroClassAllowed checks
 * a hero type against the allowed classes.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;

public class SpecterChaseTable
{
    public List<CommonItemObject> ClearItem = new List<CommonItemObject>();
    public List<HeroTypes> AllowedHeroClass = new List<HeroTypes>();

    public SpecterChaseTable()
        : base()
    {
    }

    public int StageId { set; get; }

    public int prev_stage_id { set; get; }

    public int team_name_id { set; get; }

    public int IsOpened { set; get; }

    public List<DayOfWeek> RunDayList { set; get; }

    public string map_id { set; get; }

    public string direction_id { set; get; }

    public int UsableHeroCount { set; get; }

    public int MinimumUsableHeroGrade { set; get; }

    public int ContinueCostCurrencyType { set; get; }

    public int ContinueCostCurrencyAmount { set; get; }

    /// <summary>
    /// Tests flags. It is true when some allowed entry contains every bit of heroType, for example
    /// an entry of A|B allows A. An empty list allows nothing, and heroType 0 passes whenever the
    /// list has any entry.
    /// </summary>
    public bool IsHeroClassAllowed(HeroTypes heroType)
    {
        foreach (HeroTypes allowType in AllowedHeroClass)
        {
            if ((allowType & heroType) == heroType)
                return true;
        }
        return false;
    }
}
