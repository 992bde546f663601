/// <summary>
/// Kind of a usable inventory entry (CommonItemObject.Kind): Invalid for an empty entry.
/// </summary>
public enum UsableType
{
	Invalid = 0,
	UsableItem = 1,
}
