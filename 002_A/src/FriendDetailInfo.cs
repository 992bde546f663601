/// <summary>
/// One friend's detail in the friend info reply, by account number.
/// </summary>
public class FriendDetailInfo
{
}
