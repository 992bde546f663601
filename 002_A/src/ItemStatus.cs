using System;

[Flags]
public enum ItemStatus
{
	None = 0,
	/// <summary>
	/// Value 1 is unassigned; flags start at 2 and combine bitwise.
	/// </summary>
	Enchantable = 2,
	LimitBreakable = 4,
	CanElevate = 8,
	Equipped = 16,
	Locked = 32
}
