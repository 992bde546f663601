using VALMEBEX.GameLogic.Services;

// 마라톤
// 서버 데이터에 따라 슬로우, class명을 보고 구분.
public class MarathonEvent {
	/// <summary>
	/// Loaded from server data; the fields have no use shown here.
	/// </summary>
	public int Kind { get; set; }
	public int ObjectId { get; set; }
	public string EventBanner { get; set; }
	public int CurrencyAmount;
}
