using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// 레이드 보상 정보를 담고 있는 리포지토리.
/// </summary>
public class RaidRewardRepository : SQLiteRepository, IDataRepository
{
    #region 멤버변수
    /// <summary>
    /// Key is RaidGroupId; the value holds every rank-range reward row for that group.
    /// </summary>
    private Dictionary<int, List<RaidRewardTable>> _groupRewardDic;
    #endregion

    #region 초기화
    private RaidRewardRepository()
    {
        // Created empty here, so HasData stays false until rewards are added.
        _groupRewardDic = new Dictionary<int, List<RaidRewardTable>>();
    }

    public static RaidRewardRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
            instance = new RaidRewardRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly RaidRewardRepository instance;
    }
    #endregion

    public bool HasData
    {
        // The null check guards against the field being set to null later; an empty dictionary
        // also counts as no data.
        get { return _groupRewardDic != null && _groupRewardDic.Count > 0; }
    }
    
}
