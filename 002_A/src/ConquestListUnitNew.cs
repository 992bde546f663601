/*
 * Draws one row of the conquest list. SetConquest binds an index and ConquestInfo, looks up the
 * table row, activates the row only when info is non-null, renames its GameObject and redraws
 * every widget. Each row listens for SelectConquestUnitMessage and shows its highlight only when
 * the broadcast index equals its own. OnTouch broadcasts that index, so every row, including this
 * one, updates together. Update refreshes the time labels and gauge about once per second while
 * the conquest has started. Reward icons are pooled and hidden, never destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ConquestListUnitNew : MonoBehaviour
{
    #region Scene objects
	
	[SerializeField]
	private UITexture Texture;
	[SerializeField]
	private UILabel Name;
	[SerializeField]
	private UISprite Rank;
	[SerializeField]
	private UILabel Time_Open;
	[SerializeField]
	private UILabel Time_Duration;
	
	/// <summary>
	/// Colors for the open/end label: not started, running and ended. The duration label always
	/// uses the finished color.
	/// </summary>
	[SerializeField]
	private Color LabelColor_Ready;
	[SerializeField]
	private Color LabelColor_Ing;
	[SerializeField]
	private Color LabelColor_Finished;
	
	[SerializeField]
	private UILabel SuccessRatio;
	[SerializeField]
	private UIProgressBar Time_Gauge;
	[SerializeField]
	private UIGrid RewardGrid;
	[SerializeField]
	private GameObject Selected;
	
	[SerializeField]
	private GameObject IsFinished;
	[SerializeField]
	private GameObject OnConquest;
	
    #endregion

    private string IconPath = "Prefab/UI/Scene/SceneCommon/Item/ItemIcon80";
    private List<ItemIconUI> IconList = new List<ItemIconUI>();

    /// <summary>
    /// Compared against each SelectConquestUnitMessage. Hidden rows are given int.MinValue.
    /// </summary>
    private int ConquestIdx;
    private ConquestInfo ConquestInfo;
    private ConquestTable ConquestTable;
    
    private float UpdateInterval = 1.0f;
    private float LastUpdate;
    
    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(SelectConquestUnitMessage), HandleSelectConquestUnitMessage);
    }
    
    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive == true)
        {
            MessagingSystem.Instance.DetachListener(typeof(SelectConquestUnitMessage), HandleSelectConquestUnitMessage);
        }
    }
    
    public void SetConquest(int idx, ConquestInfo info)
    {
        ConquestIdx = idx;
        ConquestInfo = info;
        ConquestTable = (ConquestInfo != null) ? Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.Find(ConquestInfo.ConquestId) : null;

        // A null info hides the row. The setters below still run and clear their widgets.
        gameObject.SetActive(ConquestInfo != null);
        
        // The name joins the running flag and enemy power padded to six digits. For example, a
        // running conquest with power 12345 becomes "Conquest_True_012345".
        this.name = string.Format("Conquest_{0}_{1}", (info != null && info.IsRun == true), (ConquestTable != null) ? ConquestTable.EnemyBattlepower.ToString("D6") : string.Empty);

        SetTexture();
        SetName();
        SetRank();
        SetRewardList();
        SetTimeLabels();
        SetTimeGauge();
        SetSuccessRatio();
        // Every rebind clears the highlight. It returns only through a later selection message.
        SetSelected(false);
        SetStatusGOs();
    }

    bool HandleSelectConquestUnitMessage(BaseMessage msg)
    {
        SelectConquestUnitMessage Msg = msg as SelectConquestUnitMessage;
        
        if (Msg != null)
        {
            SetSelected(Msg.ConquestIdx == ConquestIdx);
        }

        return true;
    }

    // Update is called once per frame
    void Update()
    {
        if (ConquestInfo == null)
        {
            return;
        }
        
        // Conquests that have not started show static text, so they are not refreshed.
        if (ConquestInfo.IsStarted == true && Time.time > LastUpdate + UpdateInterval)
        {
            LastUpdate = Time.time;
            
            SetTimeLabels();
            SetTimeGauge();
        }
    }
    
    public void OnTouch()
    {
        // Sent to all listeners, this row included, which then highlights itself through its own
        // handler.
        MessagingSystem.Instance.TriggerMessage(new SelectConquestUnitMessage(ConquestIdx));
    }
    
    void SetTexture()
    {
        string TexturePath = string.Empty;

        if (ConquestTable != null)
        {
            // The list uses a "_small" variant of the table's image path.
            TexturePath = string.Format("{0}_small", ConquestTable.ImagePath);
        }
        
        // Without a table row, the texture is cleared rather than loaded.
        Texture.mainTexture = string.IsNullOrEmpty(TexturePath) == true ? null : ResourceWrapper.Load(TexturePath) as Texture;
    }
    
    void SetName()
    {
        string Value = string.Empty;
        
        if (ConquestTable != null)
        {
            Value = ConquestTable.Name;
        }
        
        Name.text = Value;
    }
    
    void SetRank()
    {
        string Value = string.Empty;
        
        if (ConquestTable != null)
        {
            // "D2" pads the rank, so Rank 3 selects "CBT_Base/HeroFaceFrame_03". Without a table,
            // an empty sprite name is passed.
            Value = string.Format("CBT_Base/HeroFaceFrame_{0}", ConquestTable.Rank.ToString("D2"));
        }
        
        NGUIService.SetUISprite("NewGameUI", Value, Rank, false);
    }
    
    void SetRewardList()
    {
        if (ConquestTable == null)
        {
            return;
        }

        GameObject IconGameObject = ResourceWrapper.Load<GameObject>(IconPath);

        // The pool grows only when the prefab loaded. New icons cover indices from the current
        // pool size up to the reward count.
        if (IconList.Count < ConquestTable.RewardList.Count && IconGameObject != null)
        {
            for (int i = IconList.Count; i < ConquestTable.RewardList.Count; i++)
            {
                GameObject newIcon = NGUITools.AddChild(RewardGrid.gameObject, IconGameObject);
                IconList.Add(newIcon.GetComponent<ItemIconUI>());
                
                // Each new icon is given a UIDragScrollView bound to the scroll view on the grid
                // or its parent, so dragging an icon still scrolls the list.
                UIDragScrollView DragScroll = newIcon.GetComponent<UIDragScrollView>();
                
                if (DragScroll == null)
                {
                    DragScroll = newIcon.AddComponent<UIDragScrollView>();
                }
                
                UIScrollView ScrollView = RewardGrid.GetComponent<UIScrollView>();
                
                if (ScrollView == null)
                {
                    ScrollView = RewardGrid.transform.parent.GetComponent<UIScrollView>();
                }
                
                if (DragScroll != null && ScrollView != null)
                {
                    DragScroll.scrollView = ScrollView;
                }
            }
        }
        
        if (IconList.Count > 0)
        {
            for (int i = 0; i < IconList.Count; i++)
            {
                // Icons past the reward count stay pooled but hidden.
                if (i < ConquestTable.RewardList.Count)
                {
                    IconList[i].gameObject.SetActive(true);
                    NGUIService.SetCommonIcon(IconList[i].transform, ConquestTable.RewardList[i]);
                    IconList[i].AddTooltipHandler(ConquestTable.RewardList[i]);
                }
                else
                {
                    IconList[i].gameObject.SetActive(false);
                }
            }
        }
        
        RewardGrid.Reposition();
    }
    
    void SetTimeLabels()
    {
        if (ConquestInfo != null)
        {
            Time_Open.text = ConquestInfo.GetOpenEndString();
            
            // A started conquest shows the plain duration. One not yet started has it wrapped in
            // text 21008.
            Time_Duration.text = ConquestInfo.IsStarted == true ? ConquestInfo.GetDurationString(false, ConquestTable) : string.Format(GameData.UITextRepository.Instance.GetText(21008), ConquestInfo.GetDurationString(false, ConquestTable));
        }
        else
        {
            Time_Open.text = string.Empty;
            Time_Duration.text = string.Empty;
        }
        
        SetTimeLabelColor();
    }
    
    void SetTimeLabelColor()
    {
        Time_Duration.color = LabelColor_Finished;
        
        if (ConquestInfo != null)
        {
            if (ConquestInfo.IsStarted == false)
            {
                Time_Open.color = LabelColor_Ready;
            }
            else
            {
                // Ended means EndTime is already before the server time.
                if (ConquestInfo.EndTime < GamePlayer.Instance.serverTime)
                {
                    Time_Open.color = LabelColor_Finished;
                }
                else
                {
                    Time_Open.color = LabelColor_Ing;
                }
            }
        }
    }
    
    void SetSuccessRatio()
    {
        if (ConquestInfo != null && ConquestInfo.IsStarted == true)
        {
            // "P0" multiplies by 100 and drops decimals, so 0.85 shows as "85%" under an English
            // culture.
            SuccessRatio.text = ConquestInfo.SuccessRate.ToString("P0");
        }
        else
        {
            SuccessRatio.text = string.Empty;
        }
    }
    
    void SetTimeGauge()
    {
        if (ConquestInfo != null)
        {
            if (ConquestInfo.IsStarted == true)
            {
				float fRatio = 0f;
				
				if (ConquestInfo.IsEnded())
				{
					fRatio = 0f;
				}
                else
                {
                    // Same remaining fraction as the detail panel. For example, PlayTime 30 gives
                    // 1800 s total, and 600 s left gives a gauge of about 0.33.
                    double RemainSec = (ConquestInfo.EndTime - GamePlayer.Instance.serverTime).TotalSeconds;
                    double TotalSec = new TimeSpan(0, ConquestTable.PlayTime, 0).TotalSeconds;
                    
                    fRatio = (float) (RemainSec / TotalSec);
                }
                
                Time_Gauge.value = fRatio;
                Time_Gauge.foregroundWidget.color = Color.cyan;
			}
			else
			{
				// Not started shows a full white gauge. Running shows cyan.
				Time_Gauge.value = 1f;
                Time_Gauge.foregroundWidget.color = Color.white;
			}
        }
        else
        {
            Time_Gauge.value = 0f;
        }
    }

    void SetSelected(bool bSelected)
    {
        Selected.SetActive(bSelected);
    }

    void SetStatusGOs()
    {
        // Both markers use strict comparisons, so at the exact instant EndTime equals the server
        // time neither is shown.
        IsFinished.SetActive(ConquestInfo != null && ConquestInfo.IsStarted == true && ConquestInfo.EndTime < GamePlayer.Instance.serverTime);
        OnConquest.SetActive(ConquestInfo != null && ConquestInfo.IsStarted == true && ConquestInfo.EndTime > GamePlayer.Instance.serverTime);
    }
}
