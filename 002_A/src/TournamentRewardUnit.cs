/*
 * Fills one reward row for one rank. Init shows the rank group matching the row's rank, shows one
 * background per reward, and rebuilds the item icons from scratch so that repeated calls do not
 * stack them.
 */
using UnityEngine;
using A;
using System;
using VALMEBEX.GameLogic;
using System.Collections.Generic;

public class TournamentRewardUnit : MonoBehaviour
{
    [System.Serializable]
    public class TournamentRewardRankUnit
    {
        public int rank;
        public GameObject group;
        public UILabel RankText;
    }

    [SerializeField]
    TournamentRewardRankUnit[] Ranks;
    [SerializeField]
    UIGrid RewardIconGrid;
    [SerializeField]
    GameObject[] RewardItemBackground;
    [SerializeField]
    GameObject ItemIconPrefab;
   
    List<ItemIconUI> ItemIconList;
    
    public void Init( TournamentRewardCsvExt csv)
    {
        for (int i = 0; i < Ranks.Length; i++)
        {
            // Ranks[i] stands for rank i+1, so rank 2 shows Ranks[1]. The rank field on each entry
            // is not consulted.
            Ranks[i].group.SetActive(( i + 1 ) == csv.Rank);
            if ((i + 1) == csv.Rank)
            {
                Ranks[i].RankText.text = csv.RankName;
            }
        }
        
        for (int i = 0; i < RewardItemBackground.Length; i++)
        {
            // The first RewardCount backgrounds are shown, and backgrounds beyond that are hidden.
            RewardItemBackground[i].SetActive(( i < csv.RewardCount));
        }

        // Icons from the previous Init are removed before new ones are built.
        NGUIService.DestroyAllChildUI(RewardIconGrid.transform);
        for (int i = 0; i < csv.RewardCount; i++)
        {            
            GameObject objUnit = NGUITools.AddChild(RewardIconGrid.gameObject, ItemIconPrefab);

            ItemIconUI itemIcon = objUnit.GetComponent<ItemIconUI>();
            if (itemIcon != null)
            {
                // RewardKind, RewardObjectId and RewardAmount are parallel arrays that need at
                // least RewardCount entries. An icon with no table row stays uninitialised.
                CommonObjectTableCSV itemTableCsv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(csv.RewardKind[i], csv.RewardObjectId[i]);
                if (itemTableCsv != null)
                {
                    itemIcon.Init(itemTableCsv.Grade, itemTableCsv.IconName, itemTableCsv.Name, csv.RewardAmount[i], false, 0, false, "ItemUI", true);
                    itemIcon.AddTooltipHandler(itemTableCsv.Kind, itemTableCsv.ObjectId, csv.RewardAmount[i]);       
                }         
            }       
        }

        // The grid is repositioned once, after all icons are added.
        RewardIconGrid.Reposition();
    }
}
