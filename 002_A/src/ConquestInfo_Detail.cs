/*
 * Fills a detail panel for one conquest picked by index. SetConquestIdx stores the index and calls
 * Setup. Setup looks up the player's ConquestInfo and its ConquestTable row, then runs every
 * setter to fill the thumbnail, time labels, gauge, enemy power, weak-class icons, reward icons
 * and hero experience. If no conquest is found, the panel deactivates itself. While active, Update
 * refreshes only the time labels and gauge, about once per Interval seconds. The class and reward
 * icons are pooled: the lists only ever grow, and icons past the current count are hidden rather
 * than destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using VALMEBEX.GameLogic.Character;

public class ConquestInfo_Detail : MonoBehaviour
{
    #region Scene objects
	
	[SerializeField]
	private HeroThumbLarge Thumb;
	[SerializeField]
	private UILabel Time_OpenEnd;
	[SerializeField]
	private UILabel Time_Running;
	[SerializeField]
	private UIProgressBar Time_Gauge;
	[SerializeField]
	private UILabel EnemyPower;
	[SerializeField]
	private UIGrid ClassGrid;
	[SerializeField]
	private UIGrid RewardGrid;
	[SerializeField]
	private UILabel HeroExp;
	
	#endregion

    /// <summary>
    /// Class icon prefab path and its pool. The pool grows on demand in SetClassGrid and is reused
    /// across conquests.
    /// </summary>
    private string ClassIconPref = "Prefab/UI/Scene/SceneConquest/ClassIcon";
    private List<UISprite> ClassIconList = new List<UISprite>();
    
    private string IconPrefPath = "Prefab/UI/Scene/SceneCommon/Item/ItemIcon80";
    private List<ItemIconUI> RewardList = new List<ItemIconUI>();
    
    /// <summary>
    /// Key into GamePlayer.Instance.ConquestComponent. It is set only through SetConquestIdx.
    /// </summary>
    private int ConquestIdx;
    private ConquestInfo ConquestInfo;
    private ConquestTable ConquestTable;
    
    /// <summary>
    /// Throttle for Update: time labels and gauge are redrawn at most once per Interval seconds of
    /// Time.time.
    /// </summary>
    private float Interval = 1.0f;
    private float LastUpdate;

    /// <summary>
    /// Public entry point. Every call redoes the lookup and redraws the whole panel, even for the
    /// same index.
    /// </summary>
    public void SetConquestIdx(int conquestIdx)
    {
        ConquestIdx = conquestIdx;
        Setup();
    }
    
    void Setup()
    {
        ConquestInfo info;

        if (GamePlayer.Instance.ConquestComponent.TryGetValue(ConquestIdx, out info) == true)
        {
            // Activating here lets Update start ticking. An inactive GameObject receives no Update
            // calls.
            gameObject.SetActive(true);
            ConquestInfo = info;
            // The setters below check ConquestTable for null, so a missing table row leaves those
            // parts blank or hidden instead of failing.
            ConquestTable = Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.Find(ConquestInfo.ConquestId);
            
            SetThumbnail();
            SetTimeLabels();
            SetTimeGague();
            SetEnemyPower();
            SetClassGrid();
            SetRewardGrid();
            SetHerExp();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void SetThumbnail()
    {
        if (ConquestTable != null)
        {
            Thumb.Init(ConquestTable.Rank, string.Empty, 0, HeroTypes.None, ConquestTable.Name, string.Empty);
            Thumb.SetPortraitTexture(ConquestTable.ImagePath);
            Thumb.gameObject.SetActive(true);
            // The thumbnail's on-conquest marker follows IsRun.
            Thumb.SetOnConquest(ConquestInfo != null && ConquestInfo.IsRun);
        }
        else
        {
            Thumb.gameObject.SetActive(false);
        }
    }

    void SetTimeGague()
    {
        if (ConquestInfo != null)
        {
            if (ConquestInfo.IsStarted == true)
            {
				float fRatio = 0f;
				
				// An ended conquest or a missing table row shows an empty gauge. Otherwise the
				// gauge holds the remaining fraction. For example, with PlayTime 60 the total is
				// 3600 s, and 900 s left gives 0.25, so it drains from 1 toward 0.
				if (ConquestInfo.IsEnded() || ConquestTable == null)
				{
					fRatio = 0f;
				}
                else
                {
                    double RemainSec = (ConquestInfo.EndTime - GamePlayer.Instance.serverTime).TotalSeconds;
                    // PlayTime is read as minutes.
                    double TotalSec = new TimeSpan(0, ConquestTable.PlayTime, 0).TotalSeconds;
                    
                    fRatio = (float) (RemainSec / TotalSec);
                }
                
                Time_Gauge.value = fRatio;
                Time_Gauge.foregroundWidget.color = Color.cyan;
            }
            else
            {
                // A conquest that has not started shows a full white gauge. A running one is cyan.
                Time_Gauge.value = 1f;
                Time_Gauge.foregroundWidget.color = Color.white;
            }
        }
        else
        {
            Time_Gauge.value = 0f;
        }
    }

    void SetTimeLabels()
    {
        if (ConquestInfo != null)
        {
            Time_OpenEnd.text = ConquestInfo.GetOpenEndString();
            Time_Running.text = ConquestInfo.GetDurationString(true, ConquestTable);
        }
        else
        {
            Time_OpenEnd.text = string.Empty;
            Time_Running.text = string.Empty;
        }
    }

    void SetEnemyPower()
    {
        // "N0" formats with group separators and no decimals, for example 1234567 as "1,234,567"
        // under an English culture.
        EnemyPower.text = ConquestTable != null ? ConquestTable.EnemyBattlepower.ToString("N0") : string.Empty;
    }
    
    void SetClassGrid()
    {
        if (ConquestTable == null)
        {
            return;
        }
        
        // The prefab is loaded only when the pool must grow. New icons are added for indices from
        // the current pool size up to the needed count.
        if (ClassIconList.Count < ConquestTable.WeakHeroes.Count)
        {
            GameObject IconGameObject = ResourceWrapper.Load<GameObject>(ClassIconPref);

            for (int i = ClassIconList.Count; i < ConquestTable.WeakHeroes.Count; i++)
            {
                GameObject newIcon = NGUITools.AddChild(ClassGrid.gameObject, IconGameObject);
                ClassIconList.Add(newIcon.GetComponent<UISprite>());
            }
        }

        // Icons beyond WeakHeroes.Count stay in the pool but are hidden. Reposition then lays out
        // only the visible ones.
        for (int i = 0; i < ClassIconList.Count; i++)
        {
            if (i < ConquestTable.WeakHeroes.Count)
            {
                ClassIconList[i].gameObject.SetActive(true);
                NGUIService.SetHeroClassUISprite(ClassIconList[i], ConquestTable.WeakHeroes[i], false);
            }
            else
            {
                ClassIconList[i].gameObject.SetActive(false);
            }
        }
        
        ClassGrid.Reposition();
    }
    
    void SetRewardGrid()
    {
        if (ConquestTable == null)
        {
            return;
        }
        
        // Same grow-only pooling as the class grid. Each visible icon is re-bound to its reward
        // and given a tooltip on every refresh.
        if (RewardList.Count < ConquestTable.RewardList.Count)
        {
            GameObject IconGameObject = ResourceWrapper.Load<GameObject>(IconPrefPath);
            
            for (int i = RewardList.Count; i < ConquestTable.RewardList.Count; i++)
            {
                GameObject newIcon = NGUITools.AddChild(RewardGrid.gameObject, IconGameObject);
                RewardList.Add(newIcon.GetComponent<ItemIconUI>());
            }
        }

        for (int i = 0; i < RewardList.Count; i++)
        {
            if (i < ConquestTable.RewardList.Count)
            {
                RewardList[i].gameObject.SetActive(true);
                NGUIService.SetCommonIcon(RewardList[i].transform, ConquestTable.RewardList[i]);
                RewardList[i].AddTooltipHandler(ConquestTable.RewardList[i]);
            }
            else
            {
                RewardList[i].gameObject.SetActive(false);
            }
        }
        
        RewardGrid.Reposition();
    }
    
    void SetHerExp()
    {
        if (ConquestTable == null)
        {
            // Clears the label so a previous conquest's value does not linger.
            HeroExp.text = string.Empty;
            return;
        }

        // Ratio is a bonus fraction of the base HeroExp. For example, HeroExp 1000 and Ratio 0.2
        // give Additional 200, and the shown value becomes "1,200[FFC800](+200)" inserted into
        // text 21006.
        float Ratio = GamePlayer.Instance.ResearchLabComponent.GetAdditionalHeroExpForConquest();
        
        int Additional = 0;
        
        string AdditionalStr = string.Empty;
        
        if (Ratio > 0f)
        {
            // The int cast truncates, so 333 × 0.15 = 49.95 becomes 49.
            Additional = (int) (ConquestTable.HeroExp * Ratio);
            AdditionalStr = string.Format("[FFC800](+{0})", Additional.ToString("N0"));
        }

        // When there is no bonus, AdditionalStr stays empty and only the base amount is shown.
        HeroExp.text = string.Format(GameData.UITextRepository.Instance.GetText(21006), string.Format("{0}{1}", (ConquestTable.HeroExp + Additional).ToString("N0"), AdditionalStr));
    }
    
    void Update()
    {
        // Only time-dependent parts are refreshed here. The grids and exp change only through
        // Setup.
        if (LastUpdate + Interval < Time.time)
        {
            LastUpdate = Time.time;

            SetTimeLabels();
            SetTimeGague();
        }
    }
}
