using System.Collections.Generic;
using System.Linq;

public partial class RuneRepository
{
    /// <summary>
    /// The runes of this grade and type (the ones a piece of that grade and type can assemble into), by id.
    /// </summary>
    public List<RuneCsv> GetRunes(int grade, int type)
    {
        OnTheFly();
        return this.dataTable.Values.Where(csv => csv.RuneGrade == grade && csv.RuneType == type).OrderBy(csv => csv.RuneID).ToList();
    }

    /// <summary>
    /// The first rune (by id) of this grade and type, or null.
    /// </summary>
    public RuneCsv GetRune(int grade, int type)
    {
        return GetRunes(grade, type).FirstOrDefault();
    }
}
