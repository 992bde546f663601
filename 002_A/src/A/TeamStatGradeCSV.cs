/*
 * Grades team stats. Each grade row gives a minimum and maximum for HP, attack, defense and skill,
 * plus an icon and two gradient colors. The repository copies stored rows into TeamStatGradeTable
 * objects and turns the color strings into Unity colors. For one stat value, GetForHP,
 * GetForAttack, GetForDefense and GetForSkill pick the grade the value falls in and the grade
 * after it. Each of these reads every grade from the repository singleton.
 */
using System.Collections.Generic;

using VALMEBEX.GameLogic.Data;
using SQLite;
using UnityEngine;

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

	// The grade whose range holds the value (the lowest or highest grade when outside all), and the grade above it (null at the top).
	static void GetFor(float value, System.Func<TeamStatGradeTable, float> min, System.Func<TeamStatGradeTable, float> max, out TeamStatGradeTable grade, out TeamStatGradeTable nextGrade)
	{
		// The list is rebuilt on every call and sorted by the chosen stat's minimum, not by id.
		var grades = new List<TeamStatGradeTable>();
		foreach (int id in A._J_TeamStatGradeCsvRepositories.instance.Ids)
			grades.Add(A._J_TeamStatGradeCsvRepositories.instance.Find(id));
		grades.Sort((x, y) => min(x).CompareTo(min(y)));
		grade = null;
		nextGrade = null;
		for (int i = 0; i < grades.Count; i++)
		{
			// Walks up the sorted grades, keeping the last grade whose minimum the value reaches.
			// Take C 0..100, B 100..200 and A 200..300. A value of 150 gives B, then A as the next
			// grade. A value of -5 still gives C through i == 0. A value of 350 runs off the end,
			// giving A and no next grade. An empty table leaves both results null.
			if (value >= min(grades[i]) || i == 0)
			{
				grade = grades[i];
				nextGrade = (i + 1 < grades.Count) ? grades[i + 1] : null;
			}
			// Stops at the first grade whose maximum holds the value. A value of 100 stops at C,
			// so a shared bound goes to the lower grade. A value in a gap, such as 95 when C ends
			// at 90, also stays in C.
			if (value <= max(grades[i]))
				break;
		}
	}

	public static void GetForHP(float value, out TeamStatGradeTable grade, out TeamStatGradeTable nextGrade)
	{
		GetFor(value, t => t.HPMin, t => t.HPMax, out grade, out nextGrade);
	}

	public static void GetForAttack(float value, out TeamStatGradeTable grade, out TeamStatGradeTable nextGrade)
	{
		GetFor(value, t => t.AttackMin, t => t.AttackMax, out grade, out nextGrade);
	}

	public static void GetForDefense(float value, out TeamStatGradeTable grade, out TeamStatGradeTable nextGrade)
	{
		GetFor(value, t => t.DefenseMin, t => t.DefenseMax, out grade, out nextGrade);
	}

	public static void GetForSkill(float value, out TeamStatGradeTable grade, out TeamStatGradeTable nextGrade)
	{
		GetFor(value, t => t.SkillMin, t => t.SkillMax, out grade, out nextGrade);
	}
}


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
		
		// Copies every column; the gradient colors are hex strings such as "FFAA00" or "#FFAA00".
		static void TranslateToTable(TeamStatGradeCSV csv, TeamStatGradeTable data)
		{
			data.StatGradeId = csv.StatGradeId;
			data.Grade = csv.Grade;
			data.HPMin = csv.HPMin;
			data.HPMax = csv.HPMax;
			data.AttackMin = csv.AttackMin;
			data.AttackMax = csv.AttackMax;
			data.DefenseMin = csv.DefenseMin;
			data.DefenseMax = csv.DefenseMax;
			data.SkillMin = csv.SkillMin;
			data.SkillMax = csv.SkillMax;
			data.IconName = csv.IconName;
			data.GradeLabelGradationTop = ParseColor(csv.GradeLabelGradationTop);
			data.GradeLabelGradationBottom = ParseColor(csv.GradeLabelGradationBottom);
		}

		static Color ParseColor(string hex)
		{
			// Drops any leading '#' and reads only the first six hex digits, so extra digits are
			// ignored. Null text, text shorter than six characters and non-hex text all fall back
			// to white.
			hex = (hex ?? string.Empty).TrimStart('#');
			int rgb;
			if (hex.Length < 6 || !int.TryParse(hex.Substring(0, 6), System.Globalization.NumberStyles.HexNumber, null, out rgb))
				return Color.white;
			// Each byte is scaled to 0..1. FFAA00 gives red 1, green 170/255 ≈ 0.667 and blue 0,
			// and this constructor sets alpha to 1.
			return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f);
		}

		public override TeamStatGradeTable Translate(TeamStatGradeCSV csv)
		{
			TeamStatGradeTable data = new TeamStatGradeTable();
			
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
