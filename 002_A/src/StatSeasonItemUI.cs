/*
 * Fills one season row of a statistics list. A null record blanks every bound label and the trophy
 * sprite. A non-null record fills the season caption, league icon and text, ranking, win-loss,
 * kill counts and per-match averages, mostly through localized text entries. Every widget is
 * optional, and unassigned ones are skipped in both branches.
 */
using UnityEngine;


public class StatSeasonItemUI : MonoBehaviour
{
    [SerializeField] UILabel season;
    [SerializeField] UISprite trophy;
    [SerializeField] UILabel league;
    [SerializeField] UILabel ranking;

    [SerializeField] UILabel result;

    [SerializeField] UILabel firstKill;
    [SerializeField] UILabel pentaKill;
    [SerializeField] UILabel avgKillCount;
    [SerializeField] UILabel avgDamageAmount;
    [SerializeField] UILabel avgDefenceAmount;
    [SerializeField] UILabel avgHealAmount;
    [SerializeField] UILabel avgSkillCount;

    /// <summary>
    /// year and seasonCount feed only the season caption. thisSeason appends an extra text entry
    /// after the caption, and it does so only when info is non-null.
    /// </summary>
    public void Init(int year, int seasonCount, GamePlayerHistory.SeasonStatistics info, bool thisSeason)
    {
        // A null record clears each assigned widget, so a reused row shows no leftover values from
        // an earlier season.
        if (info == null)
        {
            if (season != null)
            {
                season.text = string.Empty;
            }

            if (trophy != null)
            {
                trophy.spriteName = string.Empty;
            }

            if (league != null)
            {
                league.text = string.Empty;
            }

            if (ranking != null)
            {
                ranking.text = string.Empty;
            }

            if (result != null)
            {
                result.text = string.Empty;
            }

            if (firstKill != null)
            {
                firstKill.text = string.Empty;
            }

            if (pentaKill != null)
            {
                pentaKill.text = string.Empty;
            }

            if (avgKillCount != null)
            {
                avgKillCount.text = string.Empty;
            }

            if (avgDamageAmount != null)
            {
                avgDamageAmount.text = string.Empty;
            }

            if (avgDefenceAmount != null)
            {
                avgDefenceAmount.text = string.Empty;
            }

            if (avgHealAmount != null)
            {
                avgHealAmount.text = string.Empty;
            }

            if (avgSkillCount != null)
            {
                avgSkillCount.text = string.Empty;
            }
        }
        else
        {
            if (season != null)
            {
                // Text entry 30021 receives the year and season count as strings; for example,
                // year 1 and seasonCount 3 pass "1" and "3". Entry 30027 is appended only when
                // thisSeason is true.
                season.text =
                    GameData.UITextRepository.Instance.GetText(30021, new string[] { year.ToString(), seasonCount.ToString() }) +
                    (thisSeason ? GameData.UITextRepository.Instance.GetText(30027) : string.Empty);
            }

            if (trophy != null)
            {
                // The same league grade feeds both the trophy icon here and the league label
                // below, which uses a bare "{0}" format.
                NGUIService.SetLeagueGradeIcon(trophy, info.LeagueGrade, "NewGameUI", "CBT_Icon");
            }

            if (league != null)
            {
                NGUIService.SetLeagueGradeText(league, info.LeagueGrade, "{0}");
            }

            if (ranking != null)
            {
                ranking.text = GameData.UITextRepository.Instance.GetText(30001, new string[] { info.Ranking.ToString() });
            }
                
            if (result != null)
            {
                // Wins and losses are passed as the two arguments of text entry 30023, in that
                // order.
                result.text = GameData.UITextRepository.Instance.GetText(30023, new string[] { 
                    info.Win.ToString(),
                    info.Lose.ToString()
                });
            }

            if (firstKill != null)
            {
                firstKill.text = info.FirstKill.ToString();
            }

            if (pentaKill != null) 
            { 
                pentaKill.text = info.FiveKill.ToString();
            }

            if (avgKillCount != null)
            {
                // The F2 format keeps two decimals under the current culture, so 1.456 shows as
                // "1.46".
                avgKillCount.text = info.AvgKill.ToString("F2");
            }

            if (avgDamageAmount != null)
            {
                // The int cast truncates toward zero before number formatting, so an average of
                // 1234.9 becomes 1234. The same applies to defence and heal.
                avgDamageAmount.text = GameDataUtility.GetNumberString((int)info.AvgAttack);
            }

            if (avgDefenceAmount != null) 
            {
                avgDefenceAmount.text = GameDataUtility.GetNumberString((int)info.AvgDefence);
            }

            if (avgHealAmount != null)
            {
                avgHealAmount.text = GameDataUtility.GetNumberString((int)info.AvgHeal);
            }

            if (avgSkillCount != null)
            {
                // The skill average uses the same two-decimal format, followed by the unit text
                // from entry 30002.
                avgSkillCount.text = info.AvgSkill.ToString("F2") + GameData.UITextRepository.Instance.GetText(30002);
            }
        }
    }
}
