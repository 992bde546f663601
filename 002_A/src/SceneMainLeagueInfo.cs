/*
 * Displays one league grade's requirements and rewards, with one toggle per grade. On enable, Init
 * hides the toggles of grades marked not open, then selects and marks the player's current grade,
 * or hides the info block when that grade has no toggle. When a toggle changes, SetLeagueInfo
 * takes the grade from the first character of the toggle's name and RefreshLeagueInfo fills the
 * labels, the reward icon and the ranking rows from the league grade and league reward tables.
 */
using UnityEngine;
using System;

public class SceneMainLeagueInfo : PanelBase {

    [SerializeField]
    private GameObject      LeagueInfoObject;

    [SerializeField]
    private UILabel         leagueName;
    [SerializeField]
    private UISprite        leagueTrophy;
    [SerializeField]
    private GameObject      isMyLeague;

    [SerializeField]
    private UILabel         prevLeagueRankRequirement;
    [SerializeField]
    private UILabel         teamPowerRequirement;

    [SerializeField]
    private UILabel         winReward;
    [SerializeField]
    private UILabel         winRewardEnergy;
    [SerializeField]
    private UILabel         loseReward;

    [SerializeField]
    private SceneMainLeagueInfoRankingUnitUI[] rankingRewards;

    [SerializeField]
    private UIToggle[]          leagueGrades;
    [SerializeField]
    private GameObject[]        isMyLeagues;

    protected override void OnEnable()
    {
        base.OnEnable();
        Init();
    }

    public void Init()
    {
        // Clears every "my league" marker before the current grade is marked.
        for (int i = 0; i < isMyLeagues.Length; i++)
        {
            isMyLeagues[i].SetActive(false);
        }

        for (int i = 0; i < leagueGrades.Length; i++)
        {
            LeagueGradeCSV csv;
            // Toggle index i stands for grade i+1. A toggle is hidden only when its table entry
            // exists and has open == 0; toggles with no entry stay visible.
            if (A.LeagueGradeRepository.Instance.TryGetValue(i + 1, out csv) && csv.open == 0)
            {
                leagueGrades[i].gameObject.SetActive(false);
            }
        }

        var currentGrade = GamePlayer.Instance.LeagueComponent.currentGrade;

        // For example, grade 3 with five toggles selects toggles[2]. A grade of 0, or one above
        // the toggle count, hides the info block instead.
        if (currentGrade <= leagueGrades.Length && currentGrade > 0)
        {
            leagueGrades[currentGrade - 1].value = true;
            isMyLeagues[currentGrade - 1].SetActive(true);
        }
        else
        {
            LeagueInfoObject.SetActive(false);
        }
    }


    public void SetLeagueInfo()
    {
        // Toggle callbacks also fire when a toggle is switched off; those calls are ignored.
        if (UIToggle.current.value == false)
        {
            return;
        }

        // Only the first character of the name is parsed, so a name like "3_..." yields grade 3
        // and grades must be single digits.
        int leagueGrade = Convert.ToInt32(UIToggle.current.name.Substring(0, 1));
        RefreshLeagueInfo(leagueGrade);
    }

    public void RefreshLeagueInfo(int leagueGrade)
    {
        LeagueGradeCSV leagueData;

        if (A.LeagueGradeRepository.Instance.TryGetValue(leagueGrade, out leagueData))
        {
            LeagueInfoObject.SetActive(true);

            NGUIService.SetLeagueGradeIcon(leagueTrophy, leagueGrade, "NewGameUI", "CBT_Icon");
            NGUIService.SetLeagueGradeText(leagueName, leagueGrade, "{0}");
            isMyLeague.SetActive(leagueGrade == GamePlayer.Instance.LeagueComponent.currentGrade);

            LeagueGradeCSV prevLeague;
            // Grade 1 looks up grade 0. When no previous entry exists, the requirement label is
            // emptied.
            if (A.LeagueGradeRepository.Instance.TryGetValue(leagueGrade - 1, out prevLeague))
            {
                prevLeagueRankRequirement.text = string.Format(GameData.UITextRepository.Instance.GetText(10541), prevLeague.league_name, prevLeague.promotion);
            }
            else
            {
                prevLeagueRankRequirement.text = string.Empty;
            }

            teamPowerRequirement.text = GameData.UITextRepository.Instance.GetText(10540, new string[] { leagueData.min_team_power.ToString() });

            winReward.text = leagueData.reward_setwin.ToString();
            winRewardEnergy.text = leagueData.Match_win_reward_amount.ToString();
            SetMatchWinRewardIcon(leagueData);

            loseReward.text = leagueData.reward_setlose.ToString();

            // Fills ranking rows in table order until the UI rows run out. Rows beyond the number
            // of rewards keep whatever they showed before.
            var rewardsList = A.LeagueRewardRepository.Instance.Find(leagueData.LeagueGradeId);
            int rankingUIData = 0;

            foreach (var item in rewardsList)
            {
                if (rankingUIData >= rankingRewards.Length)
                {
                    break;
                }

                rankingRewards[rankingUIData].Init(item);
                rankingUIData += 1;
            }
        }
        else
        {
            LeagueInfoObject.SetActive(false);
        }
    }

    void SetMatchWinRewardIcon(LeagueGradeCSV gradeCSV)
    {
        // Resolves the match-win reward's icon from the common object table. The sprite lives on
        // an "EnergyIcon" sibling of the amount label and is shown at half scale.
        var rewardCSV = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(gradeCSV.Match_win_reward_kind, gradeCSV.Match_win_reward_objectid);

        var icon = winRewardEnergy.transform.parent.FindChild("EnergyIcon");
        var sprite = icon.GetComponent<UISprite>();
        NGUIService.SetUISprite("ItemUI", rewardCSV.IconName, sprite, true);
        icon.localScale = new Vector3(0.5f, 0.5f, 1.0f);
    }
}
