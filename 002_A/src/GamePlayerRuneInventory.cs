using System.Collections.Generic;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

/// <summary>
/// 유저가 획득한 룬의 정보를 관리해주는 클래스.
/// </summary>
public class GamePlayerRuneInventory
{
    /// <summary>
    /// 룬의 인덱스를 키로 하여, 룬정보를 담아둔 딕셔너리.
    /// </summary>
    private Dictionary<int, A.RuneSlotInfo> RuneInfoDic = new Dictionary<int, A.RuneSlotInfo>();

    /// <summary>
    /// 너무 복잡해서 간소화 하기 위한 수단이거니 하고 봐주십쇼..
    /// 
    /// 기존 : Dictionary<type, List<ScenRuneInfo>> => Dictionary<index, ScenRuneInfo> 로 변경.
    /// ??	 : 룬 교환 후 정보 변경 요청을 했을 때, 인덱스를 기준으로 정보를 검색하기 위함.
    /// </summary>
    /// <param name="runeList"></param>
    public void SyncRuneList(Dictionary<string, List<A.RuneSlotInfo>> runeList)
    {
        // The previous contents are dropped first, so a null list leaves the inventory empty
        // rather than holding stale runes.
        Clear();

        if (runeList == null)
        {
            return;
        }

        foreach (var item in runeList)
        {
            foreach (var rune in item.Value)
            {
                // Add throws on a duplicate index, so the same Idx appearing under two type keys
                // aborts the sync partway through.
                RuneInfoDic.Add(rune.Idx, rune);
            }
        }
    }

    /// <summary>
    /// 외적인 요소에 의해 룬이 추가.(특별한 행동에 의한 추가가 아님)
    /// </summary>
    /// <param name="runeInfoDic"></param>
    public void AddRune(Dictionary<string, A.RuneSlotInfo> runeInfoDic)
    {
        // Each incoming rune overwrites any stored rune with the same Idx. The string keys of the
        // argument are ignored.
        foreach (var runeInfo in runeInfoDic)
        {
            ChangeRuneInfo(runeInfo.Value);
        }
    }

    /// <summary>
    /// 인자로 받은 물건이 인덱스를 기준으로 실제 관리하고 있던 물건과 대치됨.
    /// </summary>
    /// <param name="runeInfo"></param>
    public void ChangeRuneInfo(A.RuneSlotInfo runeInfo)
    {
        // The stored rune is replaced, not merged, so fields missing from the new object are lost.
        if (RuneInfoDic.ContainsKey(runeInfo.Idx))
        {
            RuneInfoDic[runeInfo.Idx] = runeInfo;
        }
        else
        {
            RuneInfoDic.Add(runeInfo.Idx, runeInfo);
        }
    }

    public void RemoveRune(int runeIndex)
    {
        if (RuneInfoDic.ContainsKey(runeIndex))
        {
            RuneInfoDic.Remove(runeIndex);
        }
    }

    /// <summary>
    /// 조건에 맞는 물건의 리스트를 반환해줌.
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="grade"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<A.RuneSlotInfo> GetRuneInfos(int heroId, RuneGrade grade, RuneType type, bool includeEquipped = false)
    {
        List<A.RuneSlotInfo> runeInfos = new List<A.RuneSlotInfo>();

        // Results follow dictionary enumeration order, not index or grade order.
        foreach(var runeInfoPair in RuneInfoDic)
        {
            // A nonzero Use marks an equipped rune, which is skipped unless includeEquipped is
            // set.
            if (!includeEquipped && runeInfoPair.Value.Use != 0)
            {
                continue;
            }

            // A heroId of 0 means any hero.
            if (heroId != 0 && runeInfoPair.Value.HeroId != heroId)
            {
                continue;
            }

            if (grade == RuneGrade.None && type == RuneType.None)
            {
                runeInfos.Add(runeInfoPair.Value);
            }
            else if (grade != RuneGrade.None && type == RuneType.None)
            {
                if (runeInfoPair.Value.RuneGrade == (int)grade)
                {
                    runeInfos.Add(runeInfoPair.Value);
                }
            }
            else if (grade == RuneGrade.None && type != RuneType.None)
            {
                if (runeInfoPair.Value.RuneType == (int)type)
                {
                    runeInfos.Add(runeInfoPair.Value);
                }
            }
            else
            {
                if (runeInfoPair.Value.RuneGrade == (int)grade && runeInfoPair.Value.RuneType == (int)type)
                {
                    runeInfos.Add(runeInfoPair.Value);
                }
            }
        }

        return runeInfos;
    }

    public A.RuneSlotInfo GetRuneInfo(int runeIndex)
    {
        if (RuneInfoDic.ContainsKey(runeIndex))
        {
            return RuneInfoDic[runeIndex];
        }
        else
        {
            return null;
        }
    }

    public void Clear()
    {
        RuneInfoDic.Clear();
    }
}
