/*
 * Popup summarising arena defense results. It fills wins, rank change and medals earned through
 * localised text templates, sets the up or down arrow and the medal currency icon, and then shows
 * itself. A null info leaves the popup untouched and hidden.
 */
using UnityEngine;

using Assets.GameClient.Script.Network.Handlers;

public class ArenaDefenseInfoPopup : PanelBase
{
	[SerializeField]	private UILabel			DefenseCount = null;
	[SerializeField]	private UILabel			RankChange = null;
	[SerializeField]	private UILabel			MedalCount = null;

	[SerializeField]	private GameObject		RankUp = null;
	[SerializeField]	private GameObject		RankDown = null;

	[SerializeField]	private UISprite		MedalIcon = null;

	public void ShowDefenseInfo(A.ArenaRankRewardInfo info)
	{
		if(null != info)
		{
			DefenseCount.text = string.Format(GameData.UITextRepository.Instance.GetText(90030), info.DefenseWinCount);
			// A zero change shows "-" and neither arrow. A positive change shows RankUp and a
			// negative one RankDown.
			RankChange.text = info.ChangeRank == 0 ? "-" : string.Format(GameData.UITextRepository.Instance.GetText(90031), info.ChangeRank);
			MedalCount.text = string.Format(GameData.UITextRepository.Instance.GetText(90032), info.RewardMedal);

			RankUp.SetActive(info.ChangeRank > 0);
			RankDown.SetActive(info.ChangeRank < 0);

			NGUIService.SetUISprite("NewGameUI", GameDataUtility.GetCurrencyIconName(Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ARENA_MEDAL), MedalIcon);

			Show();
		}
	}
}
