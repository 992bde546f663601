/// <summary>
/// Carries the data of a rune change network result to message listeners.
/// </summary>
public class RuneChangeCompleteMessage : BaseMessage
{
    public NetworkHandlerRuneChange.Data RuneChangeData;
    public RuneChangeCompleteMessage(NetworkHandlerRuneChange.Data data)
    {
        RuneChangeData = data;
    }
}
