using System.Collections.Generic;

/// <summary>
/// 보유 하고 있는 전략 카드 정보 관리하는 컴포넌트
/// </summary>
public class GamePlayerStrategyCard
{
    private Dictionary<int, int> unlockedCards = new Dictionary<int, int>();

    #region Basic
    public GamePlayerStrategyCard()
    {

    }

    /// <summary>
    /// 카드 획득 : 추가
    /// </summary>
    /// <param name="cardId"></param>
    public void AddCard(int cardId)
    {
        // Adding a card sets its weekly use count to 0, even if the card was already unlocked.
        unlockedCards[cardId] = 0;
    }

    /// <summary>
    /// 사용횟수
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public int CardUseCount(int cardId)
    {
        // Locked cards and unlocked cards that have not been used both return 0.
        if (unlockedCards.ContainsKey(cardId))
        {
            return unlockedCards[cardId];
        }

        return 0;
    }

    /// <summary>
    /// 데이타 정리 : 로그아웃
    /// </summary>
    public void Clear()
    {
        unlockedCards.Clear();
    }
    #endregion

    #region 조건 
    /// <summary>
    /// 해당 카드고, PVE 전용이라면
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public bool IsPvECard(int cardId)
    {
        var data = A.CS_StrategyCardInfoCsvRepositories.instance.Find(cardId);
        if (data != null)
        {
            // Any nonzero ForPVE marks a PvE card. Unknown ids are treated as not PvE.
            return data.ForPVE != 0;
        }

        return false;
    }

    /// <summary>
    /// 해당 전략 카드가 잠금 해제되었는지 여부
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public bool IsCardUnlocked(int cardId)
    {
        return unlockedCards.ContainsKey(cardId);
    }
    #endregion

    #region Sync
    /// <summary>
    /// 서버에서 받아온 카드 데이타 동기화 처리
    /// </summary>
    /// <param name="root"></param>
    /// <param name="bClear"></param>
    public void SyncOwnedCard(NetworkHandlerAuthSync.RootObject root, bool bClear)
    {
        // A payload without a card list leaves the current cards untouched, even when bClear is
        // set.
        if (root == null || root.Data == null || root.Data.StrategycardList == null)
        {
            return;
        }

        // With bClear false this is a merge, so cards missing from the payload stay unlocked.
        if (bClear == true)
        {
            unlockedCards.Clear();
        }

        foreach (var item in root.Data.StrategycardList)
        {
            if (unlockedCards.ContainsKey(item.StrategyCardID) == true)
            {
                unlockedCards[item.StrategyCardID] = item.WeeklyUseCount;
            }
            else
            {
                unlockedCards.Add(item.StrategyCardID, item.WeeklyUseCount);
            }
        }
    }

    /// <summary>
    /// 주간 사용횟수 동기화
    /// </summary>
    /// <param name="weeklyUseCount"></param>
    public void SyncCardUseCount(IDictionary<string, int> weeklyUseCount)
    {
        if (weeklyUseCount == null)
        {
            return;
        }

        foreach (var item in weeklyUseCount)
        {
            var cardId = 0;
            // Keys that do not parse as ints are skipped. A count for an unknown card also unlocks
            // that card.
            if (int.TryParse(item.Key, out cardId) == true)
            {
                if (IsCardUnlocked(cardId) == true)
                {
                    unlockedCards[cardId] = item.Value;
                }
                else
                {
                    unlockedCards.Add(cardId, item.Value);
                }
            }
        }
    }
    #endregion
}
