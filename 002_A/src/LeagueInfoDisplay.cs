/*
 * Fills a league summary panel from the player's league state
 * (GamePlayer.Instance.LeagueComponent) and the grade table in A.LeagueGradeRepository: grade
 * icon, grade-and-season title, next-grade name and requirement, and the current win/loss record
 * with rank. Init rebuilds every part from current data, so calling it again is harmless; it runs
 * once in Start and again each time a GetLeagueMessage arrives. The listener is attached in Awake
 * and detached in OnDestroy, and detaching is skipped if the messaging singleton is already gone.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;


public class LeagueInfoDisplay : MonoBehaviour
{
    [SerializeField]
    private UISprite LeagueGradeSprite;
    [SerializeField]
    private UILabel LeagueGradeAndSeason;
    [SerializeField]
    private UILabel NextGradeLabel;
    [SerializeField]
    private UILabel NextGradeRequirementLabel;
    [SerializeField]
    private GameObject CurrentRecord;
    [SerializeField]
    private UILabel CurrentWinMatch;
    [SerializeField]
    private UILabel CurrentLoseMatch;
    [SerializeField]
    private UIWidget CurrentLabel;
    [SerializeField]
    private UILabel MyRankInLeague;            

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(GetLeagueMessage), HandleGetLeagueMessage);
    }

    private void OnDestroy()
    {
        // Checking IsAlive first keeps teardown from touching Instance when the messaging system
        // has already been destroyed.
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(GetLeagueMessage), HandleGetLeagueMessage);
        }
    }

    private bool HandleGetLeagueMessage(BaseMessage msg)
    {
        // Each league message triggers a full refresh, so the panel follows league data that
        // arrives after Start.
        Init();

        return true;
    }

    // Use this for initialization
	private void Start ()
    {
        Init();
	}

    public void Init()
    {
        //Grade Sprite
        SetGradeSprite();

        //Grade And Season
        SetGradeAndSeasonLabel();

        //Next Grade
        SetNextGradeLabel();
        
        SetNextGradeRequirement();
        
        //Current Record.
        SetCurrentRecord();
    }

    private void SetGradeSprite()
    {
        NGUIService.SetLeagueGradeIcon(LeagueGradeSprite, GamePlayer.Instance.LeagueComponent.currentGrade);
    }

    private void SetGradeAndSeasonLabel()
    {
        LeagueGradeCSV currentGrade = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
        // With no table row for the grade, the label keeps its previous text.
        if (currentGrade != null)
        {
            // Only the last two digits of the season id are shown, so a season id of 1207 displays
            // as 7.
            int remainder = GamePlayer.Instance.LeagueComponent.idSeason % 100;
            LeagueGradeAndSeason.text = GameData.UITextRepository.Instance.GetText(30022, currentGrade.league_name) + " " + GameData.UITextRepository.Instance.GetText(30026, remainder.ToString());
        }
    }

    private void SetNextGradeLabel()
    {
        // The next grade is the table row for the current grade plus one.
        LeagueGradeCSV nextGrade = A.LeagueGradeRepository.Instance.Find( GamePlayer.Instance.LeagueComponent.currentGrade+1);
        
        // When there is no next row, or its open flag is 0, the fallback text replaces the next
        // grade's name.
        NextGradeLabel.text = nextGrade != null && nextGrade.open != 0 ? GameData.UITextRepository.Instance.GetText(10565, nextGrade.league_name) : GameData.UITextRepository.Instance.GetText(10521);
    }

    private void SetNextGradeRequirement()
    {
        LeagueGradeCSV currentGrade = A.LeagueGradeRepository.Instance.Find( GamePlayer.Instance.LeagueComponent.currentGrade );
        LeagueGradeCSV nextGrade = A.LeagueGradeRepository.Instance.Find( GamePlayer.Instance.LeagueComponent.currentGrade+1);
        // This uses the same next-grade test as SetNextGradeLabel, so the requirement is blanked
        // exactly when the fallback name is shown.
        NextGradeRequirementLabel.text = nextGrade != null && nextGrade.open != 0 ? string.Format(GameData.UITextRepository.Instance.GetText(10566),  currentGrade.promotion, nextGrade.min_team_power  ) : string.Empty;
    }

    private void SetCurrentRecord()
    {
        // The record block is optional in the prefab, and without it the whole record section is
        // skipped.
        if (CurrentRecord == null)
            return;

        LeagueTeamInfo myTeamInfo;
        //내 팀 정보가 조회가 되면 현재 기록을 가져오게 I
        if (GamePlayer.Instance.LeagueComponent.TryGetMyTeamInfo(out myTeamInfo))
        {
            CurrentRecord.SetActive(true);

            int winMatch  = myTeamInfo.dwMatchWin;
            int loseMatch = myTeamInfo.dwMatchLose;

            CurrentWinMatch.text = string.Format(GameData.UITextRepository.Instance.GetText(10519), winMatch);
            CurrentLoseMatch.text  = string.Format(GameData.UITextRepository.Instance.GetText(10520), loseMatch);

            var rankInLeague = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
            // A rank of 0 or below is shown as "-".
            MyRankInLeague.text = rankInLeague > 0 ? string.Format(GameData.UITextRepository.Instance.GetText(10603), rankInLeague) : "-";
            // This runs after all four labels get their text, so the alignment works on the final
            // text.
            NGUIService.AlignObjectsPositionWidth(0.0f, 10, CurrentLabel, MyRankInLeague, CurrentWinMatch, CurrentLoseMatch);
        }
        else
        {
            CurrentRecord.SetActive(false);
        }
    }

    public void OnButtonLeagueInfo()
    {
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.LeagueInfo, (popup) => 
        {
            popup.Show();
        }, false);
    }
}
