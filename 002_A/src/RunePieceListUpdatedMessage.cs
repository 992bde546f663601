/// <summary>
/// Carries no data; its type alone tells RunePieceCounts to refill its units.
/// </summary>
public class RunePieceListUpdatedMessage : BaseMessage
{

}
