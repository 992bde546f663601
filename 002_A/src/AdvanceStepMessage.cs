using VALMEBEX.GameLogic.Logic;
using UnityEngine;

/// <summary>
/// 메시지 발송
/// 변경될 사항 : 계정 생성 연출을 다음 단계로 진행
/// </summary>
class AdvanceStepMessage : BaseMessage
{
    public AdvanceStepMessage()
    {
    }
}

/// <summary>
/// 메시지 발송
/// 변경될 사항 : 화면 전환 후 계정 생성 연출을 다음 단계로 진행
/// </summary>
class AdvanceDelayedStepMessage : BaseMessage
{
    public AdvanceDelayedStepMessage()
    {
    }
}
