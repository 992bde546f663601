using System;

/// <summary>
/// 전략 카드 획득 및 조건 정보 구조체
/// </summary>
public struct StrategyCardUnlock : IEquatable<StrategyCardUnlock>
{
    #region Attributes
    /// <summary>
    /// 전략 카드 아이디
    /// </summary>
    public int StrategyCardID { get; set; }

    /// <summary>
    /// 주간 사용횟수 : Weekly
    /// </summary>
    public int WeeklyUseCount { get; set; }
    #endregion

    #region Implements
    /// <summary>
    /// object.Equals의 대안으로 사용되드리는 기본적인 비교함수.
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(StrategyCardUnlock other)
    {
        // Two unlock entries are equal only if both the card id and the weekly count match, so the
        // same card with different counts is unequal.
        return this.StrategyCardID == other.StrategyCardID &&
               this.WeeklyUseCount == other.WeeklyUseCount;
    }

    /// <summary>
    /// 값 비교 연산자
    /// </summary>
    /// <param name="lhs"></param>
    /// <param name="rhs"></param>
    /// <returns></returns>
    public static bool operator==(StrategyCardUnlock lhs, StrategyCardUnlock rhs)
    {
        return lhs.Equals(rhs);
    }

    /// <summary>
    /// 값 비교 연산자
    /// </summary>
    /// <param name="lhs"></param>
    /// <param name="rhs"></param>
    /// <returns></returns>
    public static bool operator!=(StrategyCardUnlock lhs, StrategyCardUnlock rhs)
    {
        return !lhs.Equals(rhs);
    }

    /// <summary>
    /// 해쉬 맹글기. 구현 수단은 뭐든 상관없지만, StrategyCardID와 WeeklyUseCount 값을 필수로 이용해야 함.
    /// 만약 고유 값이 추가된다면, 해쉬 값도 추가해줘야 함.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // Starting from 0, the result is (id * 397) ^ count. For example, id 1 and count 2 gives
        // 397 ^ 2 = 399. The multiply can overflow and wrap in an unchecked context.
        int hash = 0;
        hash = (hash * 397) ^ this.StrategyCardID.GetHashCode();
        hash = (hash * 397) ^ this.WeeklyUseCount.GetHashCode();
        return hash;
    }

    /// <summary>
    /// 같은 구조체인 경우에만 값을 비교함.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        // A boxed StrategyCardUnlock is required. Null or any other type returns false.
        if (!(obj is StrategyCardUnlock))
            return false;

        return Equals((StrategyCardUnlock)obj);
    }
    #endregion
}
