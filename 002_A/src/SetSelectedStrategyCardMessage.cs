/// <summary>
/// 전략카드 선택 완료시, 전략카드 선택 슬롯에 표시해주기 위한 메시지 입니다.
/// </summary>
public class SetSelectedStrategyCardMessage : BaseMessage
{
    public SetSelectedStrategyCardMessage(int slot, int cardId, bool isAvailable)
    {
        currentSlot = slot;
        CardId = cardId;
        IsAvailable = isAvailable;
    }

    /// <summary>
    /// Slot index in the two-slot strategy card row.
    /// </summary>
    public int currentSlot { get; private set; }

    // enable == true 일 때, cardId는 0 이상의 CardId
    // enable == false 일 때, cardId는 전략카드가 선택이 안된 상태.
    public bool IsAvailable { get; private set; }
    public int CardId { get; private set; }
}
