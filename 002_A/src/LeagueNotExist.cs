/*
 * Picks which league notice to show and keeps it current: on enable and about once a second it
 * reads the player's league state, season id and server time. It fills two text labels from UI
 * text ids and, if present, a result label. SetContentsText maps the state to a pair of text ids
 * and hides this object for any state it does not handle. SetResultLabel uses the same state to
 * show either the last season's outcome or the time left until the league starts. Both methods
 * read shared GamePlayer data, so the two labels always reflect the same moment.
 */
using UnityEngine;

public class LeagueNotExist : MonoBehaviour
{
	[SerializeField]
	private UILabel Text;
	[SerializeField]
	private UILabel Text2;
	[SerializeField]
	private UILabel LeagueResultText;

	/// <summary>
	/// Time.time of the last refresh; 0 at start, so the first timed refresh happens once Time.time
	/// passes 1.0.
	/// </summary>
	private float LastRefreshTime = 0f;

	Color32 TimeColor = new Color32(161, 255, 203, 255);

	/// <summary>
	/// Seconds between refreshes; Update fires once Time.time exceeds LastRefreshTime plus this
	/// value.
	/// </summary>
	float NextTimeRefreshInterval = 1.0f;
	
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Strict comparison: with LastRefreshTime 4.0 the next refresh runs on the first frame
		// after Time.time passes 5.0.
		if (Time.time > NextTimeRefreshInterval + LastRefreshTime)
		{
			LastRefreshTime = Time.time;

			SetContentsText();
			SetResultLabel();
		}
	}

	void OnEnable()
	{
		// Refreshes at once on enable, so the labels are not stale until the next one-second tick.
		SetContentsText();
		// Runs even when SetContentsText just deactivated this object; for unhandled states it
		// then only clears the result text.
		SetResultLabel();
	}

	void SetContentsText()
	{
		// Both ids start at 0; a branch that sets only ID still looks up ID2 = 0 for the second
		// label.
		int ID = 0;
		int ID2 = 0;

		GamePlayerLeague.LeagueState State = GamePlayer.Instance.LeagueComponent.eLeagueState;

		if (State == GamePlayerLeague.LeagueState.eLeagueNoExist)
		{
			// A season id of 0 picks a single-line notice; any other season shows the
			// finished-season pair.
			if (GamePlayer.Instance.LeagueComponent.idSeason == 0)
			{
				ID = 13000;
			}
			else
			{
				ID = 13004;
				ID2 = 13014;
			}
		}
		else if (State == GamePlayerLeague.LeagueState.eLeagueWaitingJoin)
		{
			//리그 참가 중 이벤트
			System.DateTime startDateTime = GamePlayer.Instance.LeagueComponent.LeagueStartServerDateTime;

			// Once the start time has passed while still waiting, a different pair of texts is
			// used; before that, the single-line notice is shown.
			if (startDateTime < GamePlayer.Instance.serverTime)
			{
				ID = 13007;
				ID2 = 13008;
			}
			else
			{
				ID = 13000;
			}
		}
		else if (State == GamePlayerLeague.LeagueState.eLeagueClosed)
		{
			ID = 13001;
			ID2 = 13011;
		}
		else if (State == GamePlayerLeague.LeagueState.eLeagueFinished)
		{
			ID = 13004;
			ID2 = 13014;
		}
		else
		{
			//이건 에러임
			gameObject.SetActive(false);
			// Returning here leaves both labels with their previous text; the object being
			// inactive also stops Update.
			return;
		}

		// Both labels are set on every handled path, so Text2 is always overwritten, possibly with
		// text id 0.
		Text.text = GameData.UITextRepository.Instance.GetText(ID);
		Text2.text = GameData.UITextRepository.Instance.GetText(ID2);
	}

	void SetResultLabel()
	{
		//UI 로 표시될 안내문 설정
		if (LeagueResultText == null)
		{
			// The result label is optional in the scene, so a missing one skips this part
			// entirely.
			return;
		}

		int ResultID = 0;

		GamePlayerLeague.LeagueState State = GamePlayer.Instance.LeagueComponent.eLeagueState;

		//state에 따라 결과 안내문 업데이트
		if (State == GamePlayerLeague.LeagueState.eLeagueFinished)
		{
			//전시즌 마지막 결과
			//어느 그레이드가 끝났는가 직전 루프에 끝난 그레이드를 기준으로 설명한다.
			int LoopEndedGrade = GamePlayer.Instance.LeagueComponent.currentGrade;

			//이전 그룹의 리스트
			LeagueGradeCSV CheckGradeInfo = A.LeagueGradeRepository.Instance.Find(LoopEndedGrade);

			//이전 그룹의 다음 그룹으로 가는 정보
			LeagueGradeCSV NextGradeInfo = A.LeagueGradeRepository.Instance.Find(LoopEndedGrade + 1);

			// No next grade means the ended grade is the top one, so the top-grade text is shown.
			if (NextGradeInfo == null)
			{
				//다음 단계가 없음 == 최종 리그
				ResultID = 13020;
			}
			else
			{
				// Promotion needs both a rank within the grade's promotion count and enough peak
				// team power. For example, with promotion 3, rank 2 and power 5000 against a
				// minimum of 4000, the promotion text is used; rank 4 would pick the other text.
				if (GamePlayer.Instance.LeagueComponent.GetMyLastRank() <= CheckGradeInfo.promotion
					&& GamePlayer.Instance.LeagueComponent.LastSeaonMaxPower >= NextGradeInfo.min_team_power)
				{
					ResultID = 13022;
				}
				else
				{
					ResultID = 13021;
				}
			}

			LeagueResultText.text = GameData.UITextRepository.Instance.GetText(ResultID);
		}
		else if (State == GamePlayerLeague.LeagueState.eLeagueWaitingJoin)
		{
			//이벤트 대기중-남은 시간을 보임
			System.DateTime startDateTime = GamePlayer.Instance.LeagueComponent.LeagueStartServerDateTime;

			// Positive while the start time is still in the future; zero or negative once it has
			// arrived.
			System.TimeSpan LeftTimeSpan = startDateTime - GamePlayer.Instance.serverTime;

			if (LeftTimeSpan.TotalSeconds > 0)
			{
				// Counts down each refresh because Update calls this once a second.
				LeagueResultText.text = GameDataUtility.GetLeftTimeString(LeftTimeSpan, false, false, true);
			}
			else
			{
				// Cleared when the start time is reached, matching the switch in SetContentsText
				// to the started-but-waiting texts.
				LeagueResultText.text = string.Empty;
			}
		}
		else
		{
			// Every other state clears the result label.
			LeagueResultText.text = string.Empty;
		}
	}
}
