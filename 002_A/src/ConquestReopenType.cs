/// <summary>
/// When a finished conquest opens again (ReopenType of the conquest client table).
/// </summary>
public enum ConquestReopenType
{
	Normal,
	Daily,
}
