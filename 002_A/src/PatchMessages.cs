/// <summary>
/// Plain message objects for the messaging system; this one carries a patch progress update, with
/// every value fixed once in the constructor.
/// </summary>
internal class PatchLabelChangeMessage : BaseMessage
{
	public PatchLabelChangeMessage(string _comment, int _totalCount, int _currentCount, int _percent, long _totalBytes)
	{
		comment = _comment;
		totalCount = _totalCount;
		currentCount = _currentCount;
		percent = _percent;
		totalBytes = _totalBytes;
	}

	public string comment { get; private set; }
	public int totalCount { get; private set; }
	public int currentCount { get; private set; }
	public int percent { get; private set; }
	public long totalBytes { get; private set; }
}

/// <summary>
/// Carries no data; its type alone signals that the patch popup was closed.
/// </summary>
internal class PatchPopupClosedMessage : BaseMessage
{
}
