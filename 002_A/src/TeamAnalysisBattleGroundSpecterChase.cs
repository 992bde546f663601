/*
 * Chase-mode variant of the team analysis board: the left team uses the chase formation and the
 * right team a fixed two-three layout. The stage row is looked up from the right team id before
 * the portraits are filled, because empty-slot labeling reads it. Portraits on both sides forward
 * clicks to OnClickHero. A left click during the current stage sends a join-hero selection
 * message, and a right click sends an enemy info message.
 */
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 추적자 배틀그라운드
/// </summary>
public class TeamAnalysisBattleGroundSpecterChase : TeamAnalysisBattleGroundBase
{
    private int currentTeamIndex = 1;
    private SpecterChaseTable stageTable;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    public override void Init(MatchSetting setting, bool isMyTeam, List<bool> blindList = null)
    {
        GamePlayer.Instance.AnalyzeFirstTarget(setting);

		LeftTeamHeroThumbs = new List<HeroThumbRound>(BattleGroundFormation.SetHeroThumbs(true, FormationTypes.SpecterChase));
        RightTeamHeroThumbs = new List<HeroThumbRound>(BattleGroundFormation.SetHeroThumbs(false, FormationTypes.Two_Three));

        stageTable = SpecterChaseCSVRepository.Instance.Find(setting.RightTeam.TeamId);

        var myTeam = GamePlayer.Instance.LeftTeam.MemberMap;
        InitHeroThumb(myTeam, 1, LeftTeamHeroThumbs, MatchTypes.Chase, true, true, true);

        var otherTeam = GamePlayer.Instance.RightTeam.MemberMap;
        // Enemy portraits are also interactive but get no slot numbers and no usable-count check.
        InitHeroThumb(otherTeam, 2, RightTeamHeroThumbs, MatchTypes.Chase, true, false, false);

        SetArrows(myTeam, otherTeam, isMyTeam);
    }

    /// <summary>
    /// This overload takes two extra flags. Unlike the base version, it keeps empty slots active
    /// and draws them empty instead of hiding them.
    /// </summary>
    private void InitHeroThumb(IDictionary<int, Battle.Hero2> heroes, int frameId, IList<HeroThumbRound> thumbs, MatchTypes matchType, bool enableInteraction, bool showSlotNumber, bool checkUsableCount)
    {
        if (thumbs == null || heroes == null)
        {
            return;
        }

        for (int i = 0; i < thumbs.Count; ++i)
        {
            Battle.Hero2 hero = null;
            if (heroes.TryGetValue(i, out hero))
            {
                if (thumbs != null && thumbs[i] != null)
                {
                    thumbs[i].Init(hero.HeroId, hero.Level, frameId, true, matchType, enableInteraction);
                    thumbs[i].gameObject.SetActive(true);

                    // The handler is looked up by method name, so OnClickHero must keep that name.
                    thumbs[i].SetEventHandler(new EventDelegate(this, "OnClickHero"));
                }
            }
            else
            {
                if (thumbs[i] != null)
                {
                    thumbs[i].InitEmpty(frameId);

                    if (showSlotNumber && stageTable != null)
                    {
                        // Example: with UsableHeroCount 3, empty slots 0 to 2 get labels 1 to 3
                        // and are unblinded, while empty slots 3 and up keep only the InitEmpty
                        // look.
                        if (checkUsableCount && i >= stageTable.UsableHeroCount)
                        {
                            continue;
                        }

                        var slot = thumbs[i].transform.FindChild("Slot");
                        if (slot != null)
                        {
                            var slotLabel = slot.GetComponent<UILabel>();
                            if (slotLabel != null)
                            {
                                slotLabel.text = (i + 1).ToString();
                            }
                        }

                        thumbs[i].SetBlind(false);
                    }
                }
            }
        }
    }

    private void OnClickHero()
    {
        // UIEventTrigger.current is the object whose event is firing, so the clicked portrait is
        // read from it.
        var thumb = UIEventTrigger.current.GetComponent<HeroThumbRound>();
        if (thumb != null)
        {
            if (LeftTeamHeroThumbs.Contains(thumb))
            {
                //현재 진행 중인 스테이지가 아니면 클릭 이벤트 무시
                if (stageTable.StageId != GamePlayer.Instance.SpecterChaseComponent.GetCurrentStage())
                {
                    return;
                }

                // Looks up the player's own hero record by the portrait's HeroId to get the
                // HeroIndex that the message carries.
                var hero = GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(thumb.HeroId);
                if (hero != null)
                {
                    MessagingSystem.Instance.TriggerMessage(new SelectSpecterChaseJoinHeroMessage(hero.HeroIndex));
                }
            }
            else if (RightTeamHeroThumbs.Contains(thumb))
            {
				// The enemy's slot is its position in the right portrait list.
				var heroIndex = RightTeamHeroThumbs.FindIndex(t => t == thumb);
				MessagingSystem.Instance.TriggerMessage(new SpecterChaseEnemyInfoShowMessage(stageTable.StageId, heroIndex, thumb.HeroId));
            }
        }
    }
}
