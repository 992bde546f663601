using VALMEBEX.GameLogic.Logic;
using UnityEngine;

/// <summary>
/// 메시지 발송
/// 변경될 사항 : 게임 서버에서 닉네임 설정/로그인 절차 진행
/// </summary>
class SignupNameMessage : BaseMessage
{
    public SignupNameMessage(bool bIsNameSet)
    {
        IsNameSet = bIsNameSet;
    }

    public bool IsNameSet { get; set; }
}
