/// <summary>
/// A BaseMessage carrying one account number, assigned in the constructor.
/// </summary>
internal class FriendAcceptMessage : BaseMessage
{
	public int AccountNo
	{
		get;
		set;
	}

	public FriendAcceptMessage(int no)
	{
		this.AccountNo = no;
	}
}
