/// <summary>
/// Easing curves of effect motion.
/// </summary>
public enum EaseTypes
{
	Linear,
	QuadOut,
	QuartOut,
	Curve,
}
