/*
 * Builds one league schedule row for a single match from a LeagueHour: opponent profile and
 * record, one unit per set, head-to-head record with the opponent, a status label and a
 * notification toggle. Init fills every part and stores Day and Hour. The strategy-update listener
 * and the click handlers rely on those stored values to refetch the schedule or to tag their
 * events. The listener is attached in Awake and detached in OnDestroy only while the messaging
 * singleton is still alive. Clicks are forwarded to the stored event handler through SendMessage,
 * with a MatchUnitArgument carrying day, hour and a 1-based set number.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

/// <summary>
/// Carries the day, hour and set number of a match whose set strategy changed. Row components
/// compare the day and hour with their own and rebuild when both match; the set number is not read
/// by either handler here.
/// </summary>
internal class LeagueSetStrategyUpdateMessage : BaseMessage
{
	public int mDay { get; set; }
	public int mHour { get; set; }
	public int mSetNo { get; set; }

	public LeagueSetStrategyUpdateMessage(int day, int hour, int set) {
		this.mDay = day;
		this.mHour = hour;
		this.mSetNo = set;
	}
}

// 각 주차 경기 UI
public class SceneLeagueScheduleMatchUnitUI : MonoBehaviour
{

	[SerializeField] UISprite Frame;		// 상대 유저 테두리(완료 시 표시)
	[SerializeField] ProfileThumb ProfileImage;		// 상대 유저 아이콘
	[SerializeField] GameObject NPCFlag;            // NPCFlag

	[SerializeField] UILabel Rank;				// 상대 유저 리그 등수
	[SerializeField] UILabel OpponentName;		// 상대 유저 이름
	[SerializeField] UILabel WinCount;			// 상대 유저 승리수
	[SerializeField] UILabel LoseCount;			// 상대 유저 패배수

    [SerializeField] SceneLeagueScheduleSetUnitUI[] SetUnits;   // 세트별 유닛
    [SerializeField] UILabel MatchOrderLabel;                   // MatchOrder   

    [SerializeField] GameObject VsMatchRecordButton;			// 상대와의 전체 경기 전적 버튼
    [SerializeField] UILabel VsMatchRecordLabel;                // 상대와의 전체 경기 전적 라벨
	Transform LatestRewardIcon;                                // 최신 보상 아이콘 프리팹


    [SerializeField] UILabel MatchStatus;                       // 경기 상태 (레벨 보상, 세트 승리, 세트 패배, 진행, 예하 등)
    [SerializeField]SceneLeagueScheduleMatchStatusUI MatchStatusUI;     //Schedule 상태를 나타내는 UI

    [SerializeField] GameObject NotificationButton;             // 알림 설정 버튼
    [SerializeField] GameObject NotificationButtonOn;           // 알림 설정이 켜졌을 때의 버튼   


	/// <summary>
	/// Gray gradient and outline, used for the head-to-head label while no won or lost match has
	/// been counted yet.
	/// </summary>
	Color32 GameRecordColorTop_NotPlayed = new Color32 (147, 147, 147, 255);
	Color32 GameRecordColorBottom_NotPlayed = new Color32 (147, 147, 147, 255);
	Color32 GameRecordColorOutline_NotPlayed = new Color32 (63, 63, 63, 255);

	/// <summary>
	/// Gold-to-red gradient, used once at least one won or lost match is counted.
	/// </summary>
	Color32 GameRecordColorTop_Normal = new Color32 (255, 198, 0, 255);
	Color32 GameRecordColorBottom_Normal = new Color32 (211, 67, 43, 255);
	Color32 GameRecordColorOutline_Normal = new Color32 (45, 45, 45, 255);

    //-------------------------------------------------------------------------------
    public int Day { get; private set; }
    public int Hour { get; private set; }

    //-------------------------------------------------------------------------------
    int LeagueTeamId = 0;
    /// <summary>
    /// Kept across Init calls, because Init only overwrites it when given a non-null handler. A
    /// refresh that passes null therefore keeps the earlier handler.
    /// </summary>
    MonoBehaviour mEventHandler;

	//-------------------------------------------------------------------------------
	//
	void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(LeagueSetStrategyUpdateMessage), HandleLeagueSetStrategyUpdateMessage);
	}

	//
	void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(LeagueSetStrategyUpdateMessage), HandleLeagueSetStrategyUpdateMessage);
		}
	}

	/// <summary>
	/// Returns true only when this row matched the message and was rebuilt. The rebuild passes no
	/// handler and always uses the non-team-analysis layout.
	/// </summary>
	bool HandleLeagueSetStrategyUpdateMessage(BaseMessage msg)
	{
		LeagueSetStrategyUpdateMessage message = msg as LeagueSetStrategyUpdateMessage;
		if (message != null)
		{
			// day, hour가 일치하는지 체크
			if (message.mDay == this.Day && message.mHour == this.Hour && this.gameObject.activeSelf)
			{
				LeagueHour matchInfo = GamePlayer.Instance.LeagueComponent.GetSchedule(message.mDay, message.mHour);
				if (matchInfo != null)
				{
					Init(matchInfo, null, false, false);
					return true;
				}
			}
		}
		return false;
	}

	//-------------------------------------------------------------------------------
	//
	public void Init(LeagueHour matchInfo, MonoBehaviour eventHandler, bool useForPopup, bool useForTeamAnalysis)
	{
		// Reset first so that if the opponent is not found in cLeagueTeams, the team id stays 0.
		// OnTouchTeamAnalysis then does nothing, and OnClickGameRecord sends 0.
		LeagueTeamId = 0;

        if (eventHandler != null)
        {
            this.mEventHandler = eventHandler;
        }

        // A null match hides the whole row and stops here, so Day and Hour keep their earlier
        // values.
        gameObject.SetActive(matchInfo != null);
        if (matchInfo == null)
        {
            return;
        }

        this.Day = matchInfo.match_day;
		this.Hour = matchInfo.match_hour;

		if (Frame)
		{
			Frame.enabled = matchInfo.GetMatchState() == LeagueHour.MatchState.MatchFinish;
		}

		LeagueTeamInfo teamInfo = null;
		// Opponent details are filled only when ProfileImage is assigned and the opponent's team
		// number is a key in cLeagueTeams. Otherwise the name, rank and win/loss labels keep
		// whatever text they had before.
		if (ProfileImage != null && GamePlayer.Instance.LeagueComponent.cLeagueTeams.TryGetValue(matchInfo.VS_TEAM_NO, out teamInfo))
		{
			teamInfo = GamePlayer.Instance.LeagueComponent.cLeagueTeams[matchInfo.VS_TEAM_NO];

			LeagueTeamId = teamInfo.idTeam; // 팀 분석에 사용

            if (ProfileImage)
            {
                ProfileImage.gameObject.SetActive(true);
                ProfileImage.SetProfileImage(teamInfo);
            }

            if (NPCFlag)
            {
                // The NPC flag shows only for a positive idNPC.
                NPCFlag.SetActive((teamInfo.idNPC > 0));
            }

            if (OpponentName)
            {
                OpponentName.text = teamInfo.strName;
            }

            if (Rank)
            {
                Rank.text = GameData.UITextRepository.Instance.GetText(10542, new string[] { teamInfo.dwLastOrder.ToString() });
            }

            if (WinCount)
            {
                WinCount.text = string.Format(GameData.UITextRepository.Instance.GetText(10519), teamInfo.dwMatchWin);
            }

            if (LoseCount)
            {
                LoseCount.text = string.Format(GameData.UITextRepository.Instance.GetText(10520), teamInfo.dwMatchLose);
            }
		}


		var itemCount = matchInfo.GetRewardedCount();
		var isMatchFinish = matchInfo.GetMatchState() == LeagueHour.MatchState.MatchFinish;
		var isRewardLand = (itemCount == 0) && isMatchFinish;

		// 세트 쪽 버튼 클릭 시 이벤트 핸들러
    	for (int i = 0; i < SetUnits.Length; ++i)
    	{
            LeagueSet set = matchInfo.GetLeagueSet(i + 1);
            if (set != null)
            {
                SetUnits[i].gameObject.SetActive(true);
                SetUnits[i].SetupLeagueScheduleSetUnit(matchInfo.match_day, matchInfo.match_hour, i+1, matchInfo.VS_TEAM_NO, set, this.mEventHandler, useForTeamAnalysis);
            }
            else
            {
                SetUnits[i].gameObject.SetActive(false);
            }
    	}

        SetMatchOrder(matchInfo);

    	// Every scheduled match against the same opponent feeds both the record button and the
    	// record label.
    	List<LeagueHour> vsMatchList = GamePlayer.Instance.LeagueComponent.GetVsScheduleList(matchInfo.VS_TEAM_NO);
        SetVsMatchRecordButton(vsMatchList, useForTeamAnalysis);
        SetVsMatchRecordLabel(vsMatchList, useForTeamAnalysis);

        SetMatchStatusLabel(matchInfo, useForTeamAnalysis);
        SetNotificationInfo(matchInfo);
        if(MatchStatusUI)
        {
            MatchStatusUI.SetupMatchStatusUI(matchInfo, useForTeamAnalysis);
        }
        gameObject.SetActive(true);
	}

    public void SetLocalPosition(float yPos)
    {
        // The y value is negated, so a larger yPos places the row lower in its parent.
        this.transform.localPosition = new Vector3(0, -yPos);
    }

    void SetMatchOrder(LeagueHour schedule)
    {
        if (MatchOrderLabel)
        {
            MatchOrderLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(10503), schedule.match_order);
        }
    }

    // 상대와의 전체 경기 전적 버튼 세팅 (팀 분석 에서는 비활성화)
    void SetVsMatchRecordButton(List<LeagueHour> vsMatchList, bool useForTeamAnalysis)
    {
    	if(VsMatchRecordButton == null)
    	{
    		return;
    	}

    	// Shown only outside team analysis, and only when at least one match against this opponent
    	// has finished.
    	VsMatchRecordButton.SetActive(!useForTeamAnalysis && vsMatchList != null && vsMatchList.Any(match => match.GetMatchState() == LeagueHour.MatchState.MatchFinish));
    }

    // 상대와의 전체 경기 전적 라벨 세팅 (팀 분석 에서는 비활성화)
    void SetVsMatchRecordLabel(List<LeagueHour> vsMatchList, bool useForTeamAnalysis)
    {
    	if(VsMatchRecordLabel == null)
    	{
    		return;
    	}

    	if(useForTeamAnalysis)
		{
			VsMatchRecordLabel.gameObject.SetActive(false);
		}
		else
		{
			VsMatchRecordLabel.gameObject.SetActive(true);

			var vsMatchWonCount = 0;
			var vsMatchLostCount = 0;
			var vsRecordText = string.Empty;
			
		    if(vsMatchList != null)
		    {
				// Only matches whose sets are all rewarded are counted. For example, two won
				// matches with one not yet fully rewarded, plus one lost and rewarded match, give
				// 1 win and 1 loss.
				vsMatchWonCount = vsMatchList.Count(match => match.IsMatchWon() && match.IsAllSetRewarded());
				vsMatchLostCount = vsMatchList.Count(match => match.IsMatchLost() && match.IsAllSetRewarded());
				vsRecordText = string.Format(GameData.UITextRepository.Instance.GetText(30023), vsMatchWonCount, vsMatchLostCount);

				VsMatchRecordLabel.applyGradient = true;
				// When the list is null, these colors are left unchanged and the text becomes
				// empty.
				if(vsMatchWonCount == 0 && vsMatchLostCount == 0)
				{
					VsMatchRecordLabel.gradientTop 		= GameRecordColorTop_NotPlayed;
					VsMatchRecordLabel.gradientBottom 	= GameRecordColorBottom_NotPlayed;
					VsMatchRecordLabel.effectColor 		= GameRecordColorOutline_NotPlayed;
				}
				else
				{
					VsMatchRecordLabel.gradientTop 		= GameRecordColorTop_Normal;
					VsMatchRecordLabel.gradientBottom 	= GameRecordColorBottom_Normal;
					VsMatchRecordLabel.effectColor 		= GameRecordColorOutline_Normal;
				}
			}

			VsMatchRecordLabel.text = vsRecordText;
		}
    }

    // 매칭 상태 레이블
    void SetMatchStatusLabel(LeagueHour matchInfo, bool useForTeamAnalysis)
    {
        // A pending latest reward for the default set takes priority over the match state, and
        // uses the smaller 22-point font.
        if(!useForTeamAnalysis && GamePlayer.Instance.LeagueComponent.CanReceiveLatestRewards(matchInfo.match_day, matchInfo.match_hour, GlobalConstants.DefaultSetNo))
        {
            // 레벨 보상이 확인되지 않았을 때
            MatchStatus.text = GameData.UITextRepository.Instance.GetText(10527);
            MatchStatus.fontSize = 22;
        }
        else
        {
            // 보상 아이템은 이미 빼주었으니 없애준다.
            if (LatestRewardIcon)
            {
                LatestRewardIcon.gameObject.SetActive(false);
            }
            
            int statusTextId = 0;
            // A state other than these three leaves statusTextId at 0.
            switch (matchInfo.GetMatchState())
            {
            case LeagueHour.MatchState.MatchNotReady:
                statusTextId = 10504;
                break;
            case LeagueHour.MatchState.MatchPlaying:
                statusTextId = 10515;
                break;
            case LeagueHour.MatchState.MatchFinish:
                // In team analysis the result comes straight from the match.
                if(useForTeamAnalysis)
                {
                    // 일단 리스트에서는 경기 결과가 실시간으로 바인딩되지 않으므로, 팀 분석에서만..
                    statusTextId = matchInfo.IsMatchWon() ? 10511 : 10512;
                }
                else
                {
                    // 예하 체크하기 전까지는 예하가 없습니다.
                    var setNo = 1;
                    // In the list, the result appears only after the reward for set 1 has been
                    // received, and is taken from set 1 alone. Until then text 10510 is shown.
                    if (GamePlayer.Instance.LeagueComponent.IsSetRewardReceived(matchInfo.match_day, matchInfo.match_hour, setNo))
                    {
                        statusTextId = matchInfo.GetLeagueSet(setNo).IsMyWin() ? 10511 : 10512;
                    }
                    else
                    {
                        statusTextId = 10510;
                    }
                }
                break;
            }
            MatchStatus.text = GameData.UITextRepository.Instance.GetText(statusTextId);
            MatchStatus.fontSize = 28;
        }
    }

    void SetNotificationInfo(LeagueHour matchInfo)
    {
        if( NotificationButton == null || NotificationButtonOn == null )
            return;
        
        // The toggle is offered only before the match is ready. Its stored flag is keyed by
        // season, day and hour.
        if (matchInfo.GetMatchState() == LeagueHour.MatchState.MatchNotReady)
        {
            NotificationButton.SetActive(true);
            bool isOn = NotificationManager.Instance.GetLeagueNotificationFlag(GamePlayer.Instance.LeagueComponent.idSeason, matchInfo.match_day, matchInfo.match_hour);
            NotificationButtonOn.SetActive(isOn);
        }
        else
        {
            NotificationButton.SetActive(false);
        }
    }

    /// <summary>
    /// Payload sent with SendMessage so the handler knows which day, hour and set was clicked.
    /// </summary>
    public class MatchUnitArgument {
        public int day = 0;
        public int hour = 0;
        public int set = 0;

        public MatchUnitArgument(int d, int h, int s)
        {
            day = d;
            hour = h;
            set = s;
        }
    }

    //-------------------------------------------------------------------------------
    // 이벤트 핸들러
    public void OnClickStrategyCardSet()
    {
    	if(mEventHandler == null)
    	{
    		return;
    	}

        // Finds the set unit whose GameObject is the direct parent of the clicked button. A button
        // nested deeper in a set unit matches nothing and sends no message.
        for(int i = 0; i < SetUnits.Length; ++i)
        {
            if(UIButton.current.transform.parent.gameObject == SetUnits[i].gameObject)
            {
                mEventHandler.SendMessage("OnClickSetStrategyCardButton", new MatchUnitArgument(Day, Hour, i+1));
            }
        }
    }

    /// <summary>
    /// These three handlers send fixed set numbers 1, 2 and 3, whatever units are active.
    /// </summary>
    public void OnClickSetInteraction1()
    {
    	if(mEventHandler == null)
    	{
    		return;
    	}

    	mEventHandler.SendMessage("OnClickSetInteractionButton", new MatchUnitArgument(Day, Hour, 1));
    }

	public void OnClickSetInteraction2()
	{
    	if(mEventHandler == null)
    	{
    		return;
    	}

	    mEventHandler.SendMessage("OnClickSetInteractionButton", new MatchUnitArgument(Day, Hour, 2));
	}

	public void OnClickSetInteraction3()
	{
    	if(mEventHandler == null)
    	{
    		return;
    	}

	    mEventHandler.SendMessage("OnClickSetInteractionButton", new MatchUnitArgument(Day, Hour, 3));
	}

	public void OnTouchTeamAnalysis()
	{
		if(LeagueTeamId == 0)
			return;

		// An opponent whose team is not loaded (or is old) is asked for first, as the standing's row does; its analysis opens with the reply.
		LeagueTeamInfo teamInfo = GamePlayer.Instance.LeagueComponent.cLeagueTeams[LeagueTeamId];
		if (teamInfo.NeedToUpdate(true))
		{
			// The request is sent, the loading indicator shown and a reply listener attached. The
			// popup opens later from HandleLeagueTeamInfoMessage instead of here.
			SendManager.SendLeagueTeamInfo(teamInfo.idAccount, teamInfo.idNPC, true);
			SceneManager.Instance.ShowNetLoading(true);
			MessagingSystem.Instance.AttachListener(typeof(LeagueTeamInfoMessage), HandleLeagueTeamInfoMessage);
			return;
		}
        SceneManager.Instance.ShowTeamAnalysisPopup(VALMEBEX.GameLogic.Data.MatchTypes.League, LeagueTeamId, false);
	}

	private bool HandleLeagueTeamInfoMessage(BaseMessage msg)
	{
		// Detaches itself first, so the listener fires only once per request, for whatever
		// LeagueTeamInfoMessage arrives next.
		MessagingSystem.Instance.DetachListener(typeof(LeagueTeamInfoMessage), HandleLeagueTeamInfoMessage);
		SceneManager.Instance.ShowTeamAnalysisPopup(VALMEBEX.GameLogic.Data.MatchTypes.League, LeagueTeamId, false);
		return true;
	}

	// 전적 보기
	public void OnClickGameRecord()
	{
		// Broadcasts the stored opponent team id, which is 0 when Init found no opponent.
		MessagingSystem.Instance.TriggerMessage(new LeagueTeamGameScoreMessage(LeagueTeamId));
	}

    // 알림설정
    public void OnClickNotificationButton()
    {
        // Flips the stored flag for this season, day and hour, saves the new value and updates the
        // indicator to match.
        bool isOn = NotificationManager.Instance.GetLeagueNotificationFlag(GamePlayer.Instance.LeagueComponent.idSeason, Day, Hour);
        isOn = !isOn;
        NotificationManager.Instance.SetLeagueNotificationFlag(isOn, GamePlayer.Instance.LeagueComponent.idSeason, Day, Hour);
        NotificationButtonOn.SetActive(isOn);
    }
}
