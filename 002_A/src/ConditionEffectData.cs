/*
 * Serializable settings for a condition effect: a hero condition or an explicit name, plus
 * optional material replacement. CreateEffectEntry wraps these settings in a ConditionEffectEntry,
 * and the static members are shared by all instances.
 */
using UnityEngine;
using System;

[Serializable]
public class ConditionEffectData : EffectData
{
	#region Property
	public static string MyTeamPropertyName = "IsMyTeam";
	public static string ConditionPropertyName = "Condition";
	public static string HeroBossPropertyName = "HeroBoss";
	public static string HeroIdPropertyName = "HeroBoss";

	/// <summary>
	/// A single static value shared across every instance, not saved with any one effect's data.
	/// </summary>
	public static HeroConditions DefaultCondition;
	/// <summary>
	/// Null or empty gives false; otherwise this is a case-insensitive prefix test, so
	/// "FX_Outline_red" is true.
	/// </summary>
	public static bool IsOutline(string conditionName)
	{
		return !string.IsNullOrEmpty(conditionName) && conditionName.StartsWith("fx_outline", StringComparison.OrdinalIgnoreCase);
	}
	#endregion

	
	[SerializeField]
	HeroConditions
		_condition;

	[SerializeField]
	ConditionEffectTypes
		_conditionEffectType;

	public ConditionEffectTypes ConditionEffectType { get { return _conditionEffectType; } }

	[SerializeField]
	bool
		_cancelIfNotDefaultCondition;

	public bool CancelIfNotDefaultCondition { get { return _cancelIfNotDefaultCondition; } }

	[SerializeField]
	string
		_conditionName = string.Empty;

	/// <summary>
	/// An empty or null explicit name falls back to the enum name of _condition.
	/// </summary>
	public string ConditionName { get { return string.IsNullOrEmpty(_conditionName) ? _condition.ToString() : _conditionName; } }

	[SerializeField]
	bool
		_resetAfterEffect = true;

	public bool ResetAfterEffect { get { return _resetAfterEffect; } set { _resetAfterEffect = value; } }

	[SerializeField]
	bool
		_mainObjectOnly;

	public bool MainObjectOnly { get { return _mainObjectOnly; } }

	[SerializeField]
	bool
		_replaceMaterial;

	public bool ReplaceMaterial { get { return _replaceMaterial; } }

	[SerializeField]
	string
		_materialAssetPath = string.Empty;

	public string MaterialAssetPath { get { return _materialAssetPath; } }

	/// <summary>
	/// True when the path is empty or only whitespace; for example, "  " trims to empty and counts
	/// as no material.
	/// </summary>
	public bool MakeMaterialNull { get { return String.IsNullOrEmpty(_materialAssetPath.Trim()); } }

	[SerializeField]
	int
		_materialIndex;

	public int MaterialIndex { get { return _materialIndex; } }

	[SerializeField]
	bool
		_disableConditionAnimator;

	public bool DisableConditionAnimator { get { return _disableConditionAnimator; } }

	public ConditionEffectData() : base(EffectTypes.condition)
	{
	}

	public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
	{
		return new ConditionEffectEntry(this, source, target, option);
	}
}
