/// <summary>
/// Life phases of an effect, in order.
/// </summary>
public enum EffectPhases
{
	none,
	ready,
	start,
	easeIn,
	keep,
	hold,
	easeOut,
	done,
}
