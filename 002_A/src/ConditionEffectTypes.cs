/// <summary>
/// Where a condition effect is shown.
/// </summary>
public enum ConditionEffectTypes
{
	Body,
}
