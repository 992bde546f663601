/*
 * Drives the season-end popup, which opens at most once per season string, stored under the client
 * key "LastSeasonCheck". Init initialises both child panels while they are hidden, shows the
 * popup, and activates the result panel at the end of the frame. A background click then swaps to
 * the next-league panel when an open next grade exists, and closes the popup otherwise.
 */
using UnityEngine;
using System.Collections;

public class SceneLeagueFinishPopupUI : PanelBase
{
    [SerializeField]
    private SceneLeagueFinishResultUI ResultOfFinishedLeague;
    [SerializeField]
    private SceneLeagueFinishNextLeagueUI NextLeagueInfo;

    // 초기화 함수.
    public void Init(int leagueGrade, string season, int finalRank, int finalBattlepower)
    {
        string lastSeasonKey = GamePlayer.Instance.GetClientStringData("LastSeasonCheck");
        // The season is recorded before anything is shown, so a second Init call with the same
        // season only deactivates the popup.
        if (string.IsNullOrEmpty(lastSeasonKey) || lastSeasonKey != season)
        {
            GamePlayer.Instance.SetClientStringData("LastSeasonCheck", season, true);
        }
        else
        {
            // 이미 확인한 시즌이라면 바로 닫아버리고 끝냄.
            this.gameObject.SetActive(false);
            return;
        }

        if (ResultOfFinishedLeague)
        {
            ResultOfFinishedLeague.Init(leagueGrade, season, finalRank);
            // Each child is initialised and then hidden, so that it becomes visible in a
            // controlled order.
            ResultOfFinishedLeague.gameObject.SetActive(false);
        }

        if (NextLeagueInfo)
        {
            NextLeagueInfo.Init(leagueGrade, finalRank, finalBattlepower);
            NextLeagueInfo.gameObject.SetActive(false);
        }
        
        Show();

        StartCoroutine(PlayResult());
    }

    IEnumerator PlayResult()
    {
        // The result panel is activated one frame-end after Show.
        yield return new WaitForEndOfFrame();

        ResultOfFinishedLeague.gameObject.SetActive(true);
    }

    // 배경을 직접 클릭하여 넘어가는 것.
    public void OnClickBackground()
    {
        if( ResultOfFinishedLeague == null || NextLeagueInfo == null)
        {
            CloseFinishPopup();
            return;
        }

        LeagueGradeCSV NextLeagueCSV = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade + 1);
        // The next grade is taken from the player's current grade rather than from the grade
        // passed to Init. The swap only happens while the result panel is active, so a second
        // click closes the popup.
        if (ResultOfFinishedLeague.gameObject.activeInHierarchy && NextLeagueCSV != null && NextLeagueCSV.open != 0)
        {
            ResultOfFinishedLeague.gameObject.SetActive(false);
            NextLeagueInfo.gameObject.SetActive(true);
        }
        else
        {
            CloseFinishPopup();
        }
    }

    // 팝업 닫기.
    private void CloseFinishPopup()
    {
        Hide();
    }
}
