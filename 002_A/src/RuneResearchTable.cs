/*
 * Translated research row for runes; RuneResearchTableRepository fills both dictionaries with one
 * entry for each of Grade01 to Grade03.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Items;

public class RuneResearchTable : ResearchTable
{
    public Dictionary<RuneGrade, int> GradeChangeCount = new Dictionary<RuneGrade, int>();
    public Dictionary<RuneGrade, int> GradeCost = new Dictionary<RuneGrade, int>();
    public bool EnableClassChoice { get; set; }
    public bool EnableHeroChoice { get; set; }
}
