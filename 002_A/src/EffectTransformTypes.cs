/// <summary>
/// How an effect follows its parent's transform.
/// </summary>
public enum EffectTransformTypes
{
	world,
	local,
	worldLink,
	worldLocalPos,
	worldLocalPosLink,
	worldStatic,
	custom,
	attached,
}
