/*
 * Builds the arena version of the pre-battle team analysis board. The left team's portraits are
 * laid out with no formation and the right team's with its own formation type. Enemy portraits may
 * be masked by a per-slot blind list, and the attack arrows are then drawn by the base class.
 * While the component exists it also listens for team-setup change messages and keeps the latest
 * team number from them, attaching in Awake and detaching in OnDestroy only when the messaging
 * singleton is still alive.
 */
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 아레나 배틀그라운드
/// </summary>
public class TeamAnalysisBattleGroundArena : TeamAnalysisBattleGroundBase
{
    private int currentTeamIndex = 1;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(ArenaCombatSetupTeamChanged), new MessageHandlerDelegate(HandleArenaCombatTeamChangeMessage));
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ArenaCombatSetupTeamChanged), new MessageHandlerDelegate(HandleArenaCombatTeamChangeMessage));
        }
    }

    private bool HandleArenaCombatTeamChangeMessage(BaseMessage msg)
    {
        // Returns true only when the message is an ArenaCombatSetupTeamChanged; any other message
        // leaves the stored team number unchanged and returns false.
        var message = msg as ArenaCombatSetupTeamChanged;
        if (message != null)
        {
            currentTeamIndex = message.SetupTeam;
            return true;
        }

        return false;
    }

    public override void Init(MatchSetting setting, bool isMyTeam, List<bool> blindList)
    {
        // First targets must be computed before SetArrows reads each hero's Target below.
        GamePlayer.Instance.AnalyzeFirstTarget(setting);

        LeftTeamHeroThumbs = new List<HeroThumbRound>(BattleGroundFormation.SetHeroThumbs(true, FormationTypes.None));
        RightTeamHeroThumbs = new List<HeroThumbRound>(BattleGroundFormation.SetHeroThumbs(false, GamePlayer.Instance.RightTeam.Formation.Type));

        var myTeam = GamePlayer.Instance.LeftTeam.MemberMap;
        // The own team goes through the base InitHeroThumb with frame 1 and interactive portraits,
        // which hides every slot that has no hero.
        InitHeroThumb(myTeam, 1, LeftTeamHeroThumbs, MatchTypes.Arena, true);

        var otherTeam = GamePlayer.Instance.RightTeam.MemberMap;
        InitEnemyHeroThumb(otherTeam, RightTeamHeroThumbs, blindList);

        SetArrows(myTeam, otherTeam, isMyTeam);
    }

    //상대방의 영웅 정보를 로드하며 blind 체크를 해야하기 때문에 따로 구현이 필요함
    private void InitEnemyHeroThumb(IDictionary<int, Battle.Hero2> heroes, IList<HeroThumbRound> thumbs, List<bool> blindList)
    {
        if (thumbs == null || heroes == null)
        {
            return;
        }

        // Slot index i is both the thumbnail index and the member map key. Enemy portraits use
        // frame 2, MatchTypes.None and no interaction, and a slot with no hero is hidden.
        for (int i = 0; i < thumbs.Count; ++i)
        {            
            Battle.Hero2 hero = null;
            if (heroes.TryGetValue(i, out hero))
            {
                if (thumbs != null && thumbs[i] != null)
                {
                    // A slot beyond the end of blindList is treated as blind, so a short or empty
                    // list hides every enemy portrait. A null blindList means no slot is blind.
                    if (blindList == null || i < blindList.Count)
                    {
                        if (blindList != null && blindList[i])
                        {
                            //blind처리
                            thumbs[i].InitEmpty(2);
                        }
                        else
                        {
                            thumbs[i].Init(hero.HeroId, hero.Level, 2, true, MatchTypes.None, false);
                        }
                    }
                    else
                    {
                        thumbs[i].InitEmpty(2);
                    }

                    // The portrait is shown whether it was filled or masked, so a blinded enemy
                    // still occupies its slot.
                    thumbs[i].gameObject.SetActive(true);
                }
            }
            else
            {
                if (thumbs[i] != null)
                {
                    thumbs[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
