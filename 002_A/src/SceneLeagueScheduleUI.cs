using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 경기 전략 카드 변경 시의 메시지 클래스
/// </summary>
internal class LeagueSetStrategyMessage : BaseMessage
{
    /// <summary>
    /// Carries the strategy change result so the schedule screen can refresh only the matching
    /// hour.
    /// </summary>
    public LeagueSetStrategyMessage(NetworkHandlerLeagueSetStrategy.Data data)
    {
        Data = data;
    }

    public NetworkHandlerLeagueSetStrategy.Data Data { get; set; }
}

/// <summary>
/// 리그 주간 일정 화면
/// </summary>
public class SceneLeagueScheduleUI : MonoBehaviour
{
    /// <summary>
    /// 요일이 표시된 string을 가진 UI 단위
    /// </summary>
    [System.Serializable]
    public class DayTabButton
    {
        public DayOfWeek Day;
        public GameObject SelectedButton; // 클릭되어 있음을 보여주는 배경
        public GameObject NormalButton; // 클릭되지 않음을 보여주는 배경
        public GameObject UncheckedIndicator; // 결과 확인 필요를 나타내는 표식
        public UILabel NormalDayText; // 요일을 표시한 label
    }

    ///////////////////////////////////////////////////////////////////////
    // UI public vars
    /// <summary>
    /// 스크롤 뷰. 스크롤 움직일 때 클리핑 오프셋 수정 위해 사용.
    /// </summary>
    [SerializeField]
    protected UIScrollView ScrollView;

    /// <summary>
    /// 스크롤 뷰의 리스트가 붙어 있는 오브젝트.
    /// </summary>
    [SerializeField]
    GameObject ListParent;


    ///////////////////////////////////////////////////////////////////////
    // Prefabs
    /// <summary>
    /// 다음에 진행할 경기(1개)에 대해 표시해줄 UI prefab
    /// </summary>
    [SerializeField]
    SceneLeagueScheduleNextMatchUI NextMatchUnit;

    /// <summary>
    /// 요일 버튼들
    /// </summary>
    [SerializeField]
    protected DayTabButton[] DayTabButtons;

    /// <summary>
    /// 해당 요일에는 리그 일정 없음을 표시해 주는 panel
    /// </summary>
    [SerializeField]
    GameObject NoScheduleOnDay;

    /// <summary>
    /// 각 경기 스케줄을 표시할 unit prefab
    /// </summary>
    [SerializeField]
    GameObject SceneLeagueScheduleMatchUnitPrefab;

    /// <summary>
    /// 일반 경기 한 칸의 높이. scroll view에서 배치할 때 사용.
    /// </summary>
    [SerializeField]
    float NormalUnitHeight = 140.0f;

    /// <summary>
    /// 다음 경기 표시 prefab의 높이. scroll view에서 배치할 때 사용.
    /// </summary>
    [SerializeField]
    float NextUnitHeight = 274.0f;

    /// <summary>
    /// 첫 경기 표시 시 아래로 몇 만큼 옮길 것인가
    /// </summary>
    [SerializeField]
    float NextUnitOffset = 40.0f;

    /// <summary>
    /// 앞으로 표시할 경기 목록들.
    /// 항상 GlobalConstants.dwLeagueMatchPerDay 만큼의 값을 가진다.
    /// </summary>
    protected List<SceneLeagueScheduleMatchUnitUI> MatchList = new List<SceneLeagueScheduleMatchUnitUI>();

    ///////////////////////////////////////////////////////////////////////
    // UI color variables
    /// <summary>
    /// 오늘 요일에 대한 UI 항목들의 gradient top color.
    /// </summary>
    Color DayHeaderColorToday_Top = new Color(218 / 255.0f, 192 / 255.0f, 113 / 255.0f);

    /// <summary>
    /// 오늘 요일에 대한 UI 항목들의 gradient bottom color.
    /// </summary>
    Color DayHeaderColorToday_Bottom = new Color(119 / 255.0f, 86 / 255.0f, 68 / 255.0f);

    /// <summary>
    /// 오늘 요일에 대한 UI 항목들의 gradient border color.
    /// </summary>
    Color DayHeaderColorToday_Border = new Color(0.0f, 0.0f, 0.0f);


    /// <summary>
    /// 오늘 이외 요일에 대한 UI 항목들의 gradient top color.
    /// </summary>
    Color DayHeaderColorNormal_Top = new Color(206 / 255.0f, 215 / 255.0f, 225 / 255.0f);

    /// <summary>
    /// 오늘 이외 요일에 대한 UI 항목들의 gradient bottom color.
    /// </summary>
    Color DayHeaderColorNormal_Bottom = new Color(119 / 255.0f, 131 / 255.0f, 143 / 255.0f);

    /// <summary>
    /// 오늘 이외 요일에 대한 UI 항목들의 gradient border color.
    /// </summary>
    Color DayHeaderColorNormal_Border = new Color(0.0f, 0.0f, 0.0f);

    [SerializeField]
    Vector3 Offset = new Vector3(0, 170, 0);

    [SerializeField]
    Vector3 Offset2 = new Vector3(0, 40, 0);

    ///////////////////////////////////////////////////////////////////////
    // Properties
    protected DayOfWeek SelectedDay { get; set; }

    ///////////////////////////////////////////////////////////////////////
    // Event Handling
    // 메시지 함수
    private void Awake()
    {
        // 메시지 핸들러들 등록
        // 이걸 사용해서 리그 정보 갱신 등의 이벤트에 대응.
        MessagingSystem.Instance.AttachListener(typeof(GetLeagueMessage), new MessageHandlerDelegate(HandleGetLeagueMessage));
        // Both listeners must be removed with the same message types in OnDestroy.
        MessagingSystem.Instance.AttachListener(typeof(LeagueSetStrategyMessage), new MessageHandlerDelegate(HandleLeagueSetStrategyMessage));
    }

    // 메시지 함수
    private void OnDestroy()
    {
        // During shutdown the messaging singleton may already be gone, so detaching is skipped.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            // 핸들러들 제거
            MessagingSystem.Instance.DetachListener(typeof(GetLeagueMessage), new MessageHandlerDelegate(HandleGetLeagueMessage));
            MessagingSystem.Instance.DetachListener(typeof(LeagueSetStrategyMessage), new MessageHandlerDelegate(HandleLeagueSetStrategyMessage));
        }
    }

    ///////////////////////////////////////////////////////////////////////
    // Update UI
    /// <summary>
    /// 해당 요일의 주간 일정 UI 뿌려주기.
    /// </summary>
    public virtual void Init(DayOfWeek day, MonoBehaviour eventHandler = null)
    {
        InitTabDay(day);
        InitSchedule(day, eventHandler);
    }

    /// <summary>
    /// 전략카드 변경
    /// </summary>
    public void Init(NetworkHandlerLeagueSetStrategy.Data data)
    {
        foreach (var p in MatchList)
        {
            // Only the unit whose day and hour match the changed set is rebuilt, from fresh
            // schedule data.
            if (p.Day != data.Day ||
                p.Hour != data.Hour)
                continue;

            var match = GamePlayer.Instance.LeagueComponent.GetSchedule(data.Day, data.Hour);

            // Passes no event handler and forces team analysis off, whatever the unit was built
            // with.
            p.Init(match, null, false, false);
        }
    }

    /// <summary>
    /// 서버 등에서 날아온 리그 업데이트 메시지 처리용 핸들러.
    /// 리그 업데이트 후 화면 refresh
    /// </summary>
    private bool HandleGetLeagueMessage(BaseMessage msg)
    {
        var message = msg as GetLeagueMessage;

        if (message != null)
        {
            // 리그 스케줄 화면 업데이트.
            Init(SelectedDay);

            return true;
        }
        return false;
    }

    private bool HandleLeagueSetStrategyMessage(BaseMessage msg)
    {
        var message = msg as LeagueSetStrategyMessage;

        if (message != null)
        {
            Init(message.Data);
        }

        // Returns true even when the cast fails, unlike the league handler.
        return true;
    }

    /// <summary>
    /// 스케줄 화면 셋팅
    /// </summary>
    protected virtual void InitSchedule(DayOfWeek day, MonoBehaviour eventHandler)
    {
        // 앞으로 렌더 대상으로 할 match들을 점검, 없으면 추가
        CheckToAddMatchUnits();

        // 표시할 경기 항목들을 UI에 추가
        SetMatchUnits(day, eventHandler);

        SelectedDay = day;
    }

    /// <summary>
    /// 앞으로 렌더 대상으로 할 match들을 점검, 없으면 추가
    /// </summary>
    protected void CheckToAddMatchUnits()
    {
        // Units are only ever added up to dwLeagueMatchPerDay and never removed, so MatchList
        // never shrinks.
        if (MatchList.Count < GlobalConstants.dwLeagueMatchPerDay)
        {
            int add_count = GlobalConstants.dwLeagueMatchPerDay - MatchList.Count;

            for (int i = 0; i < add_count; ++i)
            {
                GameObject go = NGUITools.AddChild(ListParent, SceneLeagueScheduleMatchUnitPrefab);
                // Numbering restarts from 1 for each batch, so names can repeat if units are added
                // twice.
                go.name = "MatchUnit_" + (i + 1).ToString();

                SceneLeagueScheduleMatchUnitUI match = go.GetComponent<SceneLeagueScheduleMatchUnitUI>();
                MatchList.Add(match);
            }
        }
    }

    /// <summary>
    /// 표시할 경기 항목들을 UI에 추가
    /// </summary>
    protected void SetMatchUnits(DayOfWeek day, MonoBehaviour eventHandler, bool useForTeamAnalysis = false)
    {
        if (NoScheduleOnDay)
        {
            // The "no schedule" panel shows when the day has zero matches.
            NoScheduleOnDay.SetActive(GamePlayer.Instance.LeagueComponent.GetScheduleCountOnDay((int)day) < 1);
        }

        LeagueHour nextMatch = null;
        bool isNextMatchDay = false;

        // UseForTeamAnalysis 때는 다음 경기 분석이 필요 없으므로...
        if (!useForTeamAnalysis)
        {
            // 다음 경기
            nextMatch = GamePlayer.Instance.LeagueComponent.GetNextMatch();

            // 다음 경기 day가 선택한 요일과 같은가?
            isNextMatchDay = nextMatch != null && (DayOfWeek)nextMatch.match_day == day;
            NextMatchUnit.gameObject.SetActive(isNextMatchDay);
        }

        // 리스트의 맨 위에 놓여야 하는 경기에 대해 NextMatchUnit을 보여준다.
        bool IsFirstSetAsNextMatch = false;

        // 다음 경기 셋까지 경기가 완수되었는가?
        bool IsMatchesUntilNextMatchCompletelyFinished = false;

        int listPosIndex = 0;
        // MatchList must already hold dwLeagueMatchPerDay units; CheckToAddMatchUnits runs first
        // for that.
        for (int index = 0; index < GlobalConstants.dwLeagueMatchPerDay; ++index)
        {
            var componentMatch = MatchList[index];
            var schedule = GetSchedule((int)day, index + 1);

            if (isNextMatchDay)
            {
                // Hours are 1-based: index 0 is hour 1, compared against match_hour.
                if (index + 1 < nextMatch.match_hour)
                {
                    componentMatch.Init(schedule, eventHandler, false, useForTeamAnalysis);
                    componentMatch.SetLocalPosition(listPosIndex * NormalUnitHeight); // 1시간씩 지난 경기를 전부 렌더해 준다.

                    if (schedule != null)
                    {
                        // Only the last earlier hour with a schedule decides this flag, since each
                        // one overwrites it.
                        IsMatchesUntilNextMatchCompletelyFinished = GamePlayer.Instance.LeagueComponent.IsAllSetRewardReceived((int)day, index + 1);
                    }
                }
                else if (index + 1 == nextMatch.match_hour)
                {
                    // Records whether the next match is the first visible row, so the scroll view
                    // needs no adjustment.
                    IsFirstSetAsNextMatch = listPosIndex == 0;

                    /////////////// 새로운 다음 경기 unit
                    NextMatchUnit.Init(schedule, eventHandler);
                    NextMatchUnit.SetLocalPosition(listPosIndex * NormalUnitHeight + NextUnitOffset);

                    /////// match 쪽엔 아무것도 넣지 않아야 한다.
                    componentMatch.Init(null, eventHandler, false, useForTeamAnalysis);
                }
                else
                {
                    componentMatch.Init(schedule, eventHandler, false, useForTeamAnalysis);
                    // Rows after the next match move down by the extra height, e.g. 274 - 140 =
                    // 134.
                    componentMatch.SetLocalPosition(listPosIndex * NormalUnitHeight + (NextUnitHeight - NormalUnitHeight));
                }
            }
            else
            {
                componentMatch.Init(schedule, eventHandler, false, useForTeamAnalysis);
                componentMatch.SetLocalPosition(listPosIndex * NormalUnitHeight);
            }

            if (schedule != null)
            {
                // Hours without a schedule take no space; for example, empty hours 2 and 3 let
                // hour 4 sit at row 1.
                listPosIndex++;
            }
        }

        ScrollView.ResetPosition();

        if (isNextMatchDay && !IsFirstSetAsNextMatch)
        {
            // Scrolls so the next match is in view, moving the panel and clip offset by the same
            // amount so the content stays put.
            ScrollView.transform.localPosition = ScrollView.transform.localPosition - NextMatchUnit.transform.localPosition - (IsMatchesUntilNextMatchCompletelyFinished ? Offset2 : Offset);
            var clipOffset = (Vector4)ScrollView.panel.clipOffset;
            var y = clipOffset.y + (NextMatchUnit.transform.localPosition.y + (IsMatchesUntilNextMatchCompletelyFinished ? Offset2.y : Offset.y));
            clipOffset.y = y;
            ScrollView.panel.clipOffset = clipOffset;
        }
    }

    /// <summary>
    /// Get Schedule, 경기가 아예 없어서 null이 떨어지기도 한다.
    /// 오버라이드해서 각 모드별 정보 반환.
    /// </summary>
    protected virtual LeagueHour GetSchedule(int day, int hour)
    {
        return GamePlayer.Instance.LeagueComponent.GetSchedule(day, hour);
    }

    /// <summary>
    /// 요일 선택할 때의 메시지 핸들러
    /// </summary>
    public virtual void OnTabDay()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);

        // The check message is sent before the tab is redrawn.
        MessagingSystem.Instance.TriggerMessage(new CheckLeagueMessage());

        for (int index = 0; index < DayTabButtons.Length; ++index)
        {
            if (UIButton.current.gameObject == DayTabButtons[index].NormalButton)
            {
                InitTabDay(DayTabButtons[index].Day);
                InitSchedule(DayTabButtons[index].Day, null);
                break;
            }
        }
    }

    /// <summary>
    /// 해당 요일을 선택상태로 변경
    /// </summary>
    protected void InitTabDay(DayOfWeek day)
    {
        for (int index = 0; index < DayTabButtons.Length; ++index)
        {
            var currentTab = DayTabButtons[index];

            currentTab.SelectedButton.SetActive(currentTab.Day == day);
            currentTab.NormalButton.SetActive(!(currentTab.Day == day));

            if (currentTab.UncheckedIndicator != null)
            {
                // Indicator hour index assumes DayTabButtons are ordered so index + 1 matches the
                // day number.
                currentTab.UncheckedIndicator.SetActive(GamePlayer.Instance.LeagueComponent.NeedToCheckResultOfDay(index + 1));
            }

            // Today is taken from server time, not device time.
            currentTab.NormalDayText.gradientTop = currentTab.Day == GamePlayer.Instance.serverTime.DayOfWeek ? DayHeaderColorToday_Top : DayHeaderColorNormal_Top;
            currentTab.NormalDayText.gradientBottom = currentTab.Day == GamePlayer.Instance.serverTime.DayOfWeek ? DayHeaderColorToday_Bottom : DayHeaderColorNormal_Bottom;
            currentTab.NormalDayText.effectColor = currentTab.Day == GamePlayer.Instance.serverTime.DayOfWeek ? DayHeaderColorToday_Border : DayHeaderColorNormal_Border;
        }
    }
}
