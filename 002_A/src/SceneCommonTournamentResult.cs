/*
 * Shows the tournament match result, built on the league result screen. Init runs the base setup
 * and the league UI, then starts the UI coroutine with no reward list. It then plays the win or
 * defeat clip. The reward bonus is looked up by this match's number. Replay reloads the tournament
 * battle scene, and exit asks SceneManager for the tournament scene. Hero slots are filled like
 * the specter chase result, except that empty slots are hidden and leftover units are hidden up to
 * the number of child units.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

public class SceneCommonTournamentResult : SceneCommonLeagueResult
{
    /// <summary>
    /// The player's side is Right when TeamSwapped is set and Left otherwise; a missing summary
    /// counts as a loss.
    /// </summary>
    protected override bool Win { get { return (battleSummary != null && battleSummary.Winner == (GamePlayer.Instance.TeamSwapped ? TeamSide.Right : TeamSide.Left)); } }

    public override void Init(Battle.MatchResult summary)
    {
        base.Init(summary);
        SetupLeagueUI();
        // null is passed as the reward list.
        StartCoroutine(SetupUI(null));

        resultAnimator.Play(Win ? "League_Win" : "League_Defeat");
    }

    protected override A.LeagueRewardBonusInfo GetRewardBonusInfo()
    {
        // Uses the MatchNo of this battle to pick the bonus entry from the tournament data.
        return GamePlayer.Instance.TournamentComponent.FindRewardBonusInfo(battleSummary.MatchNo);
    }


    public override void OnClickReplay()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);

        SceneManager.Instance.ChangeScene("SceneBattleTournament", false);
    }

    public override void OnClickExit()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_movescene", true);
        SceneManager.Instance.RequestChangeSceneTournament();
    }

    /// <summary>
    /// Fills slot i from the i-th hero of the player's team. killCount must have an entry for each
    /// hero.
    /// </summary>
    protected override void DrawHeroUnits(int bestIndex, int worstIndex, int[] killCount)
    {
        int i = 0;
        var team = GamePlayer.Instance.TeamSwapped ? battleSummary.RightTeam : battleSummary.LeftTeam;
        foreach (var hero in team.Heroes)
        {
            HeroThumb heroThumb = trHeroes.FindChild("HeroUnit_" + i).gameObject.GetComponent<HeroThumb>();
            if (heroThumb != null)
            {
                var heroInfo = new HeroSetting()
                {
                    HeroId = hero.HeroId,
                    Grade = hero.Grade,
                    Level = hero.Level,
                    Condition = hero.Condition
                };

                heroInfo.Skin = new SkinSetting(
                    index: 0,
                    id: hero.SkinId,
                    enchantCount1: 0,
                    enchantCount2: 0,
                    enchantCount3: 0);

                heroThumb.SetHero(heroInfo, HeroThumb.HeroThumbType.Brief, TeamSide.Left, false);

                if (heroInfo.HeroId <= 0) // 해당 영웅 선택안한 플레이어 자리는 숨김
                    heroThumb.gameObject.SetActive(false);
            }

            if (trHeroes.Find("HeroUnit_" + i + "/icon_best"))
                trHeroes.Find("HeroUnit_" + i + "/icon_best").gameObject.SetActive(i == bestIndex);

            if (trHeroes.Find("HeroUnit_" + i + "/icon_worst"))
                trHeroes.Find("HeroUnit_" + i + "/icon_worst").gameObject.SetActive(i == worstIndex);

            if (trHeroes.Find("HeroUnit_" + i + "/kill_count"))
            {
                var sprite = trHeroes.Find("HeroUnit_" + i + "/kill_count").GetComponent<UISprite>();
                sprite.gameObject.SetActive(killCount[i] > 0);

                string resourceName = "CBT_Icon/KillCount_0" + killCount[i];
                NGUIService.SetUISprite("NewGameUI", resourceName, sprite, false);
                sprite.MakePixelPerfect();
            }

            ++i;
        }

        // Hides every remaining slot up to trHeroes.childCount rather than a fixed count. For
        // example, with 4 heroes and 6 children it hides HeroUnit_4 and HeroUnit_5, and the null
        // check skips any name that doesn't exist.
        for (; i < trHeroes.childCount; ++i)
        {
            var unit = trHeroes.FindChild("HeroUnit_" + i);
            if (unit != null)
                unit.gameObject.SetActive(false);
        }
    }
}
