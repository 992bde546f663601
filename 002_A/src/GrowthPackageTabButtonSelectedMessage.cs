/// <summary>
/// 성장 패키지 상단 탭 버튼 선택됨 메시지
/// </summary>
public class GrowthPackageTabButtonSelectedMessage : BaseMessage
{
	/// <summary>
	/// Tells listeners which growth package tab was chosen.
	/// </summary>
	public GrowthPackageType TabType;

	public GrowthPackageTabButtonSelectedMessage(GrowthPackageType type)
		: base()
	{
		TabType = type;
	}

}
