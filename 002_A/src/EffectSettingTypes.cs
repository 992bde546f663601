/// <summary>
/// Which setting of an effect a value changes.
/// </summary>
public enum EffectSettingTypes
{
	scale,
	attirbute,
	projectileScale,
}
