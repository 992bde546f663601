/*
 * Fills one row of a hero's statistics in one of two forms. The first Init shows a single season:
 * raw counts of sets, first kills and five-kills, plus per-set averages. The second Init shows a
 * multi-season summary: sets, first kills and five-kills divided by TotalSeason, and a league name
 * looked up from FirstJoinLeague. Both forms divide kill, attack, defence, heal and skill totals
 * by TotalSet. With null input the NoRecord object is shown; the single-season overload then
 * leaves the labels as they were, while the summary overload blanks them.
 */
using UnityEngine;

public class StatHeroDetailItemUI : MonoBehaviour
{
    private const float SetPerSeason = 75f;

    [SerializeField] private UISprite LeagueIcon = null;
    [SerializeField] private UILabel Season = null;
    [SerializeField] private UILabel League = null;
    [SerializeField] private UILabel SetJoin = null;
    [SerializeField] private UILabel FirstKill = null;
    [SerializeField] private UILabel PentaKill = null;
    [SerializeField] private UILabel KillAvg = null;
    [SerializeField] private UILabel AttackAvg = null;
    [SerializeField] private UILabel DefenceAvg = null;
    [SerializeField] private UILabel HealAvg = null;
    [SerializeField] private UILabel SkillAvg = null;
    [SerializeField] private GameObject NoRecord = null;

    public void Init(NetworkHandlerStatHeroDetail.HeroDetailHistoryThisSeasonInfo info)
    {
        this.NoRecord.SetActive(info == null);

        if(info == null)
            return;

        NGUIService.SetLeagueGradeIcon(this.LeagueIcon, info.LeagueGrade, "NewGameUI", "CBT_Icon");
        // Season is split into its first four characters and the next two, and each part becomes a
        // text argument, so the string must have at least six characters or Substring throws
        // ArgumentOutOfRangeException.
        this.Season.text = GameData.UITextRepository.Instance.GetText(30021, info.Season.Substring(0, 4), info.Season.Substring(4, 2));
        NGUIService.SetLeagueGradeText(this.League, info.LeagueGrade);

        // Raw counts are concatenated directly with a localized suffix, with no number formatting
        // applied.
        this.SetJoin.text = info.TotalSet + GameData.UITextRepository.Instance.GetText(30003);
        this.FirstKill.text = info.FirstKill + GameData.UITextRepository.Instance.GetText(30002);
        this.PentaKill.text = info.FiveKill + GameData.UITextRepository.Instance.GetText(30002);
        // The float cast prevents integer division. Example: Kill 37 and TotalSet 10 give 3.7,
        // shown as "3.70" by N2. The attack line uses N0, so 12344 over 10 sets shows as "1,234"
        // under a comma-grouping culture.
        this.KillAvg.text = ((float)info.Kill / info.TotalSet).ToString("N2");
        this.AttackAvg.text = ((float)info.Attack / info.TotalSet).ToString("N0");
        this.DefenceAvg.text = ((float)info.Defence / info.TotalSet).ToString("N0");
        this.HealAvg.text = ((float)info.Heal / info.TotalSet).ToString("N0");
        this.SkillAvg.text = (((float)info.Skill / info.TotalSet)).ToString("N2") + GameData.UITextRepository.Instance.GetText(30002);
    }

    public void Init(NetworkHandlerStatHeroDetail.HeroDetailHistoryLastSeasonInfo info)
    {
        this.NoRecord.SetActive(info == null);

        if(info != null)
        {
            NGUIService.SetLeagueGradeIcon(this.LeagueIcon, info.FirstJoinLeague, "NewGameUI", "CBT_Icon");
            this.Season.text = GameData.UITextRepository.Instance.GetText(30018, info.TotalSeason.ToString());

            LeagueGradeCSV leagueGradeCSV;
            // When the grade is not found, the out value is null, and the label below falls back
            // to "Unknown".
            A.LeagueGradeRepository.Instance.TryGetValue(info.FirstJoinLeague, out leagueGradeCSV);
            this.League.text = GameData.UITextRepository.Instance.GetText(30022, leagueGradeCSV == null ? "Unknown" : leagueGradeCSV.league_name);
            // Example: TotalSet 150 over TotalSeason 4 gives 37.5, shown with one decimal as
            // "37.5".
            this.SetJoin.text = ((float)info.TotalSet / info.TotalSeason).ToString("N1") + GameData.UITextRepository.Instance.GetText(30003);
            this.FirstKill.text = ((float)info.FirstKill / info.TotalSeason).ToString("N1") + GameData.UITextRepository.Instance.GetText(30002);
            this.PentaKill.text = ((float)info.FiveKill / info.TotalSeason).ToString("N1") + GameData.UITextRepository.Instance.GetText(30002);
            // Unlike the count lines above, the per-set averages still divide by the total set
            // count, not by the number of seasons.
            this.KillAvg.text = ((float)info.Kill / info.TotalSet).ToString("N2");
            this.AttackAvg.text = ((float)info.Attack / info.TotalSet).ToString("N0");
            this.DefenceAvg.text = ((float)info.Defence / info.TotalSet).ToString("N0");
            this.HealAvg.text = ((float)info.Heal / info.TotalSet).ToString("N0");
            this.SkillAvg.text = (((float)info.Skill / info.TotalSet)).ToString("N2") + GameData.UITextRepository.Instance.GetText(30002);
        }
        else
        {
            // Blanking every field here keeps a reused row from showing another hero's earlier
            // numbers.
            NGUIService.SetUISprite("NewGameUI", string.Empty, this.LeagueIcon);
            this.Season.text = string.Empty;
            this.League.text = string.Empty;
            this.SetJoin.text = string.Empty;
            this.FirstKill.text = string.Empty;
            this.PentaKill.text = string.Empty;
            this.KillAvg.text = string.Empty;
            this.AttackAvg.text = string.Empty;
            this.DefenceAvg.text = string.Empty;
            this.HealAvg.text = string.Empty;
            this.SkillAvg.text = string.Empty;
        }
    }
}
