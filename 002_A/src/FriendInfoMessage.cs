using System.Collections.Generic;

/// <summary>
/// Carries hero info keyed by int, as it was received.
/// </summary>
internal class FriendInfoMessage : BaseMessage
{
	public Dictionary<int, S_BASIC_HERO_INFO> List
	{
		get;
		set;
	}

	public FriendInfoMessage(Dictionary<int, S_BASIC_HERO_INFO> list)
	{
		this.List = list;
	}
}
