/*
 * Fills an arena team summary panel in two modes: RefreshMyArenaInfo reads the local player's
 * name, total power, rank, streak and teams from GamePlayer.Instance.ArenaComponent, while Init
 * fills the same widgets from an opponent record. Awake subscribes to ArenaTeamPropertyChanged so
 * that any change to the player's arena teams re-runs RefreshMyArenaInfo, and OnDestroy removes
 * that handler. Team slots are 1-based: Team[i] shows team i + 1.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.GameClient.Script.Network.Handlers;
using System;

public class ArenaTeamInfoUI : MonoBehaviour
{
    /// <summary>
    /// Hero용 플레이어명 GameObject
    /// </summary>
    [SerializeField]
    private UILabel Name;

    /// <summary>
    /// Hero용 프로필 썸네일
    /// </summary>
    [SerializeField]
    private ProfileThumb ProfileThumb;

    /// <summary>
    /// 팀 전투력
    /// </summary>
    [SerializeField]
    private UILabel TeamPower;

    /// <summary>
    /// 아레나 랭킹
    /// </summary>
    [SerializeField]
    private UILabel Rank;

    /// <summary>
    /// 연승 정보
    /// </summary>
    [SerializeField]
    private StreakInfoUI StreakInfo;

    /// <summary>
    /// Hero의 1~5번 팀 목록 정보
    /// </summary>
    [SerializeField]
    private ArenaTeamUI[] Team;

    private void Awake()
    {
        GamePlayer.Instance.ArenaComponent.ArenaTeamPropertyChanged += ArenaComponent_ArenaTeamPropertyChanged;
    }

    private void OnDestroy()
    {
        GamePlayer.Instance.ArenaComponent.ArenaTeamPropertyChanged -= ArenaComponent_ArenaTeamPropertyChanged;
    }

    private void ArenaComponent_ArenaTeamPropertyChanged(object sender, EventArgs e)
    {
        RefreshMyArenaInfo();
    }

    public void RefreshMyArenaInfo()
    {
        Name.text = GamePlayer.Instance.PlayerName;
        TeamPower.text = GamePlayer.Instance.ArenaComponent.TotalTeamPower.ToString("N0");
        ProfileThumb.SetMyThumb();
        // Rank stays blank while MyArenaInfo is null. Otherwise the rank goes into UI text 10542,
        // formatted with group separators, so 12345 becomes 12,345 under an English culture.
        Rank.text = GamePlayer.Instance.ArenaComponent.MyArenaInfo != null ? GameData.UITextRepository.Instance.GetText(10542, GamePlayer.Instance.ArenaComponent.MyArenaInfo.ArenaRank.ToString("N0")) : string.Empty;

        SetMyArenaTeamList();

        // StreakInfo is optional. Unity's bool test on the component skips it when it is
        // unassigned or destroyed.
        if (StreakInfo)
        {
            StreakInfo.RefreshStreakInfo();
        }
    }

    public void SetMyArenaTeamList()
    {
        for (int i = 0; i < Team.Length; i++)
        {
            IList<int> heroSquad = null;
            // The component takes 1-based team numbers, so array slot 0 asks for team 1. A team
            // the component has no entry for is shown as an empty slot.
            if (GamePlayer.Instance.ArenaComponent.TryGetTeamIndex(i + 1, out heroSquad))
            {
                Team[i].Init(i + 1, heroSquad, GamePlayer.Instance.ArenaComponent.GetBattlePower(i + 1));
            }
            else
            {
                Team[i].InitEmpty(i + 1);
            }
        }
    }

    public void Init(A.ArenaOpponentInfo teamInfo)
    {
        Name.text = teamInfo.UserName;
        Rank.text = GameData.UITextRepository.Instance.GetText(10603, teamInfo.ArenaRank.ToString());
        // An opponent with no profile image URL falls back to a thumbnail of their chosen hero.
        if (string.IsNullOrEmpty(teamInfo.ProfileImageURL))
        {
            ProfileThumb.SetHeroThumb(teamInfo.AccountNo, teamInfo.ThumbnailHeroId);
        }
        else
        {
            ProfileThumb.SetUrlThumb(teamInfo.AccountNo, teamInfo.ProfileImageURL);
        }
        SetTeamInfo(teamInfo.AccountNo, teamInfo.ArenaTeamList);
    }

    /// <summary>
    /// Sums the power of each team present. With five slots and three teams in ArenaTeamList, slots
    /// 1 to 3 are filled, slots 4 and 5 are shown empty, and TeamPower shows the sum of the three.
    /// Teams beyond Team.Length are neither shown nor counted.
    /// </summary>
    private void SetTeamInfo(int accountNo, List<List<ArenaHEROLIST>> ArenaTeamList)
    {
        int totalPower = 0;
        for (int i = 0; i < Team.Length; i++)
        {
            if (i < ArenaTeamList.Count)
            {
                var battlePower = GamePlayerArena.GetArenaTeamBattlePower(ArenaTeamList[i]);
                Team[i].Init(accountNo, i + 1, ArenaTeamList[i], battlePower);
                totalPower += battlePower;
            }
            else
            {
                Team[i].InitEmpty(i + 1);
            }
        }
        TeamPower.text = totalPower.ToString("N0");
    }
}
