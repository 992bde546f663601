/// <summary>
/// Miscellaneous behavior kinds numbered from 1, with passive set apart at 10.
/// </summary>
public enum EtcBehaviorTypes
{
	victory = 1,
	appearance,
	defeated,
	rest,
	touch,
	passive = 10
}
