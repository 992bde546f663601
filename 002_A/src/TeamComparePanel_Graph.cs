using UnityEngine;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Bar graphs of the team compare panel: my team's battle power against the opponent's, each bar
/// filled by its share of the two.
/// </summary>
public class TeamComparePanel_Graph : MonoBehaviour
{
	[SerializeField] private GameObject[]	planeGraphs		= null;
	[SerializeField] private UISprite		myPowerBar		= null;
	[SerializeField] private UISprite		enemyPowerBar	= null;
	[SerializeField] private UILabel		myPowerLabel	= null;
	[SerializeField] private UILabel		enemyPowerLabel	= null;

	public void ShowPlaneGraphs(bool show)
	{
		if (planeGraphs == null)
			return;

		for (int i = 0; i < planeGraphs.Length; i++)
		{
			if (planeGraphs[i] != null)
				planeGraphs[i].SetActive(show);
		}
	}

	/// <summary>
	/// The opponent's power is known for a league team (opponent = its team id); other match
	/// types show only my team.
	/// </summary>
	public void RefreshGraph(MatchTypes mode, int opponent, bool animate)
	{
		float myPower = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(mode);
		float enemyPower = 0f;
		if (mode == MatchTypes.League)
		{
			LeagueTeamInfo teamInfo = GamePlayer.Instance.LeagueComponent.GetTeamInfo(opponent);
			if (teamInfo != null)
				enemyPower = teamInfo.GetTeamBattlepower();
		}

		float total = myPower + enemyPower;
		SetBar(myPowerBar, myPowerLabel, myPower, total > 0f ? myPower / total : 0f);
		SetBar(enemyPowerBar, enemyPowerLabel, enemyPower, total > 0f ? enemyPower / total : 0f);
	}

	private void SetBar(UISprite bar, UILabel label, float power, float ratio)
	{
		if (label != null)
			label.text = ((int)power).ToString();
		if (bar != null)
			bar.fillAmount = ratio;
	}
}
