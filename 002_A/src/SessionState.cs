/// <summary>
/// Session states 0 to 7; None is 0, so a default value reads as None.
/// </summary>
public enum SessionState
{
	None					= 0,
	WaitingServerResponse	= 1,
	ReceivedServerResponse	= 2,
	Waiting					= 3,
	FileNotFound			= 4,
	SessionFailed			= 5,
	Finished				= 6,
	ReceivedAfterwardsResponse	= 7,
}
