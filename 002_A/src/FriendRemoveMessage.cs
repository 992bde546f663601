/// <summary>
/// A BaseMessage carrying one account number, assigned in the constructor.
/// </summary>
internal class FriendRemoveMessage : BaseMessage
{
	public int AccountNo
	{
		get;
		set;
	}

	public FriendRemoveMessage(int no)
	{
		this.AccountNo = no;
	}
}
