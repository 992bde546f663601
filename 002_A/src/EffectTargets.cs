/// <summary>
/// Where an effect is placed: on the target, the source, the area or the actor itself.
/// </summary>
public enum EffectTargets
{
	Target,
	Source,
	Area,
	Self,
}
