/*
 * Shows the result screen for the specter chase mode, built on the shared battle result base. Init
 * requires a summary and hands it to the base. It resets the PVE lose counter on a win, starts the
 * UI setup coroutine and shows the screen. The overrides choose the result animation and fill hero
 * slots from the team that TeamSwapped selects. They also handle exit and back touches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

public class SceneCommonSpecterChaseResult : SceneBattleResultBase

{
    /// <summary>
    /// Winning here means the player's side won, which is the right side when TeamSwapped is set,
    /// as the tournament result also checks.
    /// </summary>
    protected override bool Win { get { return (battleSummary != null && battleSummary.Winner == (GamePlayer.Instance.TeamSwapped ? TeamSide.Right : TeamSide.Left)); } }

    public SceneCommonSpecterChaseResult()
        : base()
    {
    }

    public void Init(Battle.MatchResult summary, IEnumerable<CommonObjectInfo> rewards,
        int stageId, TcpJson.RankUpResult rankUpInfo)
    {
        // Checked before base.Init, so a null summary never reaches the base class.
        if (summary == null)
            throw new System.ArgumentNullException("summary");

        base.Init(summary);

        if (Win)
        {
            // Only a win resets LoseCount to 0; a loss leaves it unchanged.
            GamePlayer.Instance.PVEComponent.LoseCount = 0;

            StartCoroutine(SetupUI(rewards));
        }
        else
        {
            StartCoroutine(SetupUI(rewards));
        }

        this.Show();
    }

    protected override void ShowFirstPhase(bool bWin, IEnumerable<CommonObjectInfo> rewards)
    {
        base.ShowFirstPhase(bWin, rewards);
        trButtons.gameObject.SetActive(true);
        // The clip is chosen from the Win property.
        resultAnimator.Play(Win ? "Chase_result_Win" : "Chase_result_Defeat");
    }

    /// <summary>
    /// Slot i shows the i-th hero of the player's team, always drawn as TeamSide.Left. killCount is
    /// indexed by the same i, so it needs an entry for every hero. For example, killCount[2] = 3
    /// shows the sprite "CBT_Icon/KillCount_03" on HeroUnit_2, and a count of 0 hides that sprite.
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

        // 5명 미만일 경우 숨김 처리
        for (int j = i; j < 5; j++)
        {
            HeroThumb heroThumb = trHeroes.FindChild("HeroUnit_" + j).gameObject.GetComponent<HeroThumb>();
            if (heroThumb != null)
                heroThumb.gameObject.SetActive(false);
        }
    }

    public override void OnClickExit()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        SceneManager.Instance.ChangeScene("SceneSpecterChase", false);
    }

    /// <summary>
    /// Once blocked, touches are ignored. On a win the hero thumbnails become interactive, the end
    /// clip plays and further touches are blocked. On a loss only the base handler runs and touches
    /// stay unblocked.
    /// </summary>
    public override void OnTouchBack()
    {
        if (bTouchBlocked) return;

        base.OnTouchBack();

        if (Win)
        {
            if (heroThumbs != null)
            {
                for (var i = 0; i < heroThumbs.Length; i++)
                {
                    if (heroThumbs[i] != null)
                    {
                        heroThumbs[i].EnableInteraction(true);
                    }
                }
            }

            resultAnimator.Play("Chase_result_Win_end");
            bTouchBlocked = true; //< 연출동안 추가 입력 막는다 
        }
    }
}
