/*
 * Shows a hero's condition popup: a 24-slot hourly bar graph of expected condition from 12 hours
 * ago to 12 hours ahead, the hero thumbnail and name, a summary text, potion buff details and the
 * restore-item button. Init is the entry point. It resets the next-match values, reads the hero
 * into playerHero, and runs DrawGraph before SetCurrentConditionText, because DrawGraph fills
 * nextLeagueCondition and nextTournamentCondition and the text reads them. DrawGraph works out one
 * condition per slot, the league and tournament markers and the buff span, then passes them to the
 * Draw helpers. Each helper clears its parent and rebuilds child widgets at 35 pixels per slot.
 * Using the restore item asks for confirmation and sends a request; the view is rebuilt only when
 * a ConditionUpMessage reaches HandleConditionUpMessage.
 */
using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroInfoPopupConditionInfoUI : PanelBase
{
    #region UI.Variables
    [SerializeField]
    UITexture HeroThumbTexture;
    [SerializeField]
    UILabel HeroNameLabel;
    [SerializeField]
    UISprite CurrentConditionSprite;
    [SerializeField]
    UIButton UseConditionUpItemButton;
    [SerializeField]
    UILabel ConditionUpItemCount;
    [SerializeField]
    UILabel ConditionDescLabel;
    [SerializeField]
    GameObject PotionEffectFrame;
    [SerializeField]
    UILabel PotionEffectLabel;
    [SerializeField]
    GameObject TimeLabelsParent;
    [SerializeField]
    GameObject TimeLabelsPrefab;
    [SerializeField]
    GameObject BattlePointsParent;
    [SerializeField]
    GameObject LeaguePointPrefab;
    [SerializeField]
    GameObject TournamentPointPrefab;
    [SerializeField]
    UIGrid GraphBackGrid;
    [SerializeField]
    Transform CenterLineTr;
    [SerializeField]
    GameObject BaseBlocksParent;
    [SerializeField]
    GameObject BaseBlockPrefab;
    [SerializeField]
    GameObject BuffBlocksParent;
    [SerializeField]
    GameObject BuffBlockPrefab;
    #endregion UI.Variables

    #region Logic.Variables
    /// <summary>
    /// Hero index set by Init; the restore-item handlers use it to look up the hero and to build
    /// the request.
    /// </summary>
    int currentHeroIndex;
    /// <summary>
    /// Condition at the first league marker after the current hour, plus any potion buff; -1 means
    /// none was found. DrawGraph writes it only while it is still negative, so Init must reset it
    /// before every redraw.
    /// </summary>
    int nextLeagueCondition = -1;
    /// <summary>
    /// Same as nextLeagueCondition but for the first Sunday tournament marker, taken only while no
    /// league value has been found yet.
    /// </summary>
    int nextTournamentCondition = -1;

    /// <summary>
    /// Hero read by Init; SetHeroThumb, SetCurrentConditionText, SetPotionEffectText and DrawGraph
    /// all dereference it.
    /// </summary>
    PlayerHero playerHero;
    #endregion Logic.Variables

    #region OverridedMethods

    /// <summary>
    /// Registers for condition-up messages for the lifetime of this component; OnDestroy removes
    /// the same handler.
    /// </summary>
    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(ConditionUpMessage), HandleConditionUpMessage);
    }

    void OnDestroy()
    {
        // Detaching is skipped when the messaging system singleton is no longer alive, for example
        // when it was destroyed before this panel.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ConditionUpMessage), HandleConditionUpMessage);
        }
    }    
    #endregion OverridedMethods

    #region MessageHandling

    /// <summary>
    /// Redraws the popup for the hero named in the message, which can differ from currentHeroIndex;
    /// a hero index of 0 or a message of another type changes nothing. The handler always returns
    /// true.
    /// </summary>
    bool HandleConditionUpMessage(BaseMessage msg)
    {
        var response = msg as ConditionUpMessage;
        if (response != null)
        {
            if (response.HeroIndex != 0)
            {
                Init(response.HeroIndex);
            }            
        }

        return true;
    }
    #endregion MessageHandling

    #region FunctionUnits

    /// <summary>
    /// heroIndex must name a hero the player owns, since every later step reads playerHero without
    /// a null check.
    /// </summary>
    public void Init (int heroIndex)
    {
        nextLeagueCondition = -1;
        nextTournamentCondition = -1;
        currentHeroIndex = heroIndex;
        playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(currentHeroIndex);
        InitConditionRestoreButton();

        DrawGraph();
        SetHeroThumb();
        SetCurrentConditionText();
    }

    /// <summary>
    /// Looks the skin up by the hero's SkinId; when no skin row exists, the thumbnail, name and
    /// condition icon keep whatever the previous Init left there.
    /// </summary>
    void SetHeroThumb()
    {
        var skinClientCSV = SkinClientRepository.Instance.Find(playerHero.SkinId);
        if (skinClientCSV != null)
        {
            string imagePath = string.Format("Textures/HeroUI/{0}/thumb", skinClientCSV.textureDir);
            HeroThumbTexture.mainTexture = ResourceWrapper.Load(imagePath) as Texture;
            HeroNameLabel.text = skinClientCSV.localname;
            // The icon name puts the condition step after a literal 0, so step 3 becomes
            // CBT_Icon/Condition_03.
            NGUIService.SetUISprite("NewGameUI", string.Format("CBT_Icon/Condition_0{0}", playerHero.ConditionStep.ToString()), CurrentConditionSprite);
        }        
    }

    /// <summary>
    /// Builds two fixed lines, the current condition colour text and its percentage. It adds at
    /// most one more line: the league forecast when nextLeagueCondition is positive, otherwise the
    /// tournament forecast when that is positive.
    /// </summary>
    void SetCurrentConditionText()
    {
        string currentConditionText = GameData.UITextRepository.Instance.GetText(17055, GameDataUtility.GetConditionColorText(playerHero.ConditionStep, false));
        currentConditionText += "\n";
        currentConditionText += GameData.UITextRepository.Instance.GetText(17056, GameDataUtility.GetConditionPercentText(playerHero.ConditionStep, true));

        if (nextLeagueCondition > 0)
        {
            currentConditionText += "\n";
            currentConditionText += GameData.UITextRepository.Instance.GetText(17057, GameDataUtility.GetConditionColorText(nextLeagueCondition, true));
        }
        else if (nextTournamentCondition > 0)
        {
            currentConditionText += "\n";
            currentConditionText += GameData.UITextRepository.Instance.GetText(17058, GameDataUtility.GetConditionColorText(nextTournamentCondition, true));
        }

        ConditionDescLabel.text = currentConditionText;
    }

    /// <summary>
    /// Shows or hides the potion frame; the end time shown is always the given start plus 12 hours.
    /// </summary>
    void SetPotionEffectText (bool bEnable, DateTime potionStartDT)
    {
        if (bEnable == true)
        {
            PotionEffectFrame.SetActive(true);
            DateTime endDT = potionStartDT.AddHours(12);
            // Example: a start at 14:05 has Hour 14, which is not below 12, so the afternoon
            // marker is used and hh:mm gives 02:05; the end, 02:05 the next day, gets the morning
            // marker.
            string startTimeString = string.Format("{0}.{1}.{2} {3} {4}분", potionStartDT.Year, potionStartDT.Month, potionStartDT.Day, potionStartDT.Hour < 12 ? "오전" : "오후", potionStartDT.ToString("hh:mm"));
            string endTimeString = string.Format("{0}.{1}.{2} {3} {4}분", endDT.Year, endDT.Month, endDT.Day, endDT.Hour < 12 ? "오전" : "오후", endDT.ToString("hh:mm"));
            string effectText = GameData.UITextRepository.Instance.GetText(17059, startTimeString, playerHero.ConditionBuff.ToString(), endTimeString);
            PotionEffectLabel.text = effectText;
        }
        else
        {
            PotionEffectFrame.SetActive(false);
        }
    }

    /// <summary>
    /// Slot i covers the hour that starts at baseTimeStamp + i*3600, so slot 12 is always the
    /// current hour. For each slot, StatService gives the schedule position and type in force, the
    /// condition is read from that schedule, and rank and new-hero overrides are applied. Markers
    /// are recorded where a league or tournament tick has the same type and position. When the
    /// potion table row is missing, the method returns before anything is redrawn.
    /// </summary>
    void DrawGraph()
    {
        int conditionPrev = playerHero.ConditionIdPrev;
        int conditionCurrent = playerHero.ConditionIdCurrent;
        int conditionNext = playerHero.ConditionIdNext;
        int conditionStartTime = playerHero.ConditionStartTime;
        DateTime buffStartDT = TimeService.UnixTimeStampToServerTime(conditionStartTime);

        int unixSec = GamePlayer.Instance.CurrentTimeStamp;
        DateTime currentDT = GamePlayer.Instance.serverTime;

        // Example: unixSec 100000 gives 100000 - 43200 = 56800, which is 15 whole hours, so 54000,
        // the start of the hour 12 hours before now; integer division floors because the value is
        // positive.
        int baseTimeStamp = ((unixSec - 43200) / 3600) * 3600;

        // Window edges on the server clock: at 14:37:20 they are 02:00:00 today and 02:00:00
        // tomorrow; milliseconds are not cleared. dt12HoursBefore is the end of the window, 12
        // hours ahead.
        DateTime dt12HoursAgo = currentDT.AddHours(-12).AddMinutes(-currentDT.Minute).AddSeconds(-currentDT.Second);
        DateTime dt12HoursBefore = currentDT.AddHours(12).AddMinutes(-currentDT.Minute).AddSeconds(-currentDT.Second);

        //get buffInfo
        CommonObjectTableCSV conditionPotionEffectCSVInfo = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(new KeyValuePair<int, int>((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_CONDITION_UP, 20001));
        // With this early return the next-match values stay at -1 from Init, so the summary text
        // shows only its two fixed lines.
        if (conditionPotionEffectCSVInfo == null)
        {
            return;
        }

        float buffStartPos = -1;
        float buffEndPos = -1;
        // The potion frame is hidden first; only a buff that overlaps the window turns it back on
        // below.
        SetPotionEffectText(false, System.DateTime.Now);
        if (playerHero.ConditionBuffEndTime > 0)
        {
            //buff info
            DateTime buffEnd = TimeService.UnixTimeStampToServerTime(playerHero.ConditionBuffEndTime);
            // Option2 is used as the buff length in hours, so the start is the end time minus that
            // many hours.
            DateTime buffStartTime = buffEnd.AddHours(conditionPotionEffectCSVInfo.Option2 * -1);

            // The buff is clamped to the window and then turned into fractional slot positions.
            // Example: window 02:00, end 18:30, Option2 12 gives a start of 06:30 and positions
            // 4.5 and 16.5.
            if (buffStartTime<dt12HoursAgo)
            {
                buffStartTime = dt12HoursAgo;
            }
            if (buffEnd > dt12HoursBefore)
            {
                buffEnd = dt12HoursBefore;
            }

            buffStartPos = (float)(buffStartTime - dt12HoursAgo).TotalSeconds/3600;
            buffEndPos = (float)(buffEnd - dt12HoursAgo).TotalSeconds / 3600;

            // A buff lying wholly before or after the window gets buffEndPos -1, and every later
            // buff check treats that as no buff.
            if (buffStartTime >= dt12HoursBefore ||
                buffEnd <= dt12HoursAgo)
            {
                buffEndPos = -1;
            }

            if (buffEndPos >= 0)
            {
                // The clamped start is shifted back by the configured time zone offset and passed
                // through ToLocalTime for display, so a buff that began before the window is shown
                // starting at the window's left edge.
                SetPotionEffectText(true, buffStartTime.AddHours(-GlobalConstants.TimeZoneOffsetHour).AddMinutes(-GlobalConstants.TimeZoneOffsetMin).ToLocalTime());
            }
        }

        int conditionBuffStartTime = 0;
        int buff_info_endTime = playerHero.ConditionBuffEndTime;
        if (buff_info_endTime > 0)
        {
            conditionBuffStartTime = buff_info_endTime - (conditionPotionEffectCSVInfo.Option2 * 60 * 60);
        }

        // Condition value per hourly slot; DrawTiles reads all 24 entries.
        int[] points = new int[24];

        // League check hours. Each tick is placed on today's date and then moved by one day if it
        // falls outside the window. At 01:10 the window runs from 13:00 yesterday to 13:00 today,
        // so 23:00 today moves to 23:00 yesterday while 09:00 stays.
        int[] TickType1 = new int[] { 9, 11, 13, 15, 17, 19, 21, 23 };
        DateTime[] CheckTimeDT1 = new DateTime[TickType1.Length];
        int[] leagueTable1 = new int[TickType1.Length];
        ConditionIDType[] typeTable1 = new ConditionIDType[TickType1.Length];
        Dictionary<int, int> leaguePoint = new Dictionary<int, int>();
        for (int i = 0; i < TickType1.Length; i++)
        {
            CheckTimeDT1[i] = new DateTime(currentDT.Year, currentDT.Month, currentDT.Day, TickType1[i], 0, 0);

            if (CheckTimeDT1[i] >= dt12HoursBefore)
            {
                CheckTimeDT1[i] = CheckTimeDT1[i].AddDays(-1);
            }
            else if (CheckTimeDT1[i]<dt12HoursAgo)
            {
                CheckTimeDT1[i] = CheckTimeDT1[i].AddDays(1);
            }

            typeTable1[i] = ConditionIDType.None;
            // The tick is converted to Unix seconds for the schedule lookup.
            int unixtime = TimeService.ServerTimeToUnixTimeStamp(CheckTimeDT1[i]);
            // Gives the schedule position and schedule type in force at this tick; the slot loop
            // compares them with each slot's own values to place markers.
            StatService.GetConditionLeagueChangeInfo(conditionCurrent, conditionNext, conditionPrev, conditionStartTime, unixtime, out leagueTable1[i], out typeTable1[i]);
        }

        // Tournament check hours, placed in the window the same way as the league ticks.
        int[] TickType2 = new int[] { 13, 15, 17 };
        DateTime[] CheckTimeDT2 = new DateTime[TickType2.Length];
        int[] tournamentTable = new int[TickType2.Length];
        ConditionIDType[] typeTable2 = new ConditionIDType[TickType2.Length];
        Dictionary<int, int> tournamentPoint = new Dictionary<int, int>();
        for (int i = 0; i < TickType2.Length; i++)
        {
            CheckTimeDT2[i] = new DateTime(currentDT.Year, currentDT.Month, currentDT.Day, TickType2[i], 0, 0);

            if (CheckTimeDT2[i] >= dt12HoursBefore)
            {
                CheckTimeDT2[i] = CheckTimeDT2[i].AddDays(-1);
            }
            else if (CheckTimeDT1[i]<dt12HoursAgo)
            {
                CheckTimeDT2[i] = CheckTimeDT2[i].AddDays(1);
            }

            typeTable2[i] = ConditionIDType.None;
            int unixtime = TimeService.ServerTimeToUnixTimeStamp(CheckTimeDT2[i]);
            StatService.GetConditionLeagueChangeInfo(conditionCurrent, conditionNext, conditionPrev, conditionStartTime, unixtime, out tournamentTable[i], out typeTable2[i]);
        }

        for (int i = 0; i < 24; ++i)
        {
            ConditionIDType baseType;
            int baseLeagueID;

            // A false return sends the slot to the fallback condition of 3 in the outer else.
            if (StatService.GetConditionLeagueChangeInfo(conditionCurrent, conditionNext, conditionPrev, conditionStartTime, baseTimeStamp + (i * 60 * 60), out baseLeagueID, out baseType))
            {
                // The schedule is chosen by baseType, and baseLeagueID is its key; the value
                // stored under that key is the slot's condition.
                int scheduleID = StatService.GetConditionScheduleID(conditionCurrent, conditionNext, conditionPrev, baseType);
                Dictionary<int, int> schedule = StatService.GetConditionSchedule(scheduleID);
                if (schedule != null)
                {
                    int pos_in_line = baseLeagueID;
                    if (schedule.ContainsKey(pos_in_line))
                    {
                        int condition = schedule[pos_in_line];

                        // 티어입장 컨디션이 낮은 경우 상향처리

                        int playerRank = GamePlayer.Instance.PlayerRank;
                        // Overrides are applied in order. A rank below HalfConditionRank forces 3.
                        // Otherwise a non-starter hero whose slot hour lies within
                        // ConditionStartFullHour hours of its make time forces 5. Otherwise a
                        // starter hero, or one with no client row, is raised to at least 3 when
                        // the rank is below FullConditionRank.
                        if (playerRank < GlobalConstants.HalfConditionRank)
                        {
                            // 비기너리그 입장 컨디션 3 고정
                            condition = 3;
                        }
                        else
                        {
                            HeroClientCSV heroCSV = HeroClientCSVRepository.Instance.Find(playerHero.HeroId);  // 영웅정보			
                            if (heroCSV != null && heroCSV.is_starter <= 0) // !is_starter
                            {
                                TimeSpan gapTimeSpan = new TimeSpan(GlobalConstants.ConditionStartFullHour, 0, 0);
                                // HeroMakeTime is floored to the hour before subtracting, so the
                                // gap is measured between hour starts, like the slot itself.
                                TimeSpan makingTimeSpan = new TimeSpan(0, 0, baseTimeStamp + (i * 60 * 60) - ((int)(playerHero.HeroMakeTime / 3600) * 3600));
                                if (makingTimeSpan < gapTimeSpan)
                                {
                                    condition = 5;
                                }
                            }
                            else if (GamePlayer.Instance.PlayerRank < GlobalConstants.FullConditionRank)
                            {
                                condition = Math.Max(condition, 3);
                            }
                        }
                        points[i] = condition;

                        // A league marker goes on slot i when a tick has this slot's schedule type
                        // and position and falls Monday to Friday. A Saturday tick counts only for
                        // j < 5, that is, hours 9 to 17.
                        for (int j = 0; j < leagueTable1.Length; j++)
                        {
                            if (baseType == typeTable1[j] && leagueTable1[j] == pos_in_line)
                            {
                                if (CheckTimeDT1[j].DayOfWeek>= DayOfWeek.Monday && CheckTimeDT1[j].DayOfWeek <= DayOfWeek.Friday)
                                {
                                    leaguePoint.Add(i, condition);

                                    // Because slot 12 is the current hour, i > 12 takes the first
                                    // marker strictly after it, and only the first one counts. A
                                    // buff covering the slot adds ConditionBuff, capped at 5; for
                                    // example 3 + 3 gives 5.
                                    if (i > 12 && nextLeagueCondition < 0)
                                    {
                                        nextLeagueCondition = condition;
                                        if (buffEndPos >= 0 && i >= buffStartPos && i < buffEndPos)
                                        {
                                            nextLeagueCondition = nextLeagueCondition + playerHero.ConditionBuff;
                                            nextLeagueCondition = Math.Min(nextLeagueCondition, 5);
                                        }
                                    }
                                }
                                else if (CheckTimeDT1[j].DayOfWeek == DayOfWeek.Saturday && j < CheckTimeDT1.Length - 3)
                                {
                                    leaguePoint.Add(i, condition);

                                    if (i > 12 && nextLeagueCondition < 0)
                                    {
                                        nextLeagueCondition = condition;
                                        if (buffEndPos >= 0 && i >= buffStartPos && i < buffEndPos)
                                        {
                                            nextLeagueCondition = nextLeagueCondition + playerHero.ConditionBuff;
                                            nextLeagueCondition = Math.Min(nextLeagueCondition, 5);
                                        }
                                    }
                                }
                            }
                        }

                        // Tournament markers are placed only for ticks that fall on Sunday.
                        for (int j = 0; j < tournamentTable.Length; j++)
                        {
                            if (baseType == typeTable2[j] && tournamentTable[j] == pos_in_line)
                            {
                                if (CheckTimeDT2[j].DayOfWeek == DayOfWeek.Sunday)//Sunday
                                {
                                    tournamentPoint.Add(i, condition);

                                    // The tournament forecast is taken only while no league
                                    // forecast exists. A later league marker still sets
                                    // nextLeagueCondition, and SetCurrentConditionText shows that
                                    // one first.
                                    if (nextLeagueCondition < 0 && i > 12 && nextTournamentCondition < 0)
                                    {
                                        nextTournamentCondition = condition;
                                        if (buffEndPos >= 0 && i >= buffStartPos && i < buffEndPos)
                                        {
                                            nextTournamentCondition = nextTournamentCondition + playerHero.ConditionBuff;
                                            nextTournamentCondition = Math.Min(nextTournamentCondition, 5);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    pos_in_line++;
                    if (pos_in_line >= schedule.Count)
                    {
                        if (baseType == ConditionIDType.Previous)
                        {
                            baseType = ConditionIDType.Current;
                        }
                        else if (baseType == ConditionIDType.Current)
                        {
                            baseType = ConditionIDType.Next;
                        }

                        scheduleID = StatService.GetConditionScheduleID(conditionCurrent, conditionNext, conditionPrev, baseType);
                        schedule = StatService.GetConditionSchedule(scheduleID);
                        pos_in_line = 0;
                    }
                }
                else
                {
                    // No schedule exists for this id, so the slot falls back to condition 3.
                    points[i] = 3;
                }
            }
            else
            {
                // 예상치 못한 범위 시각 
                points[i] = 3;
            }
        }
        // The label start is shifted from the window start back by the configured time zone offset
        // and forward by TimeService's UTC offset.
        TimeSpan utcOffset=TimeService.GetUtcOffset();
        DrawTimeLabels(dt12HoursAgo.AddHours(-GlobalConstants.TimeZoneOffsetHour).AddMinutes(-GlobalConstants.TimeZoneOffsetMin).AddMinutes(utcOffset.TotalMinutes));
        DrawLeagueTournamentTimePoint(leaguePoint, tournamentPoint);
        DrawCenterLine(currentDT);
        DrawTiles(points, buffStartPos, buffEndPos, playerHero.ConditionBuff);
    }

    /// <summary>
    /// Rebuilds eight labels spaced three slots apart, at clock hours divisible by 3. Example: a
    /// start of 14:00 gives 14 % 3 = 2 and a gap of 1, so labels sit at slots 1, 4, ..., 22 reading
    /// 15:00, 18:00, and so on; a start of 15:00 gives gap 0 and slots 0 to 21.
    /// </summary>
    void DrawTimeLabels(DateTime graphStartDT)
    {
        NGUIService.DestroyAllChildUI(TimeLabelsParent.transform);

        Dictionary<int, DateTime> tickDTTable = new Dictionary<int, DateTime>();
        DateTime tempDT = new DateTime(graphStartDT.Year, graphStartDT.Month, graphStartDT.Day, graphStartDT.Hour, 0, 0);

        int hourGap = tempDT.Hour % 3;
        hourGap = (3 - hourGap) % 3;//3으로 나눠졌을때 남아있는 시를 나눈다.
        tempDT = tempDT.AddHours(hourGap);

        for (int i = 0; i < 8; i++)
        {
            tickDTTable.Add(i * 3 + hourGap, tempDT);
            tempDT = tempDT.AddHours(3);
        }

        foreach (KeyValuePair<int, DateTime> item in tickDTTable)
        {
            // tt is the current culture's AM/PM designator, so the label text follows the device
            // culture.
            string amPM = string.Format("{0:tt h:mm}", item.Value);
            GameObject obj = NGUITools.AddChild(TimeLabelsParent, TimeLabelsPrefab);
            obj.transform.localPosition = new Vector3(item.Key * 35, 0, 0);
            obj.GetComponent<UILabel>().text = amPM;
        }

        // The background grid moves by the same hourGap, so its lines stay under the labels.
        GraphBackGrid.transform.localPosition = new Vector3(-199+hourGap*35, -47, 0);
    }

    /// <summary>
    /// League and tournament markers share one parent and the same x formula, so a slot that has
    /// both gets two markers at the same position.
    /// </summary>
    void DrawLeagueTournamentTimePoint(Dictionary<int, int> leaguePoints, Dictionary<int, int> tournamentPoints)
    {
        NGUIService.DestroyAllChildUI(BattlePointsParent.transform);

        foreach (int key in leaguePoints.Keys)
        {
            GameObject obj = NGUITools.AddChild(BattlePointsParent, LeaguePointPrefab);
            obj.transform.localPosition = new Vector3(key * 35, 0, 0);
        }

        foreach (int key in tournamentPoints.Keys)
        {
            GameObject obj = NGUITools.AddChild(BattlePointsParent, TournamentPointPrefab);
            obj.transform.localPosition = new Vector3(key * 35, 0, 0);
        }
    }

    /// <summary>
    /// Only minutes and seconds are used, because the current hour is always slot 12. The pixel
    /// offset is truncated by integer division: 14:30:00 gives 1800 s, then 35*1800/3600 = 17, so x
    /// is 292.
    /// </summary>
    void DrawCenterLine(DateTime currentDT)
    {
        //현재시각 긋기

        int totalSec = (currentDT.Minute * 60 + currentDT.Second);
        int fromEntireGraphPos = 35 * totalSec / 3600;//35는 1시간에 해당하는 픽셀값
        CenterLineTr.localPosition = new Vector3(275 + fromEntireGraphPos, -39, 0);
    }

    /// <summary>
    /// Merges consecutive equal slots into (length, condition) runs and draws one base block per
    /// run. Buff overlays are drawn slot by slot in the same pass. Example: 3,3,3,5,5 gives the
    /// runs (3,3) and (2,5).
    /// </summary>
    void DrawTiles(int[] points, float buffStartPos, float buffEndPos, int buffCondition)
    {
        NGUIService.DestroyAllChildUI(BaseBlocksParent.transform);
        NGUIService.DestroyAllChildUI(BuffBlocksParent.transform);

        List<KeyValuePair<int, int>> pointDicList = new List<KeyValuePair<int, int>>();//key-hour, value-condition

        int tempLastChangedPoint = 0;
        int samePointCount = 0;
        for (int i = 0; i < 24; i++)
        {
            int continuedPoint = points[i];
            // The first slot opens a run; a different value closes the open run and starts a new
            // one.
            if (samePointCount == 0)
            {
                samePointCount++;
                tempLastChangedPoint = continuedPoint;
            }
            else if (tempLastChangedPoint != continuedPoint)
            {
                KeyValuePair<int, int> pointPair = new KeyValuePair<int, int>(samePointCount, tempLastChangedPoint);
                pointDicList.Add(pointPair);
                samePointCount = 1;
                tempLastChangedPoint = continuedPoint;
            }
            else
            {
                samePointCount++;
            }
            // Buff slots run from the truncated start up to buffEndPos. With 4.5 and 16.5, slot 4
            // gets start 4.5 and width 1, and slot 16 gets start 16 and width 0.5.
            if (buffEndPos >= 0 && i >= (int)Math.Truncate(buffStartPos) && i < buffEndPos)//버프 구간
            {
                float buffStart = Math.Max(buffStartPos, i);

                DrawBuffSquare(buffStart, Math.Min(buffEndPos - i, 1), continuedPoint, buffCondition);
            }
        }

        // The last run is never closed inside the loop, so it is added here; after 24 slots
        // samePointCount is at least 1.
        if (samePointCount > 0)
        {
            KeyValuePair<int, int> pointPair = new KeyValuePair<int, int>(samePointCount, tempLastChangedPoint);
            pointDicList.Add(pointPair);
        }

        int width = 0;
        foreach (KeyValuePair<int, int> item in pointDicList)
        {
            GameObject obj = NGUITools.AddChild(BaseBlocksParent, BaseBlockPrefab);
            UISprite sprite = obj.GetComponent<UISprite>();
            // Sprite and geometry follow the condition. Value 5 gives GraphStick_01, y 0 and
            // height 210; value 3 gives GraphStick_03, y -84 and height 126. x advances by the
            // lengths of the earlier runs.
            string spriteName = string.Format("CBT_Base/GraphStick_0{0}", 6 - item.Value);
            NGUIService.SetUISprite("NewGameUI", spriteName, sprite);
            obj.transform.localPosition = new Vector3(width * 35, -42 * (5 - item.Value), 0);
            sprite.width = 35 * item.Key;//35는 1시간에 해당하는 픽셀값
            sprite.height = 42 * item.Value;
            width += item.Key;
        }
    }

    /// <summary>
    /// Stacks one 35x42 block for each condition level the buff adds above startCondition, capped
    /// at 5. For example, base 3 with buff 3 gives 5 and two blocks, and a base already at 5 draws
    /// nothing. The end parameter carries the covered width of the slot, not an end time. Each
    /// block sits one row below the previous one, so with a buffed condition of 5 the y values are
    /// 0 and -42.
    /// </summary>
    void DrawBuffSquare(float start, float end, int startCondition, int buffCount)
    {
        int buffCondition = Math.Min(5, startCondition + buffCount);
        int cnt = buffCondition - startCondition;
        if (cnt > 0)
        {
            // A fractional start means the buff begins mid-slot, so the fill is the rest of the
            // slot: start 4.5 gives 0.5. Otherwise the fill equals the covered width, for example
            // 0.5 on a last partial slot.
            float fillRatio = end;
            float futionary = start - (float)Math.Truncate(start);
            if (futionary > 0)
            {
                fillRatio = (float)Math.Ceiling(start) - start;
            }

            for (int i = 0; i < cnt; ++i)
            {
                GameObject obj = NGUITools.AddChild(BuffBlocksParent, BuffBlockPrefab);
                UISprite sprite = obj.GetComponent<UISprite>();
                string spriteName = string.Format("CBT_Base/GraphStick_0{0}_1", 6 - buffCondition);

                // invert is set whenever the width argument is 1, which includes a first partial
                // slot (fill 0.5, width 1). That slot therefore fills from the opposite side to a
                // last partial slot.
                sprite.invert = (end == 1);

                NGUIService.SetUISprite("NewGameUI", spriteName, sprite);

                obj.transform.localPosition = new Vector3((float)Math.Truncate(start) * 35, -42 * (5 - buffCondition + i), 0);
                sprite.width = 35;
                sprite.height = 42;
                sprite.fillAmount = fillRatio;
            }
        }
    }

    #endregion FunctionUnits

    #region Button.Events

    /// <summary>
    /// Checks run in order. With no restore item, a message is shown and the method stops. With a
    /// player rank below the HalfCondition game constant, message 10321 with that rank is shown and
    /// it stops. Otherwise the first inventory entry's table row names the item in an OK/Cancel
    /// popup whose OK runs ConfirmConditionUp.
    /// </summary>
    public void OnClickUseConditionRestoreItem()
    {
        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(currentHeroIndex);
        Dictionary<int, CommonItemObject> commonItems = GamePlayer.Instance.InvenCommonItemComponent.GetInvenItems((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_CONDITION_UP);

        if (commonItems.Count < 1)
        {
            SceneManager.Instance.ShowConfirmPopup("아이템 부족", "컨디션 회복제가 없습니다", null, string.Empty, null, CurrencyType.CURRENCY_NONE, 0, null);
            return;
        }

        int maxCondition = GameConstantSQLiteRepository.Instance.GetInt("HalfCondition", 0);

        if (maxCondition > 0)
        {
            if (GamePlayer.Instance.PlayerRank < maxCondition)
            {
                SceneManager.Instance.ShowConfirmPopup(10321, maxCondition.ToString(), string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
                return;
            }
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10001, "GameConstant FullCondition does not exist", string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
        }        

        // The first dictionary entry is used here. ConfirmConditionUp also uses the first entry,
        // but re-reads the inventory when the player confirms.
        CommonObjectTableCSV commonData = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(commonItems.Values.ElementAt(0).Kind, commonItems.Values.ElementAt(0).ObjectId);
        if (commonData==null)
        {
            return;
        }

        SceneManager.Instance.ShowOkCancelPopup(10310, commonData.Name, string.Empty, new EventDelegate(ConfirmConditionUp), null, null, CurrencyType.CURRENCY_NONE, 0, null);        
    }

    /// <summary>
    /// Shows the network loading indicator and sends the request. Nothing here redraws the popup;
    /// only Init, run from HandleConditionUpMessage, does.
    /// </summary>
    void ConfirmConditionUp()
    {
        SceneManager.Instance.ShowNetLoading(true);
        Dictionary<int, CommonItemObject> commonItems = GamePlayer.Instance.InvenCommonItemComponent.GetInvenItems((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_CONDITION_UP);
        SendManager.SendHeroConditionUp(currentHeroIndex, commonItems.Values.ElementAt(0).ObjectId);
    }

    /// <summary>
    /// Sums Amount over every restore-item entry; the label reads, for example, "2 / 1". A total of
    /// 0 or less disables the button and colours the count red.
    /// </summary>
    void InitConditionRestoreButton()
    {
        Dictionary<int, CommonItemObject> commonItems = GamePlayer.Instance.InvenCommonItemComponent.GetInvenItems((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_CONDITION_UP);
        int itemAmount = 0;
        foreach (KeyValuePair<int, CommonItemObject> item in commonItems)
        {
            itemAmount += item.Value.Amount;
        }
        
        ConditionUpItemCount.text = itemAmount.ToString() + " / 1";

        if (itemAmount <= 0)
        {
            UseConditionUpItemButton.isEnabled = false;
            ConditionUpItemCount.color = Color.red;
        }
        else
        {
            UseConditionUpItemButton.isEnabled = true;
            ConditionUpItemCount.color = GlobalConstants.FmWhite;
        }        
    }

    #endregion Button.Events
}
