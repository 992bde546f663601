using UnityEngine;

/// <summary>
/// 영웅 통계에서 '자세히 보기' 버튼 클릭 시의 메시지 클래스
/// </summary>
internal class StatHeroMessage : BaseMessage
{
    public StatHeroMessage()
    {
    }
}

/// <summary>
/// 영웅 통계의 각 영웅별 정보 출력에서 '>' 버튼 클릭 시의 메시지 클래스
/// </summary>
internal class StatHeroDetailMessage : BaseMessage
{
    /// <summary>
    /// Carries the hero detail response from the '&gt;' button to the detail panel.
    /// </summary>
    public StatHeroDetailMessage(NetworkHandlerStatHeroDetail.Data data)
    {
        mData = data;
    }

    public NetworkHandlerStatHeroDetail.Data mData { get; set; }
}
