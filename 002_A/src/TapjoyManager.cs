/*
 * Wraps the Tapjoy SDK for analytics and ad placements. Static helpers send funnel, scenario, item
 * and purchase events, most of them carrying the player's rank and a ';'-separated snapshot of
 * player stats from GetCommonInfoString. Connect subscribes to the connect callback; on success
 * every PlacementEnum value gets a TJPlacement and the placement callbacks are wired. Requested
 * placements queue in request order and are shown one at a time: a placement shows only when its
 * content is ready, it heads the queue and nothing else is on screen, and dismissal, failure or
 * empty content moves on to the next.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using TapjoyUnity;

public class TapjoyManager : SingletonAsComponent<TapjoyManager>
{
    // 시나리오 타입
    public enum CustomEventScenarioCategory
    {
        Login,
        PVE,
        League,
        Raid,
        Etc,
        Altar,
        PVP
    }

    public enum CustomEventItemCategory
    {
        Equipment,
        Equipment_Acquire
    }

    /// <summary>
    /// Indexed by funnel number minus one: funnel 1 is element 0 and funnel 25 the last, so valid
    /// funnel numbers run from 1 to 25.
    /// </summary>
    private static string[] FunnelEventStrings = new string[]
    {
        "01_첫실행",                               // 게임 첫 실행
        "02_추가다운로드시작",		       // 다운로드 컨텐츠(추가리소스) 받기 시작하는 시점
        "03_로그인완료",		                 // 최초 계정 만들고 로그인 완료

        "04_시놉시스카툰",		               // 한글기준, 컷 넘길때마다 입력

        "05_미노타우르스전투",	             // 하급보스와 싸우게 되는 시점

        "06_닉네임입력",		                // 닉네임을 입력한 후

        "07_팀선택",			                  // 팀을 선택한 후

        "08_기본튜토리얼시작",		          // 기본튜토리얼 시작하는 시점

        "09_탐험1완료",		                 // 탐험1(숭고한소명) 이벤트 끝나는 시점

        "10_탐험2시작",		                 // 탐험2(데루르단) 이벤트가 시작되는 시점
            
        "11_탐험2완료",		        // 탐험2(데루르단) 이벤트가 끝나는 시점

        "12_전술카드세팅",		      // 탐험2 이벤트에서 전술카드 설정을 하는 순간

        "13_탐험3시작",		       // 탐험3(운명의부름) 이벤트가 시작되는 시점

        "14_탐험3완료",		       // 탐험3(운명의부름) 이벤트가 끝나는 시점

        "15_상점튜토리얼_영웅",		// 탐험4(상점튜토리얼)에서 영웅을 구매하는 순간

        "16_상점튜토리얼_물품",		// 탐험4(상점튜토리얼)에서 물품을 구매하는 순간

        "17_튜토리얼완료",		 // 튜토리얼이 끝난 시점

        "18_1-10스테이지완료",                       // 1-10스테이지 완료
        
        "19_2-1스테이지완료",                        // 2-1스테이지 완료
        
        "20_2-10스테이지완료",                       // 2-10스테이지 완료
        
        "21_7rank달성",                              // 7랭크 달성

        "22_10rank달성",                             // 10랭크 달성
        
        "23_15rank달성",                             // 15랭크 달성
        
        "24_20rank달성",                             // 20랭크 달성
        
        "25_30rank달성"                             // 30랭크 달성
    };

    /// <summary>
    /// The funnel steps the game reports: each is the one-based index of its entry in FunnelEventStrings.
    /// </summary>
    public static class FunnelStep
    {
        public const int PatchDownloadStart = 2;
        public const int Login = 3;
        // the prologue battle, after the synopsis cartoon (entry 4)
        public const int PrologueBegin = 4;
        public const int PrologueRaid = 5;
        public const int NickNameComplete = 6;
        /// <summary>
        /// Not every entry has a constant here; entry 1 is tracked by Connect with a literal 1.
        /// </summary>
        public const int ChapterClear1_1 = 9;
        public const int ChapterClear1_2 = 11;
        public const int ChapterClear1_3 = 14;
        public const int TutorialComplete = 17;
        public const int ChapterClear1_10 = 18;
        public const int ChapterClear2_1 = 19;
        public const int ChapterClear2_10 = 20;
        public const int FunnelEvent_Rank07 = 21;
        public const int FunnelEvent_Rank10LeagueReq = 22;
        public const int FunnelEvent_Rank15TourReq = 23;
        public const int FunnelEvent_Rank20 = 24;
        public const int FunnelEvent_Rank30TimeReq = 25;
    }

    /// <summary>
    /// Cohort variable indexes (1 is the first-mission clear, set by GamePlayerMission).
    /// </summary>
    public static class CohortVariableIndexType
    {
        public const int ALLOW_PUSH = 2;
        public const int SHOP = 3;
        public const int SHOP_BEGINNER = 4;
    }

    /// <summary>
    /// Each name doubles as the Tapjoy placement name, via ToString in RegisterPlacements and
    /// Enum.Parse on the way back, so renaming a member changes the placement it requests.
    /// </summary>
    public enum PlacementEnum
    {
        AppLaunch1 = 0,
        AppLaunch2,
        
        EnterCharacter1,
        EnterCharacter2,
        EnterCharacter3,
        EnterLobby1,
        EnterLobby2,
        EnterLobby3,
        EnterStore1,
        EnterStore2,
        EnterStore3,
        ExitStore,
        EnterCampaign,
        ExitCampaign,
        EnterLeague,
        ExitLeague,
        EnterRaid,
        ExitRaid,
        EnterTournament,
        ExitTournament,
        EnterTeamManagement,
        PurchaseCharacter,
        EnterDailyDungeon,
        EnterJewelDungeon,
        EnterSkillDungeon,
        EnterHeroDungeon,
        CampaignSameStageFail2,
        LeaguePromotionFail,
        NotEnoughEnergyExpose,
        NotEnoughGoldExpose,
        NotEnoughBluestoneExpose,
        NotEnoughTicket,
        NotEnoughMaterial,
        ClickOption,
        ClickYuriasGift,
        ClickBuyEnergy,
        ClickBuyBluestone,

        /// <summary>
        /// These nineteen members follow the same ranks, in the same order, as
        /// PlacementCheckRankList.
        /// </summary>
        Rank_2,
        Rank_3,
        Rank_4,
        Rank_5,
        Rank_10,
        Rank_15,
        Rank_20,
        Rank_25,
        Rank_30,
        Rank_35,
        Rank_40,
        Rank_45,
        Rank_50,
        Rank_55,
        Rank_60,
        Rank_70,
        Rank_80,
        Rank_90,
        Rank_100,
        
        Clear0110,
        Clear0210,
        Clear0310,
        Clear0410,
        Clear0510,
        Clear0610,
        Clear0710,
        Clear0810,
        Clear0910,
        Clear1010,
        Clear1110,
        Clear1210,
        Clear1310,
        Clear1410,
        Clear1510,
        Clear1610,
        Clear1710,
        Clear1810,
        Clear1910,
        Clear2010,
        // 영웅 획득 조건 만족시
        AfterGetHero,
        /// <summary>
        /// Max marks an unknown placement in GetPlacementType; Enum.GetValues still includes it, so
        /// RegisterPlacements creates a placement named Max as well.
        /// </summary>
        Max,
    }

    /// <summary>
    /// One placement object per enum value, created once by RegisterPlacements; RequestPlacement
    /// ignores types not in it.
    /// </summary>
    private Dictionary<PlacementEnum, TJPlacement> placements = new Dictionary<PlacementEnum, TJPlacement>();
    /// <summary>
    /// Requested placements in request order; only the head may be shown, and an entry leaves when
    /// it is shown or when its request fails or has no content.
    /// </summary>
    private List<PlacementEnum> ConcurrentPlamentsToProcess = new List<PlacementEnum>();
    /// <summary>
    /// Placements whose content is ready but which wait for their turn; it is emptied only by
    /// ShowPlacements, once the queue is empty.
    /// </summary>
    private List<PlacementEnum> PlacementsReadyToShow = new List<PlacementEnum>();
    /// <summary>
    /// True from ShowContent until the dismiss callback, so only one placement is on screen at a
    /// time.
    /// </summary>
    private bool isShowingPlacement = false;

    /// <summary>
    /// Holds the highest funnel number sent so far.
    /// </summary>
    private static string FunnelPlayerPrefKey = "FunnelProgress";
    /// <summary>
    /// Holds the server date of the last Login scenario event as yyyy-MM-dd.
    /// </summary>
    private static string LoginEventPrefKey = "TapjoyLoginEvent";

    public static int[] PlacementCheckRankList = new int[]
    {
        2,3,4,5,10,15,20,25,30,35,40,45,50,55,60,70,80,90,100
    };

    /// <summary>
    /// Indexed by CustomEventItemCategory's integer value, so the two lists must stay in the same
    /// order.
    /// </summary>
    private static string[] CustomEventItemCategoryText =
    {
        "장비",
        "장비획득"
    };

    /// <summary>
    /// 스테이지 입장 이벤트 로그를 위한 세션별 고유 아이디
    /// </summary>
    public static string StageEnterSessionKey = string.Empty;
    private static string PvpStance = string.Empty;
    public static int PveLostStageId = 0;

    public static TapjoyManager Instance
    {
        get
        {
            return (TapjoyManager)SingletonAsComponent<TapjoyManager>._Instance;
        }
    }

    void Awake()
    {
    }

    public void Connect()
    {
        // The handler is added before Tapjoy.Connect so the success callback reaches
        // HandleConnectSuccess.
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;

        if (!Tapjoy.IsConnected)
        {
            Tapjoy.Connect("YOUR_TAPJOY_SDK_KEY");
        }

        // Funnel step 1 is tracked on every call, whether or not the connection succeeds;
        // TrackFunnelEvent drops it after the first time.
        TrackFunnelEvent(1);
    }

    public void HandleConnectSuccess()
    {
        Debug.Log("C#: Connect Success.");

        // Placements must exist before RequestPlacement, which skips types missing from the
        // dictionary; the app-launch pair is also skipped until the tutorial is done.
        RegisterPlacements();
        RegisterCallbacks();

        RequestPlacement(PlacementEnum.AppLaunch1, PlacementEnum.AppLaunch2);
    }

    private void RegisterCallbacks()
    {
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
    }

    private void OnDisable()
    {
        // Removes every handler added by Connect and RegisterCallbacks.
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;

        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
    }

    public static void SetNPACode(string npaCode)
    {
        Tapjoy.SetUserID(npaCode);
    }

    public static void TrackFunnelEvent(int funnelIndex)
    {
        // funnelIndex is one-based; a value outside 1 to 25 throws here, before anything is
        // stored.
        DebugTools.Log("Tapjoy TrackEvent: " + FunnelEventStrings[funnelIndex - 1]);

        // GetInt returns 0 when nothing is stored, so the first call with 1 passes.
        int lastRecordedFunnelIndex = PlayerPrefs.GetInt(FunnelPlayerPrefKey);

        DebugTools.Log("current Funnel: " + funnelIndex);
        DebugTools.Log("Recorded Funnel: " + lastRecordedFunnelIndex);

        // Only forward progress is sent: with 9 recorded, a call for 6 returns here, and a call
        // for 11 stores 11 and sends entry 11. Steps skipped over are never sent later.
        if (funnelIndex <= lastRecordedFunnelIndex)
        {
            DebugTools.Log("Skip Recorded Funnel " + funnelIndex);
            return;
        }

        DebugTools.Log("Write Funnel: " + FunnelEventStrings[funnelIndex - 1]);

        PlayerPrefs.SetInt(FunnelPlayerPrefKey, funnelIndex);

        Tapjoy.TrackEvent(FunnelEventStrings[funnelIndex - 1]);
    }

    public static void TrackScenarioEvent(CustomEventScenarioCategory cat, string param1, string param2)
    {
        // Only Login is limited, to once per server day; every other category is sent on each
        // call.
        if (cat == CustomEventScenarioCategory.Login)
        {
            if (PlayerPrefs.HasKey(LoginEventPrefKey))
            {
                DateTime lastset;
                string strval = PlayerPrefs.GetString(LoginEventPrefKey);
                // Convert.ToDateTime parses the string written below using the current culture.
                lastset = Convert.ToDateTime(strval);

                // Same year and same day of year means a Login event was already sent for today's
                // server date.
                if (lastset.Year == GamePlayer.Instance.serverTime.Year)
                {
                    if (lastset.DayOfYear == GamePlayer.Instance.serverTime.DayOfYear)
                    {
                        return;
                    }
                }
            }
            // Stored before the event is sent, and only the date part, so the next check compares
            // days, not times.
            PlayerPrefs.SetString(LoginEventPrefKey, GamePlayer.Instance.serverTime.ToString("yyyy-MM-dd"));
        }

        Tapjoy.TrackEvent("Scenario", cat.ToString(), param1, param2);
        Debug.Log("TrackEvent: Scenario, " + cat.ToString() + ", " + param1 + ", " + param2);
    }

    public static void TrackItemEvent(CustomEventItemCategory cat, string param1, string param2)
    {
        string action = CustomEventItemCategoryText[(int)cat];
        Tapjoy.TrackEvent("Item", action, param1, param2);
        DebugTools.Log("TrackEvent: Item, " + action + ", " + param1 + ", " + param2);
    }

    /// <summary>
    /// 결제시 트랙이벤트
    /// </summary>
    /// <param name="productId">상품 ID</param>
    /// <param name="currencyCode">통화코드</param>
    /// <param name="productPrice">상품가격</param>
    public static void TrackIAPPurchase(string productId, string currencyCode, double productPrice)
    {
        // The purchase goes to Tapjoy as a purchase and as a user tag named after the product, and
        // to Adjust as a revenue event in the same currency.
        Tapjoy.TrackPurchase(productId, currencyCode, productPrice, null);
        Tapjoy.AddUserTag(productId);
        // Adjust Purchase Track
        com.adjust.sdk.AdjustEvent purchaseEvent = new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
        purchaseEvent.setRevenue(productPrice, currencyCode);
        com.adjust.sdk.Adjust.trackEvent(purchaseEvent);
    }

    public static void TrackPurchaseEvent(string param2)
    {
        // These six wrappers all put the player's rank in param1 and differ only in the category
        // and action names sent to Tapjoy.
        string param1 = GamePlayer.Instance.PlayerRank.ToString();
        Tapjoy.TrackEvent("Purchase", "Purchase", param1, param2);
        DebugTools.Log("TrackEvent: Purchase, " + param1 + ", " + param2);
    }

    public static void TrackCurrencyEvent(string param2)
    {
        string param1 = GamePlayer.Instance.PlayerRank.ToString();
        Tapjoy.TrackEvent("Currency", "Currency", param1, param2);
        DebugTools.Log("TrackEvent: Currency, " + param1 + ", " + param2);
    }

    public static void TrackHeroEvent(string param2)
    {
        string param1 = GamePlayer.Instance.PlayerRank.ToString();
        Tapjoy.TrackEvent("Hero", "GetHero", param1, param2);
        DebugTools.Log("TrackEvent: Hero, " + param1 + ", " + param2);
    }

    public static void TrackStoreEvent(string param2)
    {
        string param1 = GamePlayer.Instance.PlayerRank.ToString();
        Tapjoy.TrackEvent("Store", "Store", param1, param2);
        DebugTools.Log("TrackEvent: Store, " + param1 + ", " + param2);
    }

    public static void TrackRuneEvent(string param2)
    {
        string param1 = GamePlayer.Instance.PlayerRank.ToString();
        Tapjoy.TrackEvent("Rune", "Rune", param1, param2);
        DebugTools.Log("TrackEvent: Rune, " + param1 + ", " + param2);
    }

    public static void TrackMissionEvent(string param2)
    {
        string param1 = GamePlayer.Instance.PlayerRank.ToString();
        Tapjoy.TrackEvent("Mission", "Mission", param1, param2);
        DebugTools.Log("TrackEvent: Mission, " + param1 + ", " + param2);
    }

    /// <summary>
    /// 매개변수 문자열을 만듭니다.
    /// </summary>
    /// <param name="paramCount">매개변수 갯수 설정. 0이면 파라미터 배열 길이 기준</param>
    /// <param name="parameters">매개변수 배열</param>
    /// <returns>매개변수 문자열</returns>
    public static string BuildParamString(int paramCount, params int[] parameters)
    {
        StringBuilder sb = new StringBuilder();

        // Example: BuildParamString(4, 7, 8) writes 7;8;null;null, BuildParamString(1, 7, 8)
        // writes only 7, and a count of 0 with no values gives an empty string.
        int c = paramCount == 0 ? parameters.Length : paramCount;

        for (int i = 0; i < c; i++)
        {
            if (i != 0)
            {
                sb.Append(";");
            }

            // Missing values are padded with the text null, so the output has exactly c fields.
            sb.Append(i >= parameters.Length ? "null" : parameters[i].ToString());
        }

        return sb.ToString();
    }

    public static string GetCommonInfoString(bool includeLastDungeon)
    {
        var pvpTeam = GamePlayer.Instance.TeamComponent.GetMyBattleTeam(MatchTypes.PvE);
        var raidTeam = GamePlayer.Instance.TeamComponent.GetMyBattleTeam(MatchTypes.Raid);

        // A missing battle team counts as 0 rather than failing.
        int pvpTeamScore = (pvpTeam != null) ? pvpTeam.TotalEko : 0;
        int raidTeamScore = (raidTeam != null) ? raidTeam.TotalEko : 0;

        string str = BuildParamString(0,
            // 플레이어xp, 남은스테미너, 우정포인트, 골드, 크리스탈, 명예주화, 영웅보유수, 팀파워-pve, 팀파워-레이드, 리그티어
            GamePlayer.Instance.PlayerXP,
            GamePlayer.Instance.CurrentEnergy,
            GamePlayer.Instance.CurrentSocialPoint,
            GamePlayer.Instance.CurrentGold,
            GamePlayer.Instance.CurrentCash,
            GamePlayer.Instance.ArenaMedal,
            GamePlayer.Instance.HeroesComponent.GetHeroCount(),
            pvpTeamScore,
            raidTeamScore,
            GamePlayer.Instance.LeagueComponent.currentGrade - 1);

        // With includeLastDungeon the last cleared stage id is appended as an eleventh field.
        if (includeLastDungeon)
        {
            int param11 = GamePlayer.Instance.PVEComponent.GetLastClearedStageId();
            str += ";" + param11;
        }

        return str;
    }

    public static void SetUserRank(int rank)
    {
        Tapjoy.SetUserLevel(rank);
    }

    public static void SetFriendCount(int count)
    {
        Tapjoy.SetUserFriendCount(count);
    }
    #region For CCP Placement

    public void RegisterPlacements()
    {
        // Calling it again creates nothing new: existing types are skipped.
        foreach (PlacementEnum type in Enum.GetValues(typeof(PlacementEnum)))
        {
            if (placements.ContainsKey(type) == false)
            {
                placements.Add(type, TJPlacement.CreatePlacement(type.ToString()));
            }
        }
    }

    public void RequestPlacement(string placementName)
    {
        // Names that are not PlacementEnum members are ignored; Enum.IsDefined matches the exact
        // member name.
        if (Enum.IsDefined(typeof(PlacementEnum), placementName))
        {
            PlacementEnum placement = (PlacementEnum)Enum.Parse(typeof(PlacementEnum), placementName);
            RequestPlacement(placement);
        }
    }

    /// <summary>
    /// Placement Request
    /// </summary>
    public void RequestPlacement(params PlacementEnum[] types)
    {
        // Before the tutorial is completed no placement is requested or queued.
        if (TutorialManager.Instance.IsTutorialCompleted() == false)
        {
            return;
        }

        for (int i = 0; i < types.Length; i++)
        {
            PlacementEnum type = types[i];
            if (placements.ContainsKey(type))
            {
                placements[type].RequestContent();
                // The queue follows argument order, so the first type passed is the first that can
                // be shown; a type passed twice is queued twice.
                ConcurrentPlamentsToProcess.Add(type);
            }
        }

        string strLog = "RequestPlacement: ";
        for (int i = 0; i < types.Length; i++)
        {
            strLog += types[i].ToString();

            if (i != types.Length - 1)
            {
                strLog += ", ";
            }
        }

        Debug.Log(strLog);
    }

    private PlacementEnum GetPlacementType(TJPlacement placement)
    {
        string name = placement.GetName();
        if (Enum.IsDefined(typeof(PlacementEnum), name))
        {
            return (PlacementEnum)Enum.Parse(typeof(PlacementEnum), name);
        }

        // Max stands for a name that is not a member; callers then leave the queues untouched.
        return PlacementEnum.Max;
    }

    private void RemoveConcurrentPlacement(TJPlacement placement)
    {
        PlacementEnum type = GetPlacementType(placement);
        if (type != PlacementEnum.Max)
        {
            // List.Remove drops the first queued entry of that type, then the new head is shown if
            // it is ready and nothing is on screen, so one failed placement does not hold up the
            // rest.
            ConcurrentPlamentsToProcess.Remove(type);
            ShowNextPlacements();
        }
    }

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        // With content available nothing is done here; the placement stays queued until the
        // content-ready callback.
        if (placement.IsContentAvailable() == true)
        {
            Debug.Log("C#: Content available for " + placement.GetName());
        }
        else
        {
            Debug.Log("C#: No content available for " + placement.GetName());

            RemoveConcurrentPlacement(placement);
        }
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        Debug.Log("C#: HandlePlacementRequestFailure");
        Debug.Log("C#: Request for " + placement.GetName() + " has failed because: " + error);

        RemoveConcurrentPlacement(placement);
    }

    public void HandlePlacementContentReady(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentReady : " + placement.GetName());
        if (placement.IsContentReady() == true)
        {
            PlacementEnum type = GetPlacementType(placement);
            if (type != PlacementEnum.Max)
            {
                // Recorded even when it cannot be shown yet, so ShowNextPlacements can show it
                // when it reaches the head.
                PlacementsReadyToShow.Add(type);
                ShowPlacements(type);
            }
        }
        else
        {
            Debug.Log("C#: no content");

            RemoveConcurrentPlacement(placement);
        }

    }

    public void HandlePlacementContentShow(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentShow");
    }

    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentDismiss");
        Debug.Log("TJPlacement " + placement.GetName() + " has been dismissed");

        // Clearing the flag before ShowNextPlacements lets the next ready head be shown right
        // away.
        isShowingPlacement = false;
        ShowNextPlacements();
    }

    public void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        // The product id is routed three ways: a string starting with http, in any case, opens a
        // web view; a market id that IAPManager maps to a positive id starts an in-app purchase;
        // anything else goes to NPAManager.
        Debug.Log("C#: HandleOnPurchaseRequest");
        Debug.Log("TJPlacement Purchase " + placement.GetName() + " has been requested : " + request.requestID + " / " + productId);

        // 웹뷰를 띄운다.
        if (productId.ToLower().StartsWith("http"))
        {
            NPAManager.Instance.ShowWebFromTapjoyPlacement(productId);
        }
        else
        {
            // PID 인가
            int pid = IAPManager.Instance.GetProductIdByMarketId(productId);
            if (pid > 0)
            {
                // 인앱 결제를 시도한다.
                IAPManager.Instance.PurchaseProduct(pid);
            }
            else
            {
                // NPA 결제를 시도한다.
                NPAManager.Instance.PurchaseProduct(productId);
            }
        }
    }

    void ShowPlacements(PlacementEnum type)
    {
        // Acquire One by One
        if (ConcurrentPlamentsToProcess.Count > 0)
        {
            // Only the queue head is shown, and only when nothing is on screen; otherwise the
            // ready type waits in PlacementsReadyToShow.
            PlacementEnum placement = ConcurrentPlamentsToProcess[0];
            if (placement == type && !isShowingPlacement)
            {
                if (placements.ContainsKey(type))
                {
                    placements[type].ShowContent();
                    isShowingPlacement = true;
                    // The shown type leaves the queue but stays in PlacementsReadyToShow until
                    // this method finds the queue empty.
                    ConcurrentPlamentsToProcess.RemoveAt(0);
                }
            }

            // 리스트에 아무것도 없으면 준비된 컨텐츠도 삭제
            if (ConcurrentPlamentsToProcess.Count <= 0)
            {
                // Example: with A and B requested and B ready first, B waits; when A is ready it
                // is shown and the queue holds B; after A is dismissed, ShowNextPlacements finds B
                // ready and shows it, and the now empty queue clears the ready list.
                PlacementsReadyToShow.Clear();
            }
        }
    }

    void ShowNextPlacements()
    {
        if (ConcurrentPlamentsToProcess.Count > 0)
        {
            // Shows the head only if its content-ready callback has already arrived; otherwise
            // that callback will show it.
            PlacementEnum placement = ConcurrentPlamentsToProcess[0];
            if (PlacementsReadyToShow.Contains(placement))
            {
                ShowPlacements(placement);
            }
        }
    }

    #endregion

    public static void SetCohortVariable(int cohortIndex, string value)
    {
        Debug.Log("C#: SetUserCohortVariable : " + cohortIndex + ", " + value);
        Tapjoy.SetUserCohortVariable(cohortIndex, value);
    }

    public static void SetTapjoyCustomEventPvpStanceParam(string stance)
    {
        PvpStance = stance;
    }

    // Tapjoy Event Tracking
    static string EnchantTrackParam2Part1 = string.Empty;

    public static void PrepareTrackTapjoyCustomEventEnchant(int baseItemIndex, int[] feed, int cost)
    {
        var baseItem = GamePlayer.Instance.InvenEquipComponent.Find(baseItemIndex);
        // Captures the base item's id and its enchant count before the enchant for
        // TrackTapjoyCustomEventEnchant, which reads this static field, so this must be called
        // first.
        EnchantTrackParam2Part1 = string.Format("{0}_{1}", baseItem.ItemId, baseItem.EnchantCount);
    }

    public static void TrackTapjoyCustomEventEnchant(int finalEnchantCount)
    {
        // Example: base item 501 at enchant 3 ending at 4 gives the middle field 501_3_4, followed
        // by the ten common-info fields.
        string Param2 = string.Format("강화;{0}_{1};{2}", EnchantTrackParam2Part1, finalEnchantCount.ToString(), GetCommonInfoString(false));
        TrackItemEvent(CustomEventItemCategory.Equipment, GamePlayer.Instance.PlayerRank.ToString(), Param2);
    }

    /// <summary>
    /// The arena round event, tracked like the other scenario events: "C_{battle no};{round};{opponent account};{common info}".
    /// </summary>
    public static void TrackTapjoyCustomEventPVP(int battleNo, int round, int targetAccountNo)
    {
        // Sent as a PVP scenario event, so the once-per-day Login check does not apply.
        string param2 = string.Format("C_{0};{1};{2};{3}", battleNo, round, targetAccountNo, GetCommonInfoString(false));
        TrackScenarioEvent(CustomEventScenarioCategory.PVP, GamePlayer.Instance.PlayerRank.ToString(), param2);
    }

    /// <summary>
    /// A PvE battle start from the setup screen: stage, tactic order and first target hero, like the league's setup event.
    /// </summary>
    public static void TrackTapjoyCustomEventPve(int stageId, HeroOrder order, int initialTargetHeroId)
    {
        // The HeroOrder value is written by its ToString, and the common info ends with the last
        // cleared stage.
        string param2 = string.Format("전투설정-시작;{0};{1};{2};{3}", stageId, order, initialTargetHeroId, GetCommonInfoString(true));
        TrackScenarioEvent(CustomEventScenarioCategory.PVE, GamePlayer.Instance.PlayerRank.ToString(), param2);
    }
}
