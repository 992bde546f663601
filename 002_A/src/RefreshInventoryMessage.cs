/// <summary>
/// 인벤토리를 새로고침하는 메세지 클래스
/// </summary>
class RefreshInventoryMessage : BaseMessage
{
    /// <summary>
    /// Carries no data; its type alone asks listeners to reload the inventory.
    /// </summary>
    public RefreshInventoryMessage()
    {
    }
}
