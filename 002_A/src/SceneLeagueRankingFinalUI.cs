/*
 * Shows the final league result: the player's last rank, the win and loss record, and the rank
 * reward. Gold is summed into one label and the other reward items are laid out as icons in a
 * grid. Init is the entry point: it toggles the whole object, closes both info popups, then fills
 * the labels and rewards. The two button handlers open those popups again by calling Show on their
 * PanelBase.
 */
using UnityEngine;
using System.Linq;


public class SceneLeagueRankingFinalUI : MonoBehaviour
{
	[SerializeField] private UILabel	FinalRank		= null;
	[SerializeField] private UILabel	MatchRecord_Win	= null;
	[SerializeField] private UILabel	MatchRecord_Lose= null;
	[SerializeField] private UISprite	IconGold		= null;
	[SerializeField] private UILabel	RewardGold		= null;
	[SerializeField] private string     RewardIconPrefPath = null;
	[SerializeField] private UIGrid     RewardIconGrid	= null;
    [SerializeField] private GameObject LeagueRaidInfo = null;
    [SerializeField] private GameObject LeagueTournamentInfo = null;

	public void Init(bool show)
	{
		this.gameObject.SetActive(show);
		// When hidden, nothing is refreshed, so the labels keep the values from the last Init that
		// showed the panel.
		if (show == false)
			return;
        //  팝업에 관한 건 요거에서 다루게 한다
        if (LeagueRaidInfo != null)
        {
            LeagueRaidInfo.SetActive(false);
        }
        if (LeagueTournamentInfo != null)
        {
            LeagueTournamentInfo.SetActive(false);
        }

		SetLeagueResultLabels();
		SetLeagueResultRewards();
	}

	void SetLeagueResultLabels()
	{
		FinalRank.text = string.Format(GameData.UITextRepository.Instance.GetText(10542), GamePlayer.Instance.LeagueComponent.GetMyLastRank());
		LeagueTeamInfo teamInfo;
		// Without team info for the player, both record labels are cleared rather than left with
		// old text.
		if (GamePlayer.Instance.LeagueComponent.TryGetMyTeamInfo(out teamInfo))
		{
			MatchRecord_Win.text  = string.Format(GameData.UITextRepository.Instance.GetText(10519), teamInfo.dwMatchWin);
			MatchRecord_Lose.text = string.Format(GameData.UITextRepository.Instance.GetText(10520), teamInfo.dwMatchLose);
		}
		else
		{
			MatchRecord_Win.text = string.Empty;
			MatchRecord_Lose.text = string.Empty;
		}
	}
	
	void SetLeagueResultRewards()
	{
		int myRank = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
		var leagueRewardTables = A.LeagueRewardRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
		// Takes the first rank-reward row whose range holds the rank, inclusive at both ends,
		// since !(RankMax < myRank) means myRank <= RankMax. Rank 3 matches a 1–3 row but not a
		// 4–10 row, and no match gives null.
		var leagueRewardTable = leagueRewardTables.Find(x => x.Type == LeagueRewardType.LeagueRankReward && x.RankMin <= myRank && !(x.RankMax < myRank));
		
		// Icons from an earlier Init are removed first so repeated calls do not stack rewards.
		NGUIService.DestroyAllChildUI(RewardIconGrid.transform);
		if (leagueRewardTable != null)
		{
			// Gold can appear in several entries and all of them are summed. Amounts 1000 and 500
			// show "1,500" under N0 in a culture that groups with commas.
			var gold = new System.Collections.Generic.List<CommonItemObject>(leagueRewardTable.ItemList.Where(x => x.Kind == (int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY && x.ObjectId == (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_GOLD));
			var totalGold = gold.Sum(x => x.Amount);
            RewardGold.text = totalGold.ToString("N0");
            // Lays the gold icon and amount out together after the label's text, and so its width,
            // has changed.
            NGUIService.AlignObjectsPositionWidth(400f, 0f, new UIWidget[2] { IconGold, RewardGold });
            GameObject resource = ResourceWrapper.Load<GameObject>(RewardIconPrefPath);
            // If the icon prefab fails to load, the gold label is still set, but no item icons are
            // made and the grid is not repositioned.
            if (resource == null)
                return;
            for (int i = 0; i < leagueRewardTable.ItemList.Count; i++)
            {
                // Gold is already shown in the label, so it gets no icon.
                if (leagueRewardTable.ItemList[i].Kind == (int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY && leagueRewardTable.ItemList[i].ObjectId == (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_GOLD)
                    continue;
                GameObject obj = NGUITools.AddChild(RewardIconGrid.gameObject, resource);
                NGUIService.SetCommonIcon(obj.transform, leagueRewardTable.ItemList[i]);
                var iconUI = obj.GetComponent<ItemIconUI>();
                iconUI.AddTooltipHandler(leagueRewardTable.ItemList[i]);
            }
            RewardIconGrid.Reposition();
		}
		else
		{
			RewardGold.text = string.Empty;
		}
	}

    //  보물찾기 팝업과 결승전 토너먼트 진출리스트 팝업을 띄운다.
    public void OnButtonRaid()
    {
        //  보물찾기 팝업의 Show 필수!!
        if (LeagueRaidInfo)
        {
            LeagueRaidInfo.GetComponent<PanelBase>().Show();
        }
    }
    public void OnButtonTournament()
    {
        //  결승전 토너먼트 팝업의 Show 필수!!!
        if (LeagueTournamentInfo)
        {
            LeagueTournamentInfo.GetComponent<PanelBase>().Show();
        }
    }
}
