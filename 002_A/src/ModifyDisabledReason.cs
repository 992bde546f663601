/// <summary>
/// Reasons a modification may be disabled, with None as the zero value.
/// </summary>
public enum ModifyDisabledReason
{
	None,
	NotToday,
	PreviousSchedule,
	NoSchedule
}
