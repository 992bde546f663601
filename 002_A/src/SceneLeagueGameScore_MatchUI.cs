/*
 * Shows the record against one league opponent: the grade, the title, the season, both teams, one
 * slot per finished match and a win/loss score. ShowLeagueGameScore stores the opponent id and
 * runs the full setup. That setup may send a single bonus-info request for the slots whose
 * InitResultSet returns false. The message listeners stay attached from Awake until OnDestroy. A
 * LeagueBonusInfoMessage rebuilds the slots without sending another request, and a
 * LeagueSetSummaryMessage recounts the score.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Carries no data; only its type is used, as a signal to refresh the slots.
/// </summary>
class LeagueBonusInfoMessage : BaseMessage
{
    public LeagueBonusInfoMessage() { }
}

public class SceneLeagueGameScore_MatchUI : PanelBase
{
    [SerializeField]
    private UISprite LeagueGradeSprite;
    [SerializeField]
    private UILabel LeagueTitleLabel;
    [SerializeField]
    private UILabel SeasonLabel;

    [SerializeField]
    private UIGrid SetListGrid;
    [SerializeField]
    private SceneLeagueGameScore_SetUI[] SetUIList;

    [SerializeField]
    private ProfileThumb MyThumb;
    [SerializeField]
    private UILabel MyName;
    [SerializeField]
    private UILabel MyLeagueRank;

    [SerializeField]
    private ProfileThumb EnemyThumb;
    [SerializeField]
    private UILabel EnemyName;
    [SerializeField]
    private UILabel EnemyLeagueRank;
    [SerializeField]
    private GameObject IsEnemyNPC;

    [SerializeField]
    private UILabel MyGameScoreLabel;
    [SerializeField]
    private UILabel EnemyGameScoreLabel;

    [SerializeField]
    private UISprite GameScoreBg;
    [SerializeField]
    private GameObject GameScoreBg_Dis;

    Color32 WinLabelGradTop = new Color32(247, 255, 118, 255);
    Color32 WinLabelGradBottom = new Color32(135, 209, 8, 255);
    Color32 WinLabelOutline = new Color32(35, 14, 3, 255);

    Color32 LoseLabelGradTop = new Color32(162, 162, 162, 255);
    Color32 LoseLabelGradBottom = new Color32(87, 87, 87, 255);
    Color32 LoseLabelOutlie = new Color32(23, 17, 17, 255);

    private int OpponentId = 0;

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(LeagueBonusInfoMessage), new MessageHandlerDelegate(HandleLeagueBonusInfoMessage));
        MessagingSystem.Instance.AttachListener(typeof(LeagueSetSummaryMessage), new MessageHandlerDelegate(HandleLeagueSetSummaryMessage));
    }

    void OnDestroy()
    {
        // Detaching is skipped when the messaging singleton is no longer alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive == true)
        {
            MessagingSystem.Instance.DetachListener(typeof(LeagueBonusInfoMessage), new MessageHandlerDelegate(HandleLeagueBonusInfoMessage));
            MessagingSystem.Instance.DetachListener(typeof(LeagueSetSummaryMessage), new MessageHandlerDelegate(HandleLeagueSetSummaryMessage));
        }
    }

    bool HandleLeagueBonusInfoMessage(BaseMessage msg)
    {
        LeagueBonusInfoMessage message = msg as LeagueBonusInfoMessage;


        if (message != null)
        {
            // False keeps this refresh from sending another request in response to the reply.
            SetGrid(false);
            return true;
        }

        return false;
    }

    bool HandleLeagueSetSummaryMessage(BaseMessage msg)
    {
        LeagueSetSummaryMessage message = msg as LeagueSetSummaryMessage;

        if (message != null)
        {
            SetGameScore();
            return true;
        }
        return false;
    }

    // 결과 보기앞에서 해당 대전 상대에 대한 전적을 보여주는 함수.
    public void ShowLeagueGameScore(int vsTeamNo)
    {

        Show();
        // OpponentId must be set before the setup below, because every step reads it through
        // GetVsScheduleList or GetTeamInfo.
        OpponentId = vsTeamNo;

        SetupResultMatchUI();
    }

    // Show함수가 호출됨으로써 실제 세팅해줘야할 것들을 처리
    private void SetupResultMatchUI()
    {
        SetLeagueGradeSprite();
        SetLeagueTitleLabel();
        SetSeasonLabel();
        SetTeamUIs();
        SetGrid(true);
        SetGameScore();
    }

    // 하단 센터에 있는 승패를 체크해주는 SetUI에 정보를 넘겨주는 함수.
    private void SetGrid(bool bTrySendInfoReq)
    {
        List<LeagueHour> schList = GamePlayer.Instance.LeagueComponent.GetVsScheduleList(OpponentId);
        // The first finishedCount schedule entries fill the slots, so finished matches are
        // expected at the front of the list. For example, with 5 slots and 3 finished matches,
        // slots 0 to 2 are shown and slots 3 and 4 are hidden. Finished matches beyond the slot
        // count are not shown.
        int finishedCount = schList.Count(sch => sch.GetMatchState() == LeagueHour.MatchState.MatchFinish);
        List<int> notRecievedBonusDayList = new List<int>();
        List<int> notRecievedBonusHourList = new List<int>();
        List<int> notRecievedBonusSetList = new List<int>();

        if (SetUIList != null)
        {
            for (int i = 0; i < SetUIList.Length; ++i)
            {
                if (i < finishedCount)
                {
                    SetUIList[i].gameObject.SetActive(true);

                    // The slot receives its 1-based position, i + 1. A false return queues that
                    // match's day and hour with the default set number.
                    if (SetUIList[i].InitResultSet(schList[i].match_day, schList[i].match_hour, 1, i + 1) == false)
                    {
                        notRecievedBonusDayList.Add(schList[i].match_day);
                        notRecievedBonusHourList.Add(schList[i].match_hour);
                        notRecievedBonusSetList.Add(GlobalConstants.DefaultSetNo);
                    }
                }
                else
                {
                    SetUIList[i].gameObject.SetActive(false);
                }
            }
        }

        // Reposition lays the grid out again after slots change visibility.
        if (SetListGrid)
            SetListGrid.Reposition();

        if(bTrySendInfoReq)
            TrySendLeagueBonusInfoReq(notRecievedBonusDayList, notRecievedBonusHourList, notRecievedBonusSetList);
    }

    private void TrySendLeagueBonusInfoReq(List<int> dayList, List<int> hourList, List<int> setList)
    {
        // No request is sent, and no loading indicator is shown, when every finished slot
        // initialised successfully.
        if (0 < dayList.Count)
        {
            SceneManager.Instance.ShowNetLoading(true);

            // 서버에서 보내지 않은 최초 승패 지급받기 요청
            SendManager.SendLeagueBonusInfo(dayList, hourList, setList);
        }
    }

    private void SetTeamUIs()
    {
        LeagueTeamInfo MyTeamInfo;
        GamePlayer.Instance.LeagueComponent.TryGetMyTeamInfo(out MyTeamInfo);
        LeagueTeamInfo EnemyTeamInfo = GamePlayer.Instance.LeagueComponent.GetTeamInfo(OpponentId);

        if (MyThumb)
            MyThumb.SetProfileImage(MyTeamInfo);
        if (MyLeagueRank)
            MyLeagueRank.text = string.Format(GameData.UITextRepository.Instance.GetText(10542), MyTeamInfo.dwLastOrder);
        if (MyName)
            MyName.text = GamePlayer.Instance.PlayerName;

        if (EnemyThumb)
            EnemyThumb.SetProfileImage(EnemyTeamInfo);
        if (EnemyLeagueRank)
            EnemyLeagueRank.text = string.Format(GameData.UITextRepository.Instance.GetText(10542), EnemyTeamInfo.dwLastOrder);
        // The NPC marker appears only when the opponent has an idNPC greater than zero.
        if (IsEnemyNPC)
            IsEnemyNPC.SetActive(EnemyTeamInfo.idNPC > 0);
        if (EnemyName)
            EnemyName.text = EnemyTeamInfo.strName;
    }

    void SetLeagueGradeSprite()
    {
        NGUIService.SetLeagueGradeIcon(LeagueGradeSprite, GamePlayer.Instance.LeagueComponent.currentGrade, "NewGameUI", "CBT_Icon");
    }

    private void SetLeagueTitleLabel()
    {
        LeagueGradeCSV data = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);

        if (data != null)
        {
            LeagueTitleLabel.text = GameData.UITextRepository.Instance.GetText(30022, data.league_name);
        }
        else
        {
            LeagueTitleLabel.text = string.Empty;
        }
    }

    private void SetSeasonLabel()
    {
        if (SeasonLabel)
        {
            // Only the last two digits of the season id are shown; for example, 12345 is displayed
            // as 45.
            int displaySeason = GamePlayer.Instance.LeagueComponent.idSeason % 100;
            SeasonLabel.text = string.Format("- {0} -", GameData.UITextRepository.Instance.GetText(30026, displaySeason.ToString()));
        }
    }

    // 중앙 하단 GameScore_BG
    private void SetGameScore()
    {
        List<LeagueHour> schList = GamePlayer.Instance.LeagueComponent.GetVsScheduleList(OpponentId);
        // Matches that are finished but not fully rewarded count only as undone, and wins and
        // losses count only fully rewarded matches. For example, one rewarded win, one rewarded
        // loss and one unrewarded finished match give 1 win, 1 loss and 1 undone.
        int undonedCount = schList.Count(sch => (sch.IsMatchFinished() && !sch.IsAllSetRewarded()));
        int winCount = schList.Count(sch => (sch.IsMatchWon() && sch.IsAllSetRewarded()));
        int loseCount = schList.Count(sch => (sch.IsMatchLost() && sch.IsAllSetRewarded()));

        if (MyGameScoreLabel)
        {
            MyGameScoreLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(30023), winCount, loseCount);
            // Only a strict majority of wins gets the win colours, so a tie colours both labels as
            // losing.
            SetLabelColor(MyGameScoreLabel, (winCount > loseCount));
        }

        if (EnemyGameScoreLabel)
        {
            // The opponent's label shows the same two counts in swapped order.
            EnemyGameScoreLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(30023), loseCount, winCount);
            SetLabelColor(EnemyGameScoreLabel, (winCount < loseCount));
        }

        if (GameScoreBg)
        {
            // The background is flipped horizontally only when the player has fewer wins; a tie
            // keeps the unflipped side.
            if (winCount >= loseCount)
                GameScoreBg.flip = UIBasicSprite.Flip.Nothing;
            else
                GameScoreBg.flip = UIBasicSprite.Flip.Horizontally;
        }

        if (GameScoreBg_Dis)
        {
            // The neutral overlay shows when any match is still awaiting rewards or when the
            // counts are level.
            GameScoreBg_Dis.SetActive(undonedCount > 0 || (winCount == loseCount));
        }
    }

    /// <summary>
    /// The two gradient colours and the outline colour are switched together, so that each label
    /// shows one consistent style.
    /// </summary>
    private void SetLabelColor(UILabel label, bool bWin)
    {
        label.gradientTop = bWin ? WinLabelGradTop : LoseLabelGradTop;
        label.gradientBottom = bWin ? WinLabelGradBottom : LoseLabelGradBottom;
        label.effectColor = bWin ? WinLabelOutline : LoseLabelOutlie;
    }
}
