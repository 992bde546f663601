/*
 * Wraps a player's hero for the client: the constructor builds a Battle.Hero2 from server hero
 * data, and most state (level, grade, equipment, skills, runes, skin, condition) lives in that
 * logic object. Server sync methods and local actions both write into heroLogic and then call
 * OnPropertyChanged, which notifies the arena component, raises PropertyChanged and marks the hero
 * dirty. Condition is cached as an integer step and recomputed at most once per hourly checkpoint
 * by UpdateCondition. Grade-up progress is derived from a start timestamp and the cost table,
 * expressed as remaining tickets. Item and skill lists are reused caches that are overwritten on
 * each read.
 */
using System;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




public partial class PlayerHero
{
    /// <summary>
    /// Equals the 0 that FindItemIndex returns for an empty slot and that TryGetRuneIndex outputs
    /// when no rune is found.
    /// </summary>
    public const int InvalidIndex = 0;

    /// <summary>
    /// Raised with null event args after level, grade, equipment, skill, rune and skin changes,
    /// each of which goes through OnPropertyChanged.
    /// </summary>
    public event EventHandler<EventArgs> PropertyChanged;
    /// <summary>
    /// Raised by the ConditionStep setter when the value changes, and again at the end of
    /// SyncCondition and UpdateCondition, so listeners can receive two notifications for one
    /// update.
    /// </summary>
    public event EventHandler<EventArgs> ConditionChanged;

    /// <summary>
    /// OnPropertyChanged sets this to true; it is reset to false in the constructor and in
    /// ClearTeamBasedOptions.
    /// </summary>
    public bool IsDirty; // 팀 구성시 변경한 장비 리스트 체크.

    private Battle.Hero2 heroLogic;

    /// <summary>
    /// The order matters: heroLogic must exist before SyncCondition runs, because SyncCondition
    /// writes heroLogic.Condition. The caches are sized to the five item slots and three skill
    /// slots before any getter touches them.
    /// </summary>
    public PlayerHero(GameData.HeroData heroInfo)
    {
        SkinDict = new Dictionary<int, GameData.HeroSkin>();

        heroLogic = Battle.Hero2.FromSetting(HeroSettingFactory.ToHeroSetting(heroInfo));

        // Positions 0 to 4 map to Weapon, Helmet, Armor, Shoes and Accessory. FindItemSlot indexes
        // this list directly, so it must keep exactly five entries.
        itemIndexCache = new List<int> { 0, 0, 0, 0, 0 };

        itemIdCache = new List<int> { 0, 0, 0, 0, 0 };

        skillLevelCache = new List<int> { 0, 0, 0 };


        XP = heroInfo.XP;
        HeroMakeTime = heroInfo.HeroMakeTime;

        SyncCondition(heroInfo);

        InitConstants();

        // 스킨 존재 여부를 서버로부터 스킨 SN 정보를 통해 얻어오도록 한다.
        SkinDict.Clear();
        // A zero SkinIdx means the server reported no owned skin entry, so the dictionary is left
        // empty.
        if (heroInfo.SkinIdx != 0)
        {
            SkinDict.Add(heroInfo.SkinIdx, new GameData.HeroSkin(heroInfo.SkinIdx, heroInfo.SkinId, heroInfo.SkinOptionEnchant1, heroInfo.SkinOptionEnchant2, heroInfo.SkinOptionEnchant3));
        }

        IsDirty = false;

        // Stays false until SyncSkinList has run, at which point the dictionary reflects the
        // server list.
        IsSkinSynced = false;
    }

    /// <summary>
    /// The arena hook runs before the handlers. IsDirty is set last, so it becomes true even when
    /// no handler is attached.
    /// </summary>
    private void OnPropertyChanged()
    {
        if (GamePlayer.Instance.ArenaComponent.IsInArenaTeam(HeroIndex))
        {
            GamePlayer.Instance.ArenaComponent.OnArenaMemberPropertyChanged(HeroIndex);
        }

        EventHandler<EventArgs> handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, null);
        }

        IsDirty = true;
    }

    private void OnConditionChanged()
    {
        var handler = ConditionChanged;
        if (handler != null)
        {
            handler(this, null);
        }
    }

    #region HeroLogic
    public int HeroIndex
    {
        get { return heroLogic.HeroIndex; }
    }

    public int HeroId
    {
        get { return heroLogic.HeroId; }
    }

    public HeroTypes HeroType
    {
        get { return heroLogic.HeroType; }
    }

    public int SkinId
    {
        get { return heroLogic.SkinId; }
    }

    public int DefaultSkinId
    {
        get { return heroLogic.DefaultSkinId; }
    }

    public Battle.HeroStats DefaultStat
    {
        get { return heroLogic.DefaultStat; }
    }

    public Battle.HeroStats CurrentStat
    {
        get { return heroLogic.CurrentStat; }
    }

    public float EquipmentSumOf(ItemStatType stat)
    {
        return heroLogic.EquipmentSumOf(stat);
    }

    public Battle.Hero2 BattleHero
    {
        get
        {
            return heroLogic;
        }
    }

    public int BattlePowerTotal
    {
        get
        {
            return heroLogic.TotalPower;
        }
    }
    #endregion
    #region Condition
    /// <summary>
    /// Overwrites shared GlobalConstants only when the table value is positive. A missing or zero
    /// entry keeps the previous value. Every hero constructed repeats this lookup.
    /// </summary>
    private void InitConstants()
    {
        if (GameConstantSQLiteRepository.Instance.GetInt("HalfCondition", 0) > 0)
        {
            GlobalConstants.HalfConditionRank = GameConstantSQLiteRepository.Instance.GetInt("HalfCondition", 0);
        }

        if (GameConstantSQLiteRepository.Instance.GetInt("FullCondition", 0) > 0)
        {
            GlobalConstants.FullConditionRank = GameConstantSQLiteRepository.Instance.GetInt("FullCondition", 0);
        }

        if (GameConstantSQLiteRepository.Instance.GetInt("StartConditionHour", 0) > 0)
        {
            GlobalConstants.ConditionStartFullHour = GameConstantSQLiteRepository.Instance.GetInt("StartConditionHour", 0);
        }
    }

    public int HeroMakeTime { get; private set; }
    public int ConditionBuff { get; private set; }
    public int ConditionBuffEndTime { get; private set; }
    public int ConditionStartTime { get; private set; }
    public int ConditionIdPrev { get; private set; }
    public int ConditionIdCurrent { get; private set; }
    public int ConditionIdNext { get; private set; }

    private int condition;

    /// <summary>
    /// Next server-time checkpoint at which UpdateCondition recomputes the step. It is set by
    /// SyncCondition and advanced by one hour per recomputation.
    /// </summary>
    private DateTime ConditionSyncTime;

    public int ConditionStep
    {
        get { return condition; }
        set
        {
            if (value != condition)
            {
                condition = value;
                OnConditionChanged();
            }
        }
    }

    /// <summary>
    /// Copies every condition field from server data and applies the server's step as is. It then
    /// picks the next hourly checkpoint, taking the minute and second from ConditionStartTime's
    /// offset within its hour.
    /// </summary>
    public void SyncCondition(GameData.HeroData heroInfo)
    {
        ConditionBuff = heroInfo.ConditionBuff;
        ConditionBuffEndTime = heroInfo.ConditionBuffEndTime;
        ConditionStartTime = heroInfo.ConditionStartTime;
        ConditionIdPrev = heroInfo.ConditionIdPrev;
        ConditionIdCurrent = heroInfo.ConditionIdCurrent;
        ConditionIdNext = heroInfo.ConditionIdNext;

        ConditionStep = heroInfo.ConditionStep;

        // 컨디션 체크 시간.
        var hour = ConditionStartTime % 3600 / 60;
        var minute = ConditionStartTime % 60;
        // Example: ConditionStartTime 7384 gives 7384 % 3600 / 60 = 3 and 7384 % 60 = 4. With a
        // server time of 10:02:00, the checkpoint is 10:03:04.
        ConditionSyncTime = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day,
            GamePlayer.Instance.serverTime.Hour, hour, minute);
        // A checkpoint at or before now is moved one hour ahead. With a server time of 10:05:00 in
        // the example above, the checkpoint becomes 11:03:04.
        if (ConditionSyncTime <= GamePlayer.Instance.serverTime)
        {
            ConditionSyncTime = ConditionSyncTime.AddHours(1);
        }

        heroLogic.Condition = (HeroCondition)heroInfo.ConditionStep;
        OnConditionChanged();
    }
    public void UpdateCondition()
    {
        // Each call advances the checkpoint by one hour from its previous value. After a long gap,
        // successive calls recompute once each until the checkpoint passes the server time.
        if (GamePlayer.Instance.serverTime >= ConditionSyncTime)
        {
            ConditionStep = (int)CalcCondition();
            ConditionSyncTime = ConditionSyncTime.AddHours(1);

            heroLogic.Condition = (HeroCondition)ConditionStep;
            OnConditionChanged();
        }
    }

    /// <summary>
    /// Checks run in this order: a rank below HalfConditionRank gives Average; a non-starter hero
    /// within three hours of creation gives Best; otherwise the scheduled value from StatService is
    /// used, floored at Average below FullConditionRank, else raised by any active buff.
    /// </summary>
    private HeroCondition CalcCondition()
    {
        // 컨디션 제한 해금 전
        if (GamePlayer.Instance.PlayerRank < GlobalConstants.HalfConditionRank)
        {
            return HeroCondition.Average;
        }

        // 스타터 영웅이 아니고 생성 후 3시간 이내일 시 최상.
        HeroClientCSV data = HeroClientCSVRepository.Instance.Find(HeroId);
        // If no client data is found for HeroId, the three-hour check is skipped and the scheduled
        // value is used.
        if (data != null)
        {
            if (data.is_starter <= 0)
            {
                TimeSpan checkTime = new TimeSpan(3, 0, 0);
                // If CurrentTimeStamp is earlier than HeroMakeTime, the span is negative, which
                // still compares as within three hours and yields Best.
                TimeSpan term = new TimeSpan(0, 0, GamePlayer.Instance.CurrentTimeStamp - HeroMakeTime);

                if (term <= checkTime)
                {
                    return HeroCondition.Best;
                }
            }
        }

        // 그 외 상황에선 계산된 아이디로 컨디션 정보를 본다.
        int idx = StatService.GetCurrentCondition(ConditionIdCurrent, ConditionIdNext, ConditionIdPrev, ConditionStartTime, GamePlayer.Instance.CurrentTimeStamp);

        if (GamePlayer.Instance.PlayerRank < GlobalConstants.FullConditionRank)
        {
            // Below full unlock, lower conditions are raised to Average; the buff branch below is
            // never reached.
            idx = Math.Max(idx, (int)HeroCondition.Average);

            return (HeroCondition)idx;
        }


        if (GamePlayer.Instance.CurrentTimeStamp < ConditionBuffEndTime)
        {
            // [컨디션 버프] 삽입.
            idx += ConditionBuff;
            // The buff is added to the enum's integer value and capped at Best's value. This
            // relies on the condition enum ordering worse to better by number.
            idx = Math.Min(idx, (int)HeroCondition.Best);
        }

        return (HeroCondition)idx;
    }

    #endregion
    #region Level XP
    public int XP { get; private set; }

    public int Level
    {
        get { return heroLogic.Level; }
    }

    /// <summary>
    /// Does nothing when both the level and XP already match. Otherwise it updates both, and
    /// reaching the grade cap can open a grade-up.
    /// </summary>
    public void LevelUp(int targetLevel, int xp)
    {
        if (Level != targetLevel || XP != xp)
        {
            XP = xp;

            heroLogic.SetLevel(targetLevel);

            // Only a hero with no grade-up in progress moves to GradeUpAvailable. Processing and
            // Finished states are left unchanged.
            if (CanStartGradeUp() && GradeUpState == GradeUpStates.None)
            {
                GradeUpState = GradeUpStates.GradeUpAvailable;
            }

            OnPropertyChanged();
        }
    }
    #endregion
    #region Grade

    public int Grade
    {
        get { return heroLogic.Grade; }
    }

    /// <summary>
    /// True when the level equals the current grade's max level and a grade-up row exists for the
    /// next grade. The out value is discarded, so the lookup serves only as an existence check.
    /// </summary>
    public bool CanStartGradeUp()
    {
        HeroGradeUpCsv heroGradeUpCsv;
        return Level == HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(Grade)
               && HeroGradeUpCsvRepository.Instance.TryGetValue(Grade + 1, out heroGradeUpCsv);
    }

    public int GradeUpStartTime { get; private set; }

    public GradeUpStates GradeUpState { get; private set; }

    /// <summary>
    /// Only the Processing state is checked. It moves to Finished once the remaining ticket count
    /// reaches zero.
    /// </summary>
    public void UpdateGradeUpState()
    {
        if (GradeUpState != GradeUpStates.GradeUpProcessing)
        {
            return;
        }


        var remainsGradeUpTime = GetRequiredGradeUpTicketCount();
        if (remainsGradeUpTime == 0)
        {
            GradeUpState = GradeUpStates.GradeUpFinished;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Remaining time is MaterialAmount hours minus the time elapsed since GradeUpStartTime,
    /// converted to tickets by rounding up. Example: MaterialAmount 2 gives 7200 s; 1800 s elapsed
    /// leaves 5400 s = 90 min; with TimePerGradeUpTicket 60 the result is ceil(1.5) = 2. A missing
    /// cost row returns 0.
    /// </summary>
    public int GetRequiredGradeUpTicketCount()
    {
        HeroClientCSV data = HeroClientCSVRepository.Instance.Find(HeroId);

        HeroGradeUpCostCsv gradeUpCostCsv = A.HeroGradeUpCostRepository.Instance.Find(data.GradeUpType, Grade);
        if (gradeUpCostCsv == null)
        {
            return 0;
        }

        float maxSeconds = gradeUpCostCsv.MaterialAmount * 60 * 60; // 시간

        var remains = maxSeconds;

        // A start time of 0 means no grade-up has been recorded, so the full duration counts as
        // remaining.
        if (GradeUpStartTime > 0)
        {
            var gradeUpStartTime = TimeService.UnixTimeStampToServerTime(GradeUpStartTime);

            var elapsed = GamePlayer.Instance.serverTime - gradeUpStartTime;

            remains -= (float)elapsed.TotalSeconds;
        }

        // Overdue time is clamped to zero so the ticket count never goes negative.
        var minutes = Mathf.Max(0, remains) / 60.0f;
        var minutesPerTicket = GameConstantSQLiteRepository.Instance.GetInt("TimePerGradeUpTicket", 0);
        return (int)Mathf.Ceil(minutes / minutesPerTicket);
    }

    /// <summary>
    /// A null info means the server has no pending grade-up, and the grade-up is applied locally.
    /// Otherwise the start date is stored before the ticket count is computed, because that count
    /// depends on it.
    /// </summary>
    public void SyncGradeUp(GameData.GradeUpInfo gradeUpInfo)
    {
        if (gradeUpInfo == null)
        {
            GradeUp();
        }
        else
        {
            GradeUpStartTime = gradeUpInfo.StartDate;

            //  업데이트 시간 초과 체크
            var remainsGradeUpTime = GetRequiredGradeUpTicketCount();
            if (remainsGradeUpTime == 0)
            {
                GradeUpState = GradeUpStates.GradeUpFinished;
            }
            else
            {
                GradeUpState = GradeUpStates.GradeUpProcessing;
            }

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Applies the new grade and resets the state to None with a zero start time, so the next cap
    /// can start a fresh grade-up.
    /// </summary>
    private void GradeUp()
    {
        heroLogic.ApplyGradeUp();

        GradeUpState = GradeUpStates.None;
        GradeUpStartTime = 0;

        OnPropertyChanged();
    }
    #endregion
    #region Item Equip

    private readonly List<int> itemIndexCache; //!< 가챠 연출을 위한 히어로 리스트 정보 유지 Value

    private readonly List<int> itemIdCache;    //!< 가챠 연출을 위한 히어로 리스트 정보 유지 Value

    /// <summary>
    /// Each read re-queries heroLogic and overwrites the same list instance. Any caller holding an
    /// earlier reference will see the new values.
    /// </summary>
    public IList<int> ItemIndexList
    {
        get
        {
            itemIndexCache[0] = FindItemIndex(ItemSlot.Weapon);
            itemIndexCache[1] = FindItemIndex(ItemSlot.Helmet);
            itemIndexCache[2] = FindItemIndex(ItemSlot.Armor);
            itemIndexCache[3] = FindItemIndex(ItemSlot.Shoes);
            itemIndexCache[4] = FindItemIndex(ItemSlot.Accessory);

            return itemIndexCache;
        }
    }

    public IList<int> ItemIdList
    {
        get
        {
            itemIdCache[0] = FindItemId(ItemSlot.Weapon);
            itemIdCache[1] = FindItemId(ItemSlot.Helmet);
            itemIdCache[2] = FindItemId(ItemSlot.Armor);
            itemIdCache[3] = FindItemId(ItemSlot.Shoes);
            itemIdCache[4] = FindItemId(ItemSlot.Accessory);

            return itemIdCache;
        }
    }

    /// <summary>
    /// An index not found in the equipment inventory is ignored, and no event is raised.
    /// </summary>
    public void EquipItem(int itemIndex)
    {
        PlayerEquipItem equipment = GamePlayer.Instance.InvenEquipComponent.Find(itemIndex);
        if (equipment != null)
        {
            var itemLogic = new Battle.ItemInstance(equipment.ItemIndex, ItemDataRepository.Instance.Find(equipment.ItemId), equipment.EnchantCount);
            heroLogic.EquipItem(itemLogic);
            OnPropertyChanged();
        }
    }

    public void UnequipItem(ItemSlot slot)
    {
        heroLogic.UnequipItem(slot);
        OnPropertyChanged();
    }

    /// <summary>
    /// Returns -1 when there is no logic object and 0 (InvalidIndex) when the slot is empty.
    /// </summary>
    public int FindItemIndex(ItemSlot slot)
    {
        if (heroLogic == null)
        {
            return -1;
        }

        Battle.ItemInstance equipped = heroLogic.Equipment.GetItem(slot);

        if (equipped != null)
        {
            return equipped.ItemIndex;
        }

        return 0;
    }

    private int FindItemId(ItemSlot slot)
    {
        if (heroLogic == null)
        {
            return -1;
        }

        Battle.ItemInstance equipped = heroLogic.Equipment.GetItem(slot);

        if (equipped != null)
        {
            return equipped.ItemId;
        }

        return 0;
    }

    /// <summary>
    /// Reads itemIndexCache without refreshing it, so the result reflects the last ItemIndexList
    /// read. Passing 0 matches the first empty slot.
    /// </summary>
    public ItemSlot FindItemSlot(int itemIndex)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (itemIndexCache[i] == itemIndex)
            {
                // Converts cache position i to the ItemSlot value i + 1. For example, position 0
                // gives value 1, which covers Weapon under the cache order.
                return (ItemSlot)(i + 1);
            }
        }

        return ItemSlot.None;
    }

    /// <summary>
    /// Scans every equipped item by item id rather than by slot.
    /// </summary>
    public bool HasItemId(int itemId)
    {
        foreach (Battle.ItemInstance item in heroLogic.Equipment.Items)
        {
            if (item.ItemId == itemId)
            {
                return true;
            }
        }

        return false;
    }
    #endregion
    #region SkillLevels
    private readonly List<int> skillLevelCache; //!< 가챠 연출을 위한 스킬 레벨 정보 유지 Value

    /// <summary>
    /// Returns the shared cache in Active01, Active02, Ultimate order, refreshed on each read.
    /// </summary>
    public IList<int> SkillLevels
    {
        get
        {
            skillLevelCache[0] = heroLogic.SkillSlots[SkillSlots.Active01].Level;
            skillLevelCache[1] = heroLogic.SkillSlots[SkillSlots.Active02].Level;
            skillLevelCache[2] = heroLogic.SkillSlots[SkillSlots.Ultimate].Level;

            return skillLevelCache;
        }
    }

    /// <summary>
    /// Only the first three entries are used, in the same order as SkillLevels. Only levels that
    /// differ are upgraded, all sharing one random generator. The event fires even if nothing
    /// changed.
    /// </summary>
    public void UpgradeSkill(IList<int> skillLevels)
    {
        // NOTE: 단순하게 소비재를 모으는 형태이기 때문에 스킬의 인덱스에 대한 레벨만 적용하도록 한다.
        var Random = new MersenneTwister();

        for (int i = 0; i < skillLevels.Count; ++i)
        {
            if (i == 0 && skillLevels[i] != heroLogic.SkillSlots[SkillSlots.Active01].Level)
            {
                heroLogic.UpgradeSkill(SkillSlots.Active01, skillLevels[i], Random);
            }

            if (i == 1 && skillLevels[i] != heroLogic.SkillSlots[SkillSlots.Active02].Level)
            {
                heroLogic.UpgradeSkill(SkillSlots.Active02, skillLevels[i], Random);
            }

            if (i == 2 && skillLevels[i] != heroLogic.SkillSlots[SkillSlots.Ultimate].Level)
            {
                heroLogic.UpgradeSkill(SkillSlots.Ultimate, skillLevels[i], Random);
            }
        }

        OnPropertyChanged();
    }
    #endregion

    /// <summary>
    /// Resets IsDirty without raising PropertyChanged.
    /// </summary>
    internal void ClearTeamBasedOptions()
    {
        heroLogic.ClearTeamBasedOptions();
        IsDirty = false;
    }

    #region Rune

    public bool IsRunePiecesSynced { get; set; }

    /// <summary>
    /// Returns silently when the rune is not in the inventory or has no table row. Otherwise the
    /// runeSlot integer is cast straight to the RuneSlot enum.
    /// </summary>
    public void EquipRune(int runeSlot, int runeIndex)
    {
        A.RuneSlotInfo runeInfo = GamePlayer.Instance.RuneInventoryComponent.GetRuneInfo(runeIndex);

        if (runeInfo == null)
        {
            return;
        }

        RuneCsv runeCsv = RuneRepository.Instance.Find(runeInfo.RuneId);

        if (runeCsv == null)
        {
            return;
        }

        var data = new Battle.RuneStat(HeroId, runeIndex, (ItemStatType)runeCsv.Stat, runeInfo.RuneStatValue, (RuneGrade)runeCsv.RuneGrade);

        heroLogic.EquipRune((VALMEBEX.GameLogic.Items.RuneSlot)runeSlot, data);

        OnPropertyChanged();
    }

    public void UnequipRune(int runeSlot)
    {
        var slot = (VALMEBEX.GameLogic.Items.RuneSlot)runeSlot;

        heroLogic.UnequipRune(slot);

        OnPropertyChanged();
    }

    /// <summary>
    /// Finds the slot already holding this rune and re-equips it there, rebuilding its stat from
    /// current inventory data. A rune that is not equipped is ignored.
    /// </summary>
    public void ChangeRune(int runeIndex)
    {
        var slot = heroLogic.FindRuneSlotBy(runeIndex);

        if (slot != VALMEBEX.GameLogic.Items.RuneSlot.None)
        {
            EquipRune((int)slot, runeIndex);
        }
    }

    public bool TryGetRune(int runeSlot, out Battle.RuneStat rune)
    {
        var slot = (VALMEBEX.GameLogic.Items.RuneSlot)runeSlot;

        return heroLogic.TryGetRune(slot, out rune);
    }

    /// <summary>
    /// When no rune is present in the slot, the index is set to 0 and false is returned.
    /// </summary>
    public bool TryGetRuneIndex(int runeSlot, out int runeIndex)
    {
        Battle.RuneStat BattleRune = null;
        if (TryGetRune(runeSlot, out BattleRune))
        {
            runeIndex = BattleRune.RuneIndex;
            return true;
        }

        runeIndex = 0;
        return false;
    }

    public IEnumerable<Battle.RuneStat> GetRuneList()
    {
        return heroLogic.Equipment.Runes;
    }

    /// <summary>
    /// Returns null for an empty slot. The lookup goes through the rune inventory, so the
    /// information reflects inventory data rather than heroLogic.
    /// </summary>
    public A.RuneSlotInfo GetEquippedRuneInfo(int slot)
    {
        var runeIndex = 0;
        if (TryGetRuneIndex(slot, out runeIndex))
        {
            return GamePlayer.Instance.RuneInventoryComponent.GetRuneInfo(runeIndex);
        }

        return null;
    }

    public int RuneCount(RuneType type)
    {
        return heroLogic.ActivatedPassiveRuneCount(type);
    }

    /// <summary>
    /// Returns 0 both before SyncRunePieces has run and for ids that are not present.
    /// </summary>
    public int GetRunePieceCount(int runeId)
    {
        if (RunePieces == null)
        {
            return 0;
        }

        if (RunePieces.ContainsKey(runeId))
        {
            return RunePieces[runeId];
        }

        return 0;
    }

    /// <summary>
    /// The count of the rune piece of a grade and rune type (the rune piece object's id).
    /// </summary>
    public int GetRunePieceCount(int grade, int type)
    {
        // FindRunePiece takes the type first and the grade second. The piece's ObjectId is the key
        // used in RunePieces.
        var piece = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindRunePiece(type, grade);
        return piece == null ? 0 : GetRunePieceCount(piece.ObjectId);
    }

    public int GetTotalRunePieceCount()
    {
        var totalCount = 0;

        if (RunePieces != null)
        {
            foreach (KeyValuePair<int, int> pair in RunePieces)
            {
                totalCount += pair.Value;
            }
        }

        return totalCount;
    }

    /// <summary>
    /// Maps rune piece id to count. It stays null until SyncRunePieces is called.
    /// </summary>
    private Dictionary<int, int> RunePieces;

    public void SyncRunePieces(Dictionary<int, int> dict)
    {
        // Stores the caller's dictionary itself, so later changes made through either reference
        // are shared.
        RunePieces = dict;

        IsRunePiecesSynced = true;
    }

    public void SpendRunePiece(int runePieceId, int count)
    {
        // Unknown piece ids are ignored. The count is reduced without a lower bound.
        if (RunePieces.ContainsKey(runePieceId))
        {
            RunePieces[runePieceId] -= count;
        }
    }

    #endregion

    #region Skin

    /// <summary>
    /// Keyed by SkinIdx. The constructor adds an entry only for a nonzero index, which is why
    /// GetSkinCount can add one for the default skin.
    /// </summary>
    private Dictionary<int, GameData.HeroSkin> SkinDict;

    public bool IsSkinSynced { get; set; }

    public int GetSkinCount(bool bIncludeDefaultSkin)
    {
        return SkinDict.Count + (bIncludeDefaultSkin ? 1 : 0);
    }

    public IEnumerable<int> GetSkinIdxList()
    {
        return SkinDict.Keys;
    }

    /// <summary>
    /// When HasSkin is true only because the skin is equipped or is the default, the dictionary may
    /// hold no match, and FirstOrDefault then returns the type's default value.
    /// </summary>
    public GameData.HeroSkin GetSkinEnchantInfo(int skinId)
    {
        if (HasSkin(skinId))
        {
            return SkinDict.Values.FirstOrDefault(skininfo => skininfo.SkinId == skinId);
        }

        return GameData.HeroSkin.Empty;
    }


    /// <summary>
    /// An unknown index, including 0, falls back to the hero's default skin id.
    /// </summary>
    public int GetSkinIdBySkinIdx(int skinIdx)
    {
        if (SkinDict.ContainsKey(skinIdx))
        {
            return SkinDict[skinIdx].SkinId;
        }

        return HeroSetting.GetDefaultSkinId(HeroId);
    }

    /// <summary>
    /// Ownership is counted from three sources: the skin currently equipped on heroLogic, the
    /// hero's default skin, or any dictionary entry with that id.
    /// </summary>
    public bool HasSkin(int skinId)
    {
        // 신규 장착이라면 서버에서 skinInfo를 받기전에 장착중인 스킬을 세팅할 시간이 있음
        if (heroLogic.SkinId == skinId)
        {
            return true;
        }

        // DefaultSkinId의 경우는 서버에 Skin에 대한 정보의 누락있음. 별도로 처리.
        if (HeroSetting.GetDefaultSkinId(HeroId) == skinId)
        {
            return true;
        }

        if (SkinDict != null)
        {
            return SkinDict.Values.Any(info => info.SkinId == skinId);
        }

        return false;
    }

    /// <summary>
    /// Slots 1 to 3 select an enchant count. Any other slot, or a skin the hero does not own,
    /// returns 0.
    /// </summary>
    public int GetSkinEnchantCount(int skinId, int slot)
    {
        if (HasSkin(skinId))
        {
            var info = GetSkinEnchantInfo(skinId);

            switch (slot)
            {
                case 1:
                    return info.SkinOptionEnchant1;
                case 2:
                    return info.SkinOptionEnchant2;
                case 3:
                    return info.SkinOptionEnchant3;
                default:
                    return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Replaces any existing entry with the same index, so adding the same index twice keeps only
    /// the latest values.
    /// </summary>
    public void AddSkin(int idx, int skinId, int enchantCount1 = 0, int enchantCount2 = 0, int enchantCount3 = 0)
    {
        var info = new GameData.HeroSkin(idx, skinId, enchantCount1, enchantCount2, enchantCount3);

        if (SkinDict.ContainsKey(idx))
        {
            SkinDict.Remove(idx);
        }

        SkinDict.Add(idx, info);
    }

    /// <summary>
    /// A non-null list merges and updates entries but never removes skins absent from it. Only a
    /// null list clears the dictionary. The synced flag is set in both cases.
    /// </summary>
    public void SyncSkinList(Dictionary<int, GameData.HeroSkin> dict)
    {

        if (dict != null)
        {
            foreach (var skin in dict.Values)
            {
                UpdateSkin(skin);
            }
        }
        else
        {
            SkinDict.Clear();
        }

        IsSkinSynced = true;
    }

    public void AddSkin(GameData.HeroSkin info)
    {
        if (SkinDict.ContainsKey(info.SkinIdx))
        {
            SkinDict.Remove(info.SkinIdx);
        }

        SkinDict.Add(info.SkinIdx, info);
    }

    /// <summary>
    /// The change is detected before storing the entry, since AddSkin overwrites it. Only a changed
    /// entry for the equipped skin re-applies the loadout. A newly added entry does not.
    /// </summary>
    public void UpdateSkin(GameData.HeroSkin info)
    {
        var bChangeEquipSkin = false;

        if (info.SkinId == SkinId)  // 장착 중인 스킨이면.
        {
            if (SkinDict.ContainsKey(info.SkinIdx))
            {
                bChangeEquipSkin = SkinDict[info.SkinIdx].Equals(info) == false;
            }
        }

        AddSkin(info);

        if (bChangeEquipSkin)
        {
            SetSkin(info.SkinIdx);
        }
    }

    /// <summary>
    /// An index that is not in the dictionary loads the default skin loadout for this hero.
    /// </summary>
    public void SetSkin(int skinIdx)
    {
        Battle.SkinLoadout SkinLogic = null;

        if (SkinDict.ContainsKey(skinIdx))
        {
            var skin = SkinDict[skinIdx];
            var skinSetting = new SkinSetting(skin.SkinIdx, skin.SkinId, skin.SkinOptionEnchant1, skin.SkinOptionEnchant2, skin.SkinOptionEnchant3);

            var skinData = SkinDataRepository.Instance.Find(HeroId, skinSetting.Id);

            SkinLogic = new Battle.SkinLoadout(skinData, skinSetting);
        }
        else
        {
            SkinLogic = Battle.SkinFactory.CreateDefault(HeroId);
        }

        heroLogic.SetPrivateSkin(SkinLogic);

        OnPropertyChanged();
    }


    /// <summary>
    /// Returns 0 when no entry has this skin id. If several entries share the id, the first one in
    /// dictionary enumeration order wins.
    /// </summary>
    public int FindSkinIdxBySkinId(int skinId)
    {
        if (SkinDict.Values.Any(info => info.SkinId == skinId))
        {
            return SkinDict.FirstOrDefault(pair => pair.Value.SkinId == skinId).Key;
        }

        return 0;
    }
    #endregion
}
