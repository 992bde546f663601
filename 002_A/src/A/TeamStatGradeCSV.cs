using System.Collections.Generic;

using VALMEBEX.GameLogic.Data;
using SQLite;
using UnityEngine;

/// <summary>
/// Translated stat grade with each range kept as a min and max pair and colors already parsed.
/// </summary>
public class TeamStatGradeTable
{
	public int StatGradeId { get; set; }
	
	public string Grade { get; set; }
	
	public float HPMin { get; set; }
	
	public float HPMax { get; set; }
	
	public float AttackMin { get; set; }
	
	public float AttackMax { get; set; }
	
	public float DefenseMin { get; set; }
	
	public float DefenseMax { get; set; }
	
	public float SkillMin { get; set; }
	
	public float SkillMax { get; set; }
	
	public string IconName { get; set; }
	
	public Color GradeLabelGradationTop { get; set; }
	
	public Color GradeLabelGradationBottom { get; set; }
}


/// <summary>
/// Raw stat grade row; the gradient colors stay strings here and become Color in
/// TeamStatGradeTable.
/// </summary>
public class TeamStatGradeCSV : ISQLiteData, ISQLiteData<int>
{
	[PrimaryKey]
	public int StatGradeId { get; set; }

    [Ignore]
    public bool IsValid { get { return StatGradeId != 0; } }
	
	public string Grade { get; set; }
	
	public float HPMin { get; set; }
	
	public float HPMax { get; set; }
	
	public float AttackMin { get; set; }
	
	public float AttackMax { get; set; }
	
	public float DefenseMin { get; set; }
	
	public float DefenseMax { get; set; }
	
	public float SkillMin { get; set; }
	
	public float SkillMax { get; set; }
	
	public string IconName { get; set; }
	
	public string GradeLabelGradationTop { get; set; }
	
	public string GradeLabelGradationBottom { get; set; }

    [Ignore]
    public int PrimaryKey { get { return StatGradeId; } }
}


namespace A
{
    public partial class _J_TeamStatGradeCsvRepositories : SQLiteRepository<int, TeamStatGradeCSV, TeamStatGradeTable>, IDataRepository
    {
		private List<TeamStatGradeTable> list;
		
		private _J_TeamStatGradeCsvRepositories()
			: base()
        {
			list = new List<TeamStatGradeTable>();
        }
		
		public override TeamStatGradeTable Translate(TeamStatGradeCSV csv)
		{
			TeamStatGradeTable data = new TeamStatGradeTable();
			
			// TranslateToTable fills the matching fields, including the string to Color step.
			TranslateToTable(csv, data);
			
			return data;
		}
		
        public static _J_TeamStatGradeCsvRepositories instance
        {
            get { return Nested.instance; }
        }

        private class Nested
        {
            internal static readonly _J_TeamStatGradeCsvRepositories instance = new _J_TeamStatGradeCsvRepositories();
        }
    }
}
