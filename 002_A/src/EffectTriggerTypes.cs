/// <summary>
/// Names the points where an effect can fire; values run 0 to 7, then 65, 11 and 12.
/// </summary>
public enum EffectTriggerTypes
{
	skillStart,
	skillHeal,
	skillHit,
	projectileStart,
	projectileHit,
	statusStart,
	buff,
	debuff,
	statusEnd = 65,
	areaStart = 11,
	areaHit
}
