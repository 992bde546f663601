/*
 * Shows the league battle result screen with a gold bonus breakdown. Init stores the day, hour and
 * set, then builds the breakdown from reward bonus info looked up with those three values. It then
 * starts the base SetupUI coroutine, plays a win or defeat animation, and shows the screen.
 * SetupLeagueUI multiplies the grade's set-win reward by ratios from the league gold repository
 * for result, heroes killed or alive, play time, card use, use count and max kills. It writes a
 * text line per category and a total. Replay asks for confirmation before loading the league
 * battle scene, and exit returns to the league scene.
 */
using System;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Data;

public class SceneCommonLeagueResult : SceneBattleResultBase
{
    [SerializeField]
    private UILabel TotalText;

    [SerializeField]
    private UILabel HeroBonusTitleText;

    [SerializeField]
    private UILabel[] ResultText;

    [SerializeField]
    private CombatAnalysis_HeroTitle KillTitle; 

    [SerializeField]
    private GameObject BlueBG;

    [SerializeField]
    private GameObject RedBG;

    /// <summary>
    /// Day, Hour and Set form the lookup key for GetRewardBonusInfo.
    /// </summary>
    private int Day;

    private int Hour;

    private int Set;

    protected override bool Win
    {
        get
        {
            if (battleSummary == null)
                return false;

            var myTeam = GamePlayer.Instance.TeamSwapped ?  TeamSide.Right : TeamSide.Left;
            return battleSummary.Winner == myTeam;
        }
    }

    public void Init(int day, int hour, int set, Battle.MatchResult summary)
    {
        Init(summary);

        // These must be set before SetupLeagueUI, because it reads them through
        // GetRewardBonusInfo.
        Day = day;
        Hour = hour;
        Set = set;

        SetupLeagueUI();

        StartCoroutine(SetupUI(null));
        resultAnimator.Play(Win ? "League_Win" : "League_Defeat");
        Show();
    }

    protected void SetupLeagueUI()
    {
        gameObject.SetActive(true);

        // Grade data for the player's current league grade. Its reward_setwin is the base for
        // every bonus below, even on a loss.
        var data = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);

        var winOrLoseBonus = data.reward_setwin;

        var info = GetRewardBonusInfo();
        // Without info, the method returns before any bonus label or the total is written, but
        // Init still plays the animation and shows the screen.
        if (info == null)
            return;
        // TeamPower must match an enum member name exactly; Enum.Parse throws otherwise.
        var powerDiff = (LeagueGoldTeamPowerCompare)Enum.Parse(typeof(LeagueGoldTeamPowerCompare), info.TeamPower);
        var bonusSum = new int[ResultText.Length];

        // 승무패
        var index = -1;
        // Each ratio call also reports a slot through index. Only index 2 or higher adds into
        // bonusSum[index - 1], so index 0 or 1 leaves bonusSum unchanged. The cast truncates, so a
        // reward of 100 with a ratio of 0.155 gives 15. bonusSum has ResultText.Length entries,
        // and index - 1 must stay below that.
        var resultBonus = (int)(winOrLoseBonus * A.LeagueGoldRepository.Instance.GetResultRatio(info.Result, powerDiff, out index));
        if (index > 1)
            bonusSum[index - 1] += resultBonus;

        // 생사
        var heroDetailBonus = (int)(winOrLoseBonus * A.LeagueGoldRepository.Instance.GetHeroResultRatio(info.Result, (info.Result == 0 ? info.KillHero : info.LiveHero), powerDiff, out index));
        if (index > 1)
            bonusSum[index - 1] += heroDetailBonus;


        var playTimeBonus = (int)(winOrLoseBonus * A.LeagueGoldRepository.Instance.GetPlayTimeRatio(info.Result, info.PlayTime, powerDiff, out index));
        if (index > 1)
            bonusSum[index - 1] += playTimeBonus;

        var useCardBonus = (int)(winOrLoseBonus * A.LeagueGoldRepository.Instance.GetUseCardRatio(info.UseCard, powerDiff, out index));
        if (index > 1)
            bonusSum[index - 1] += useCardBonus;

        var useCountBonus = (int)(winOrLoseBonus * A.LeagueGoldRepository.Instance.GetUseCountRatio(info.UseCount, powerDiff, out index));
        if (index > 1)
            bonusSum[index - 1] += useCountBonus;

        var killCountBonus = (int)(winOrLoseBonus * A.LeagueGoldRepository.Instance.GetKillCountRatio(info.HeroMaxKill, powerDiff, out index));
        if (index > 1)
            bonusSum[index - 1] += killCountBonus;

        // 승무패 텍스트
        if (info.Result == 1)
            ResultText[0].text = GameData.UITextRepository.Instance.GetText(10712, data.reward_setwin.ToString(), (resultBonus > 0 ? " + " + resultBonus + " " : " "));
        else
            ResultText[0].text = GameData.UITextRepository.Instance.GetText(10713, data.reward_setlose.ToString(), (resultBonus > 0 ? " + " + resultBonus + " " : " "));

        // 생사 텍스트
        if (info.Result == 0)
        {
            // The hero line uses the same count chosen for the ratio: KillHero when Result is 0,
            // LiveHero otherwise.
            HeroBonusTitleText.text = GameData.UITextRepository.Instance.GetText(10715);
            ResultText[1].text = GameData.UITextRepository.Instance.GetText(10722, info.KillHero.ToString(), heroDetailBonus.ToString());
        }
        else
        {
            HeroBonusTitleText.text = GameData.UITextRepository.Instance.GetText(10714);
            ResultText[1].text = GameData.UITextRepository.Instance.GetText(10722, info.LiveHero.ToString(), heroDetailBonus.ToString());
        }

        // 전투시간 텍스트
        ResultText[2].text = GameData.UITextRepository.Instance.GetText(10716, info.PlayTime.ToString(), playTimeBonus.ToString());

        // 스킬사용 텍스트
        var bonusText = "";
        // UseCount 0 shows only the card text, including when both counts are 0. UseCard 0 shows
        // only the count text. Otherwise both appear, joined by "/".
        if (info.UseCount == 0)
            bonusText = GameData.UITextRepository.Instance.GetText(10717, info.UseCard.ToString());
        else if (info.UseCard == 0)
            bonusText = GameData.UITextRepository.Instance.GetText(10721, info.UseCount.ToString());
        else
        {
            bonusText = GameData.UITextRepository.Instance.GetText(10717, info.UseCard.ToString());
            bonusText += "/";
            bonusText += GameData.UITextRepository.Instance.GetText(10721, info.UseCount.ToString());
        }
        // Appends the combined card and count bonus inside an NGUI colour tag. For example,
        // bonuses 10 and 5 give " [FFD322](+ 15)[-]".
        bonusText += string.Format(" [FFD322](+ {0})[-]", useCardBonus + useCountBonus);
        ResultText[3].text = bonusText;

        // 킬 연속
        KillTitle.gameObject.SetActive(false);
        // Cleared first, so the kill line stays empty unless a kill title qualifies.
        ResultText[4].text = string.Empty;
        var constant = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.KillCountScoreStartConstant);
        var killCountScore = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.KillCountScore);
        // constant.Value[0] is the kill count where titles start, and the title index is
        // HeroMaxKill minus that start. For example, a start of 3 and HeroMaxKill 5 give index 2,
        // which needs at least 3 entries in killCountScore.Value.
        if (constant != null && killCountScore != null && info.HeroMaxKill >= constant.Value[0] && killCountScore.Value.Count > info.HeroMaxKill - constant.Value[0])
        { 
            KillTitle.gameObject.SetActive(true);
            CombatAnalysis_HeroTitle.SetHeroTitle(KillTitle.gameObject, BattleSummaryScoreCategory.KillCountScore, killCountScore.TitleName[info.HeroMaxKill - constant.Value[0]], true);
            
            // The bonus text is appended only when the kill bonus is positive.
            if (killCountBonus > 0)
                ResultText[4].text += GameData.UITextRepository.Instance.GetText(10718, killCountBonus.ToString());
        }

        // The base is reward_setwin when Result is 1 and reward_setlose otherwise.
        var winOrLoseRatio = info.Result == 1 ? data.reward_setwin : data.reward_setlose;
        // resultBonus is added here in addition to whatever bonusSum already holds. For example,
        // setlose 50, resultBonus 0 and bonusSum {0, 20, 0} give a total of 70.
        var bonus = winOrLoseRatio + resultBonus;
        foreach (var value in bonusSum)
            bonus += value;
        TotalText.text = bonus.ToString();
    }

    /// <summary>
    /// Virtual, so a subclass can supply bonus info from another source. The base version queries
    /// the league component with the stored Day, Hour and Set.
    /// </summary>
    protected virtual A.LeagueRewardBonusInfo GetRewardBonusInfo()
    {
        return GamePlayer.Instance.LeagueComponent.GetRewardBonusInfo(Day, Hour, Set);
    }

    /// <summary>
    /// Heroes map in order to children HeroUnit_j, and killCount must have an entry for each hero
    /// index. All thumbnails are drawn as TeamSide.Left. The kill icon is hidden at a count of 0
    /// and otherwise uses the "KillCount_0" sprite plus the count.
    /// </summary>
    protected override void DrawHeroUnits(int bestIndex, int worstIndex, int[] killCount) {
        int j = 0;
        var myTeamSummary = GamePlayer.Instance.TeamSwapped ? battleSummary.RightTeam : battleSummary.LeftTeam;
        foreach (var h in myTeamSummary.Heroes) {
            var u = trHeroes.FindChild("HeroUnit_" + j).gameObject.GetComponent<HeroThumb>();
            if (u != null) {
                var heroSetting = new HeroSetting {
                    HeroId = h.HeroId, 
                    Grade = h.Grade, 
                    Level = h.Level,
                    Condition = h.Condition,
                };
                var skinSetting = new SkinSetting(0, h.SkinId, 0, 0, 0);
                heroSetting.Skin = skinSetting;
                u.SetHero(heroSetting, global::HeroThumb.HeroThumbType.Brief, TeamSide.Left, false);
            }
            if (trHeroes.Find("HeroUnit_" + j + "/icon_best")) {
                trHeroes.Find("HeroUnit_" + j + "/icon_best").gameObject.SetActive(j == bestIndex);
            }
            if (trHeroes.Find("HeroUnit_" + j + "/icon_worst")) {
                trHeroes.Find("HeroUnit_" + j + "/icon_worst").gameObject.SetActive(j == worstIndex);
            }
            if (trHeroes.Find("HeroUnit_" + j + "/kill_count")) {
                var spriteIcon = trHeroes.Find("HeroUnit_" + j + "/kill_count").GetComponent<UISprite>();
                spriteIcon.gameObject.SetActive(killCount[j] > 0);
                string name = "CBT_Icon/KillCount_0" + killCount[j];
                NGUIService.SetUISprite ("NewGameUI", name, spriteIcon);
                spriteIcon.MakePixelPerfect(); 
            }
            ++j;
        }
    }


    /// <summary>
    /// After base replay handling, the popup's OK runs ConfirmReplay. Cancel has no callback, so
    /// the screen stays.
    /// </summary>
    public override void OnClickReplay()
    {
        base.OnClickReplay();
		SceneManager.Instance.ShowOkCancelPopup(10514, new EventDelegate(ConfirmReplay), null, null, CurrencyType.CURRENCY_NONE, 0, null, false, false);
    }

	private void ConfirmReplay()
	{
		// Loads the league battle scene only after the player confirms.
		SceneManager.Instance.ChangeScene("SceneBattleLeague");
	}

    /// <summary>
    /// Base exit handling runs before the league scene is loaded.
    /// </summary>
    public override void OnClickExit()
    {
        base.OnClickExit();
        SceneManager.Instance.ChangeScene("SceneLeagueNew");
    }

    /// <summary>
    /// Blocked touches are ignored. After base back handling, a win also plays the closing league
    /// win animation.
    /// </summary>
    public override void OnTouchBack()
    {
        if (bTouchBlocked)
            return;

        base.OnTouchBack();
        if (Win)
            resultAnimator.Play("League_Win_end");
    }
}
