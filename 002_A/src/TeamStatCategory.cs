/*
 * Shows one team stat, HP, attack, defense or skill, as a number label and a grade gauge. Each
 * SetupFor method looks the value up in TeamStatGradeTable, takes that grade's icon and gradient
 * colors, and works out where the value sits inside the grade's range. It then hands everything to
 * Setup, which writes the label and both sprites.
 */
using UnityEngine;
using System;

public class TeamStatCategory : MonoBehaviour
{
	[SerializeField]
	private UILabel				StatValue;
	[SerializeField]
	private UISprite			StatRank_Background;
	[SerializeField]
	private UISprite			StatRank_Foreground;

	void Start()
	{
		
	}

	void Update()
	{
	}
	
	public void SetupForHP(float value)
	{
		// tsgt supplies the icon, colors and min/max range used below.
		TeamStatGradeTable tsgt, smtgt;
		TeamStatGradeTable.GetForHP(value, out tsgt, out smtgt);

		string valueString = GetValueString(false, value);
		string iconName = tsgt.IconName;
		// Ratio is the value's position inside the grade range, capped at 1 above the max: HPMin
		// 1000, HPMax 2000 and value 1500 give 0.5. Attack, defense and skill use the same rule
		// with their own ranges.
		float gradeRatio = (value > tsgt.HPMax) ? 1.0f : ((value - tsgt.HPMin) / (tsgt.HPMax - tsgt.HPMin));
		Color gradeGradationTop = tsgt.GradeLabelGradationTop;
		Color gradeGradationBottom = tsgt.GradeLabelGradationBottom;

		Setup(valueString,iconName,gradeRatio,gradeGradationTop,gradeGradationBottom);
	}
	public void SetupForAttack(float value, float physicalAttack, float magicalAttack)
	{
		TeamStatGradeTable tsgt, smtgt;
		TeamStatGradeTable.GetForAttack(value, out tsgt, out smtgt);

		string valueString = GetValueString(false, value);
		string iconName = tsgt.IconName;
		float gradeRatio = (value > tsgt.AttackMax) ? 1.0f : ((value - tsgt.AttackMin) / (tsgt.AttackMax - tsgt.AttackMin));
		Color gradeGradationTop = tsgt.GradeLabelGradationTop;
		Color gradeGradationBottom = tsgt.GradeLabelGradationBottom;

		Setup(valueString,iconName,gradeRatio,gradeGradationTop,gradeGradationBottom);
	}
	public void SetupForDefense(float value, float physicalDefense, float magicalDefense)
	{   
		TeamStatGradeTable tsgt, smtgt;
		TeamStatGradeTable.GetForDefense(value, out tsgt, out smtgt);

		string valueString = GetValueString(false, value);
		string iconName = tsgt.IconName;
		float gradeRatio = (value > tsgt.DefenseMax) ? 1.0f : ((value - tsgt.DefenseMin) / (tsgt.DefenseMax - tsgt.DefenseMin));
		Color gradeGradationTop = tsgt.GradeLabelGradationTop;
		Color gradeGradationBottom = tsgt.GradeLabelGradationBottom;

		Setup(valueString,iconName,gradeRatio,gradeGradationTop,gradeGradationBottom);
	}
	public void SetupForSkill(int value)
	{
		TeamStatGradeTable tsgt, smtgt;
		TeamStatGradeTable.GetForSkill(value, out tsgt, out smtgt);

		// Skill passes true so its string gets the extra text that only skills show.
		string valueString = GetValueString(true, value);
		string iconName = tsgt.IconName;
		float gradeRatio = (value > tsgt.SkillMax) ? 1.0f : ((value - tsgt.SkillMin) / (tsgt.SkillMax - tsgt.SkillMin));
		Color gradeGradationTop = tsgt.GradeLabelGradationTop;
		Color gradeGradationBottom = tsgt.GradeLabelGradationBottom;

		Setup(valueString,iconName,gradeRatio,gradeGradationTop,gradeGradationBottom);
	}
	private void Setup(string valueString, string gradeSpriteName, float gradeRatio, Color gradeGradationTop, Color gradeGradationBottom)
	{
		if (StatValue)
		{
			StatValue.text = valueString;
			StatValue.applyGradient = true;
			StatValue.gradientTop = gradeGradationTop;
			StatValue.gradientBottom = gradeGradationBottom;
		}

		// The background sprite name comes from the foreground one by replacing Gauge_ with
		// GaugeBase_, so Gauge_Red becomes GaugeBase_Red; both sprites are set from NewGameUI.
		string background = gradeSpriteName.Replace("Gauge_", "GaugeBase_");
		NGUIService.SetUISprite("NewGameUI", background, StatRank_Background, false);
		NGUIService.SetUISprite("NewGameUI", gradeSpriteName, StatRank_Foreground, false);

		if (StatRank_Foreground)
		{
			// The foreground fill shows the grade ratio from 0 to 1 over the background.
			StatRank_Foreground.fillAmount = gradeRatio;
		}
	}
	private string GetValueString(bool isSkill, float current)
	{
		string ret = string.Empty;

		if (isSkill) 
		{
			// N0 rounds to a whole number with group separators, so 12345.6 shows as 12,346 under
			// an English culture. The skill form inserts text 17030 between the slash and the
			// number.
			ret = string.Format("/ {0}{1}", GameData.UITextRepository.Instance.GetText(17030), current.ToString("N0"));
		}
		else
		{
			ret = string.Format("/ {0}", current.ToString("N0"));
		}

		return ret;
	}
}
