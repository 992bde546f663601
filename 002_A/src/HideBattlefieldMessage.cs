/// <summary>
/// A message carrying one public flag, bHide, set by its constructor.
/// </summary>
public class HideBattlefieldMessage : BaseMessage
{
	public HideBattlefieldMessage(bool _bHide)
	{
		bHide = _bHide;
	}
	
    public bool bHide;
}
