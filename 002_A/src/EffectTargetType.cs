/// <summary>
/// Target kind of a target effect.
/// </summary>
public enum EffectTargetType
{
}
