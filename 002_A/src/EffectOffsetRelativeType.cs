/// <summary>
/// How a hit effect's offset is applied.
/// </summary>
public enum EffectOffsetRelativeType
{
	relative,
}
