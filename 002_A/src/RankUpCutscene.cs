/*
 * Shows the account rank-up cutscene: the new rank, the energy given at that rank with its icon,
 * the lines of contents info and the reward icons. ShowRankUpCutscene activates the object, fills
 * every part from the rank table entry and the reward list, and after a frame passes the reward
 * count plus one to the animator. Disabling the object announces completion with a
 * PVEResultPopupCompletedMessage. A null result only deactivates the object, which sends that same
 * message through OnDisable if the object had been active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RankUpCutscene : CutsceneBase
{
	[SerializeField]
    private UILabel RankLabel;
	
	[SerializeField]
    private UILabel EnergyLabel;

	[SerializeField]
    private UILabel[] ContentsInfoList;

	[SerializeField]
	private Transform EnergyIcon;
	
	[SerializeField]
    private Transform[] RewardItemList;

	[SerializeField]
	private Animator CutsceneAnimator;

	protected override void OnDisable()
	{
		base.OnDisable();
		
		// Sent on every disable, whether the cutscene ended normally or a null result deactivated
		// it.
		MessagingSystem.Instance.TriggerMessage(new PVEResultPopupCompletedMessage());
	}
	
    public void ShowRankUpCutscene(TcpJson.RankUpResult rankUpInfo)
    {
        if (rankUpInfo == null)
        {
        	gameObject.SetActive(false);
        }
        else
        {
			gameObject.SetActive(true);
			
			// The energy label and icon setters return early when this entry is null.
			AccountRankCSV csv = GameData.AccountRankRepository.Instance.Find(rankUpInfo.NewRank);
			
			SetRankLabel(rankUpInfo.NewRank);
			SetEnergyLabel(csv);
			SetContentInfoList(csv);
			SetEnergyIcon(csv);
			
			SetRewards(rankUpInfo.Reward);
			
			// Resets before the coroutine below sets the new count.
			ResetAnimator();
			
			StartCoroutine(SetRewardCount(rankUpInfo.Reward));
        }
    }
    
    void SetRankLabel(int rank)
    {
    	if (RankLabel == null)
    	{
    		return;
    	}
    	
    	RankLabel.text = rank.ToString("N0");
    }
    
    void SetEnergyLabel(AccountRankCSV csv)
    {
    	if (EnergyLabel == null || csv == null)
    	{
    		return;
    	}
    	
    	EnergyLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(24000), csv.energy.ToString("N0"));
    }
    
    void SetContentInfoList(AccountRankCSV csv)
    {
    	if (ContentsInfoList == null)
    	{
    		return;
    	}
    	
    	// Lines are split on CR LF or on a literal backslash followed by n, and empty pieces are
    	// dropped; for example, a backslash-n between "A" and "B" gives two lines, and labels
    	// beyond the split count are cleared.
    	string[] splitStrs = string.IsNullOrEmpty(csv.contentsinfo) ? null : csv.contentsinfo.Split(new string[] { "\r\n", "\\n" }, System.StringSplitOptions.RemoveEmptyEntries); 
    	
    	for (int i = 0; i < ContentsInfoList.Length; ++i)
    	{
    		if (ContentsInfoList[i] == null)
    		{
    			continue;
    		}
    		
    		if (splitStrs != null && i < splitStrs.Length)
    		{
    			ContentsInfoList[i].text = splitStrs[i];
    		}
    		else
    		{
    			ContentsInfoList[i].text = string.Empty;
    		}
    	}
    }
    
    void SetEnergyIcon(AccountRankCSV csv)
    {
    	if (EnergyIcon == null || csv == null)
    	{
    		return;
    	}
    	
    	NGUIService.SetCommonIcon(EnergyIcon, (int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ENERGY, csv.energy, true);
    	// The icon name encodes kind, currency type and amount, as in energy_K_C_50 for 50 energy.
    	EnergyIcon.name = string.Format("energy_{0}_{1}_{2}", (int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ENERGY, csv.energy);
    	EnergyIcon.GetComponent<ItemIconUI>().AddTooltipHandler((int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ENERGY, csv.energy);
    }
    
    void SetRewards(List<CommonObjectInfo> list)
    {
    	if (RewardItemList == null)
    	{
    		return;
    	}
    	
    	for (int i = 0; i < RewardItemList.Length; ++i)
    	{
    		if (RewardItemList[i] == null)
    		{
    			continue;
    		}
    		
    		// Slots past the end of the list are hidden, and every slot is hidden when the list is
    		// null.
    		if (list != null && i < list.Count)
    		{
    			RewardItemList[i].gameObject.SetActive(true);

    			NGUIService.SetCommonIcon(RewardItemList[i], list[i]);

    			// The name encodes kind, object id and amount of the reward shown in that slot.
    			RewardItemList[i].name = string.Format("reward_{0}_{1}_{2}", list[i].Kind, list[i].ObjectId, list[i].Amount);

    			RewardItemList[i].GetComponent<ItemIconUI>().AddTooltipHandler(list[i]);
    		}
    		else
    		{
    			RewardItemList[i].gameObject.SetActive(false);
    		}	
    	}
    }
    
    IEnumerator SetRewardCount(List<CommonObjectInfo> list)
    {
        // Waits for the end of the frame, after ShowRankUpCutscene has activated the object and
        // reset the trigger.
        yield return new WaitForEndOfFrame();
        
        if (CutsceneAnimator)
        {
    		// Example: 3 rewards set 4, and a null list sets 1.
    		CutsceneAnimator.SetInteger("RewardsCount", 1 + (list != null ? list.Count : 0));
        }
        
        yield return true;
    }
    
    void ResetAnimator()
    {
    	if (CutsceneAnimator == null)
    	{
    		return;
    	}
    	
    	CutsceneAnimator.ResetTrigger("RewardsCount");
    }
}
