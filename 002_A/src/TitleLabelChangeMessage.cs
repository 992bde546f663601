/// <summary>
/// Message carrying one text string, fixed once at construction.
/// </summary>
internal class TitleLabelChangeMessage : BaseMessage
{
	public TitleLabelChangeMessage(string _strMessage)
	{
		strMessage = _strMessage;
	}

	public string strMessage { get; private set; }
}
