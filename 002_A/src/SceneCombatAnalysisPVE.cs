/*
 * Shows the result screen of a single-player stage battle. Setting stageId loads the stage row
 * that the title, reward and opponent-name code reads, so it has to be set before those methods
 * run. The player's team is always placed on the left. The next-game, replay and tip buttons are
 * hidden before the base button setup runs, and the battle summary is cleared when the component
 * is disabled.
 */
using UnityEngine;
using Newtonsoft.Json;

public class SceneCombatAnalysisPVE : SceneCombatAnalysis
{
	private int _stageId;
	public SceneCombatAnalysisPVE() {}

	public int stageId
	{
		get { return _stageId; }
		set
		{
			_stageId = value;
			// The stage row is looked up again on every set. If Find yields null, SetPageTeamName
			// and SetupTitle return without touching their labels.
			stageTable = PVEStageCSVRepository.Instance.Find(stageId);
		}
	}

	private PVEStageTable stageTable
	{ get; set; }

	public override void DecideIsLeftMine()
	{
		isLeftMyTeam = true;
	}

	public override void SetPageTeamName(Transform teamNameLabel, bool isMyTeam)
	{
		if(teamNameLabel == null)
			return;

		if(stageTable == null)
			return;

		UILabel label = teamNameLabel.GetComponent<UILabel>();

		string name;
		if(isMyTeam)
			name = GamePlayer.Instance.PlayerName;
		else
			name = GameData.UITextRepository.Instance.GetText(stageTable.team_name_id);

		label.text = name;
	}

	public override void SetupButtons()
	{
		if (panelButtons == null) return;

		if (panelButtons.FindChild("ButtonNextGame"))
			panelButtons.FindChild ("ButtonNextGame").gameObject.SetActive (false);

		if(panelButtons.FindChild("ButtonReplay"))
			panelButtons.FindChild ("ButtonReplay").gameObject.SetActive (false);

		if(panelButtons.FindChild("ButtonTip"))
			panelButtons.FindChild("ButtonTip").gameObject.SetActive (false);

		base.SetupButtons ();
	}

	public override void SetupTitle()
	{
		if (panelCommonInfo == null || stageTable == null) return;

		if (panelCommonInfo.FindChild ("RewardGold")) {
			// Gold shows the stage's clear_gold only on a win; a loss shows "0".
			int goldToGet = (IsMyWin () ? stageTable.clear_gold : 0);
			panelCommonInfo.FindChild ("RewardGold").GetComponent<UILabel> ().text = (IsMyWin () ? GameDataUtility.GetNumberString (stageTable.clear_gold) : "0");
		}

		if(panelCommonInfo.FindChild("Title"))
		{
			PVEAreaTable areaTable = GameData.PVEAreaRepository.Instance.Find(stageTable.idArea);
			// When the regular area table has no entry, the area is looked up as an event dungeon.
			// If both lookups fail, the title starts with an empty area name, giving " / "
			// followed by the team name.
			if(areaTable == null)
				GamePlayer.Instance.EventComponent.TryGetEventDungeon(stageTable.idArea,false, out areaTable);

			panelCommonInfo.FindChild("Title").GetComponent<UILabel>().text = 
				string.Format("{0} / {1}", areaTable != null ? areaTable.AreaName : string.Empty, GameData.UITextRepository.Instance.GetText(stageTable.team_name_id));
		}
	}

	public override void MsgHandler( GameObject sender, string msg )
	{
		base.MsgHandler(sender, msg);
	}

    protected override void OnDisable()
    {
        battleSummary = null;
        base.OnDisable();
    }
}
