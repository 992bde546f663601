/*
 * A BaseMessage that carries a dictionary of FriendDetailInfo keyed by int, held by reference.
 */
using System.Collections.Generic;

internal class FriendInfoMessage : BaseMessage
{
	public Dictionary<int, FriendDetailInfo> List
	{
		get;
		set;
	}

	public FriendInfoMessage(Dictionary<int, FriendDetailInfo> list)
	{
		this.List = list;
	}
}
