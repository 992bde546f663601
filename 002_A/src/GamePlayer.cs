/*
 * Keeps the signed-in player's client-side state in one shared instance: identity, currencies,
 * energy, rank, formation buffs and a set of per-feature component objects. Server messages come
 * in through the Sync methods, which copy scalar fields and pass sub-lists to the matching
 * components. UI and battle code read derived values back, such as energy timers, XP ratio,
 * strategy-card use counts and whether a reward list fits in the inventories. Battle entry points
 * set CurrentMatchSetting or selectedStage before changing scene, and league and tournament
 * replays are re-simulated locally first. Small key/value client flags are stored in a per-player
 * text file.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Services;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.Core.IO;
using UnityEngine;
using DG.Tweening;
using Assets.GameClient.Script.Base;
using Newtonsoft.Json;

public partial class GamePlayer
{
	public static GamePlayer Instance { get { return Nested.instance; } }

	public int AccountId { get; set; }
	/// <summary>
	/// int.MinValue is the "no account" marker. InitGamePlayer sets it, and SyncUserInfo replaces
	/// it with the server's account number.
	/// </summary>
	public bool IsValidPlayer() { return AccountId != int.MinValue; }

	#region Energy Instance Arguments
	/// <summary>
	/// Only the CurrentEnergy setter raises this, and only when the new value is strictly greater
	/// than the old one.
	/// </summary>
	internal event EventHandler<EnergyChangedEventArgs> EnergyIncreased;

	private void OnEnergyIncreased(EnergyChangedEventArgs args)
	{
		// Copying the delegate to a local first keeps a listener that unsubscribes between the
		// null check and the call from turning the invocation into a null dereference.
		var handler = EnergyIncreased;
		if (handler != null)
			handler(this, args);
	}

	/// <summary>
	/// Loads PlayerPrefs once and caches the value, using int.MinValue to mean "not loaded yet". A
	/// missing key reads as 0. Once the field is filled, this getter returns it without reading
	/// PlayerPrefs again.
	/// </summary>
	public DateTime ValidBattleSummaryTime
	{
		get
		{
			if (_ValidBattleSummaryTimestamp == int.MinValue)
				_ValidBattleSummaryTimestamp = PlayerPrefs.GetInt("ValidSummaryTimeStamp", 0);
			return TimeService.UnixTimeStampToServerTime(_ValidBattleSummaryTimestamp);
		}
	}
	/// <summary>
	/// Same lazy-load pattern as ValidBattleSummaryTime, with its own PlayerPrefs key and cache
	/// field.
	/// </summary>
	public DateTime ValidMatchsettingTime
	{
		get
		{
			if (_ValidMatchSettingTimeStamp == int.MinValue)
				_ValidMatchSettingTimeStamp = PlayerPrefs.GetInt("ValidMatchSettingTimeStamp", 0);
			return TimeService.UnixTimeStampToServerTime(_ValidMatchSettingTimeStamp);
		}
	}
	/// <summary>
	/// These two fields start at int.MinValue so the getters above can tell "never read" apart from
	/// a stored value of 0.
	/// </summary>
	int _ValidBattleSummaryTimestamp = int.MinValue;
	int _ValidMatchSettingTimeStamp = int.MinValue;
	#endregion

	public string PlayerName { get { return playerName; } set { playerName = value; } }
	private string playerName = null;

	public int PlayerXP { get; set; }

	public int CurrentGold { get; set; }
	public int CurrentCash { get; set; }
	public int CurrentSocialPoint { get; set; }
	/// <summary>
	/// The event is raised before the field is updated, so a handler that reads CurrentEnergy still
	/// sees the old value while the event args carry the new one. For example, going from 3 to 5
	/// raises the event with 5, and going from 5 to 3 raises nothing.
	/// </summary>
	public int CurrentEnergy
	{
		get { return this.currentEnergy; }
		set
		{
			if (value > currentEnergy)
				OnEnergyIncreased(new EnergyChangedEventArgs(value));
			this.currentEnergy = value;
		}
	}

	/// <summary>
	/// Uses the rank row cached in accountRankCache and fills it from PlayerRank on first use. If
	/// no row exists for the rank, it falls back to the repository-wide GetMaxEnergy value. The
	/// PlayerRank setter also maintains the same cache.
	/// </summary>
	public int MaxEnergy
	{
		get
		{
			if (accountRankCache == null)
				accountRankCache = GameData.AccountRankRepository.Instance.Find(PlayerRank);
			if (accountRankCache != null)
				return accountRankCache.energy;
			return GameData.AccountRankRepository.Instance.GetMaxEnergy();
		}
	}

	/// <summary>
	/// Returns the time of the next +1 energy tick, or DateTime.MaxValue when energy is full. A
	/// stored timestamp still in the future is itself the next tick. Otherwise whole intervals are
	/// stepped past it: with a 5-minute interval, base 10:00 and server time 10:12, elapsed minutes
	/// truncate to 12, 12 / 5 = 2 intervals have passed, and the result is 10:00 + 3 * 5 = 10:15.
	/// </summary>
	public DateTime NextEnergyUpdateTime
	{
		get
		{
			if (CurrentEnergy >= MaxEnergy)
				return DateTime.MaxValue;

			var baseTime = TimeService.UnixTimeStampToServerTime(NextEnergyIncreaseTimestamp);
			if (baseTime > serverTime)
				return baseTime;

			var elapsed = serverTime - baseTime;
			int passedCount = (int)elapsed.TotalMinutes / GlobalConstants.dwEnergyInterval;
			var nextTime = baseTime.AddMinutes((passedCount + 1) * GlobalConstants.dwEnergyInterval);
			return nextTime;
		}
	}

	/// <summary>
	/// Unix timestamp of the energy tick the server last reported (EnergyUptime in SyncUserInfo).
	/// The energy timer methods all measure from it.
	/// </summary>
	private int NextEnergyIncreaseTimestamp { get; set; }
	public int EquipInvenMax { get; set; }
	public int UsableInvenMax { get; set; }

    public int GachaMileageCount { get; set; }
    public int GachaMileageUptime { get; set; }

    public int ArenaTicket { get; set; }
	public int ArenaMedal { get; set; }

	public string ProfileImageURL { get; set; }

    public int MainHeroIdx { get; set; }
    public int MainHeroSkinIdx { get; set; }

    public int TreasureGachaTicket { get; set; }

    /// <summary>
    /// Keeps accountRankCache in step with the rank, but only once the rank repository has data.
    /// With no cache yet, it looks up the new rank. If the cached row belongs to a different rank,
    /// it looks up again. Setting the same rank keeps the existing row. A lookup that finds nothing
    /// leaves the cache null, so MaxEnergy retries the lookup on its next read.
    /// </summary>
    public int PlayerRank
    {
        get { return playerRank; }
        set
        {
            if (GameData.AccountRankRepository.Instance.HasData)
            {
                if (accountRankCache == null)
                {
                    accountRankCache = GameData.AccountRankRepository.Instance.Find(value);
                }
                if (accountRankCache != null && accountRankCache.rank != value)
                {
                    accountRankCache = GameData.AccountRankRepository.Instance.Find(value);
                }
            }
            playerRank = value;
        }
    }

    private int playerRank;
    /// <summary>
    /// Shared by the PlayerRank setter and MaxEnergy, so repeated MaxEnergy reads skip the
    /// repository lookup.
    /// </summary>
    private AccountRankCSV accountRankCache;

    /// <summary>
    /// One component object per game feature, created together with the player. InitGamePlayer
    /// resets the ones it lists in place instead of replacing them, so outside references to these
    /// objects stay valid across logouts.
    /// </summary>
    public GamePlayerHeroes HeroesComponent = new GamePlayerHeroes();
    public GamePlayerInvenEquip InvenEquipComponent = new GamePlayerInvenEquip();
    public GamePlayerInvenCommonItem InvenCommonItemComponent = new GamePlayerInvenCommonItem();
    public GamePlayerRuneInventory RuneInventoryComponent = new GamePlayerRuneInventory();
    public GamePlayerTeam TeamComponent = new GamePlayerTeam();
    public GamePlayerLeague LeagueComponent = new GamePlayerLeague();
    public GamePlayerTournament TournamentComponent = new GamePlayerTournament();
    public GamePlayerPVE PVEComponent = new GamePlayerPVE();
    public GamePlayerRaid RaidComponent = new GamePlayerRaid();
    public GamePlayerShop ShopComponent = new GamePlayerShop();
    public GamePlayerSpecterChase SpecterChaseComponent = new GamePlayerSpecterChase();
    public GamePlayerStrategyCard StrategyCardComponent = new GamePlayerStrategyCard();
    public GamePlayerPostBox PostBoxComponent = new GamePlayerPostBox();
    public GamePlayerFriend FriendComponent = new GamePlayerFriend();
    public GamePlayerHistory HistoryComponent = new GamePlayerHistory();
    public GamePlayerMission MissionComponent = new GamePlayerMission();
    public GamePlayerEvent EventComponent = new GamePlayerEvent();
    public GamePlayerConquest ConquestComponent = new GamePlayerConquest();
    public GamePlayerArena ArenaComponent = new GamePlayerArena();
    public GamePlayerResearchLab ResearchLabComponent = new GamePlayerResearchLab();
    public GamePlayerUpturnHero UpturnHeroComponent = new GamePlayerUpturnHero();
    public GamePlayerDailyAttendance DailyAttendanceComponent = new GamePlayerDailyAttendance();
	/// <summary>
	/// Maps each formation position to a formation buff id, not a level. TotalFormationBuffLevel
	/// resolves the ids through FormationBuffRepository. Only SyncFormationBuff fills this, after
	/// clearing it.
	/// </summary>
	private Dictionary<FormationBuffPositionType, int> formationBuffDic = new Dictionary<FormationBuffPositionType, int>();

	public int FormationBuffLevelUpPoint { get; set; }

	public Dictionary<FormationBuffPositionType, int> FormationBuffDic { get { return formationBuffDic; } }

	/// <summary>
	/// Sums the level of each position's buff row, and ids with no row add nothing. For example,
	/// Front at level 3, Rear at level 2 and Common with no row gives 5. With an empty dictionary
	/// the result is 0.
	/// </summary>
	public int TotalFormationBuffLevel
	{
		get
		{
			int totalLevel = 0;
			foreach (var pair in formationBuffDic)
			{
				FormationBuff buff = FormationBuffRepository.Instance.Find(pair.Value);
				if (buff != null)
					totalLevel += buff.FormationBuffLevel;
			}
			return totalLevel;
		}
	}

	/// <summary>
	/// Uses -1 to mean "no area/stage selected". It writes the currentMatchSetting field directly,
	/// so TeamSwapped is cleared explicitly here instead of through the property setter.
	/// </summary>
	private void InitGamePlayerBattle()
	{
		selectedArea = -1;
		selectedStage = -1;
		TeamSwapped = false;
        currentMatchSetting = null;
	}
	private int currentEnergy = 0;
	public int selectedArea { get; set; }
	public int selectedStage { get; set; }
	public int selectedRaidNo { get; set; }

	public bool TeamSwapped { get; set; }
	private MatchSetting currentMatchSetting = null;
	/// <summary>
	/// Assigning a setting always clears TeamSwapped, so callers that need the player on the left
	/// must set TeamSwapped to true after the assignment, as OnReceiveMatchSetting does.
	/// </summary>
	public MatchSetting CurrentMatchSetting { get { return currentMatchSetting; } set { TeamSwapped = false; currentMatchSetting = value; } }


	/// <summary>
	/// Created on the first AnalyzeFirstTarget call and reinitialized on later calls. Until then
	/// LeftTeam, RightTeam and MaxTargetedByEnemyCount report null or 0.
	/// </summary>
	private BattleLogic battleLogic;

	public Battle.Team LeftTeam { get { return battleLogic == null ? null : battleLogic.LeftTeam; } }
	public Battle.Team RightTeam { get { return battleLogic == null ? null : battleLogic.RightTeam; } }

	/// <summary>
	/// Runs Prepare and then BestUtilUnitAnalysis on the given setting. MaxTargetedByEnemyCount
	/// reads the Target each right-team hero is left with after this.
	/// </summary>
	public void AnalyzeFirstTarget(MatchSetting setting)
	{
		if (battleLogic == null) battleLogic = new BattleLogic(setting);
		else battleLogic.Init(setting);
		battleLogic.Prepare();
		battleLogic.BestUtilUnitAnalysis();
	}

	/// <summary>
	/// Counts how many right-team heroes picked each hero as their target and returns the largest
	/// count. For example, three enemies on hero A and one on hero B gives 3. Null members and
	/// members without a target are skipped, and no targets at all gives 0.
	/// </summary>
	public int MaxTargetedByEnemyCount
	{
		get
		{
			if (battleLogic == null)
				return 0;

			Dictionary<Battle.Hero2, int> count = new Dictionary<Battle.Hero2, int>();
			foreach (Battle.Hero2 inst in battleLogic.RightTeam.Members)
			{
				if (inst == null)
					continue;
				if (inst.Target == null)
					continue;

				if (count.ContainsKey(inst.Target))
					++count[inst.Target];
				else
					count[inst.Target] = 1;
			}

			if (count.Count > 0)
				return count.Values.Max();
			else	return 0;
		}
	}

	/// <summary>
	/// Null until SetStrategyCardForPve runs and again after ClearCardDecks, so CardDecks can be
	/// null. CardDecks exposes this same list, not a copy.
	/// </summary>
	private List<int> cardDecks;

	public IEnumerable<int> CardDecks { get { return cardDecks; } }

	public void ClearCardDecks()
	{
		cardDecks = null;
	}

	/// <summary>
	/// Reuses the existing list and replaces its whole contents, so the previous deck is fully
	/// overwritten rather than merged.
	/// </summary>
	public void SetStrategyCardForPve(IEnumerable<int> cards)
	{
		if (cardDecks == null)
		{
			cardDecks = new List<int>();
		}
		cardDecks.Clear();
		cardDecks.AddRange(cards);
	}

	/// <summary>
	/// A stage that is not open shows a popup and leaves selectedStage unchanged. Otherwise the id
	/// is stored before the scene change starts.
	/// </summary>
	public void StartPVEStage(int stageId)
	{
		if (PVEComponent.IsStageOpened(stageId) == false)
		{
			SceneManager.Instance.ShowConfirmPopup(10200, string.Empty, string.Empty, null, null);
			return;
		}
		selectedStage = stageId;
		SceneManager.Instance.ChangeScene("SceneBattlePVE");
	}

	public void StartRaid(int raidNo)
	{
		SceneManager.Instance.ChangeScene("SceneBattleRaid");
	}

	/// <summary>
	/// Stores the setting first (which clears TeamSwapped), then picks the battle scene by match
	/// type. TeamSwapped becomes true when the local player's side is RightTeam. League matches
	/// involving the player's team, and every tournament match, are re-simulated and played only
	/// when the local winner matches the server's. Any other match type throws.
	/// </summary>
	public void OnReceiveMatchSetting(MatchSetting setting)
	{
		CurrentMatchSetting = setting;
		switch (setting.MatchType)
		{
			case MatchTypes.Arena:
				// For arena, the player's side is identified by account number, not team id.
				if (CurrentMatchSetting.RightTeam.AccountId == GamePlayer.Instance.AccountId)
				{
					TeamSwapped = true;
				}
				SceneManager.Instance.ChangeScene("SceneBattleArena");
				break;
			case MatchTypes.League:
				// League matches between other teams skip validation and go straight to the league
				// scene.
				if (CurrentMatchSetting.RightTeam.TeamId == Instance.LeagueComponent.idMyTeam || CurrentMatchSetting.LeftTeam.TeamId == Instance.LeagueComponent.idMyTeam)
				{
					int winnerTeamId = Instance.LeagueComponent.GetWinnerTeamId(CurrentMatchSetting.Metadata.DayOfWeek, CurrentMatchSetting.Metadata.HourIndex, CurrentMatchSetting.Metadata.Round);
					if (IsMatchResultEqualsServer(winnerTeamId))
					{
						if (CurrentMatchSetting.RightTeam.TeamId == Instance.LeagueComponent.idMyTeam)
						{
							TeamSwapped = true;
						}
						SceneManager.Instance.ChangeScene("SceneBattleLeague");
					}
					else
					{
						SceneManager.Instance.ShowConfirmPopup("안내", "리그 경기 재생 준비중에 오류가 발생하였습니다.", new EventDelegate(OnValidateMatchResultFailed), string.Empty);
					}
				}
				else
				{
					SceneManager.Instance.ChangeScene("SceneBattleLeague");
				}
				break;
			case MatchTypes.Tournament:
				// The tournament branch validates every match regardless of whether the player
				// took part.
				int wonTeamIdx = Instance.TournamentComponent.FindMatchWinnerIdx(CurrentMatchSetting.Metadata.MatchId);
				if (IsMatchResultEqualsServer(wonTeamIdx))
				{
					if (CurrentMatchSetting.RightTeam.AccountId == GamePlayer.Instance.AccountId)
					{
						TeamSwapped = true;
					}
					SceneManager.Instance.ChangeScene("SceneBattleTournament");
				}
				else
				{
					SceneManager.Instance.ShowConfirmPopup("안내", "토너먼트 경기 재생 준비중에 오류가 발생하였습니다.", new EventDelegate(OnValidateTournamentResultFailed), string.Empty);
				}
				break;
			case MatchTypes.Chase:
				SceneManager.Instance.ChangeScene("SceneBattleChase");
				break;
			default:
				throw new InvalidOperationException("Not acceptable MatchType.");
		}
	}

	/// <summary>
	/// Simulates the match with its current seed and compares the winner with the server's winner
	/// id. On a mismatch it tries seeds 0, 100, 200, 300 and 400 in turn. A matching seed is left
	/// in CurrentMatchSetting.RandomSeed, so a replay built from the same setting uses the seed
	/// that produced the expected winner. For example, a match at i = 2 leaves the seed at 200. A
	/// null setting returns false.
	/// </summary>
	private bool IsMatchResultEqualsServer(int winnerId)
	{
		if (CurrentMatchSetting == null)
			return false;

		BattleLogic b = new BattleLogic(CurrentMatchSetting);
		b.Prepare();
		if (b.BattleSummary.WinnerTeamId != winnerId)
		{
			// 이긴게 다르면
			int retry = 5;
			for (int i=0; i<retry; ++i)
			{
				CurrentMatchSetting.RandomSeed = i * 100;
				b.Init(CurrentMatchSetting);
				b.Prepare();
				if (b.BattleSummary.WinnerTeamId == winnerId)
				{
					return true; // 이기는 시뮬레이션을 찾았음
				}
			}
			return false; // 디시 시도해봤는데도 이기는 시뮬레이션을 찾지 못함
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Popup callback after a failed league validation. It looks for a JSON summary named after the
	/// match under persistentDataPath. Only when that file is absent does it ask the server for the
	/// summary and show the network-loading indicator. Otherwise it does nothing.
	/// </summary>
	private void OnValidateMatchResultFailed()
	{
		string localBattleSummaryJson = GameDataUtility.CreateSummaryFileName(CurrentMatchSetting);
		var localJsonPath = Path.Combine(Application.persistentDataPath, localBattleSummaryJson + ".json");
		if (!File.Exists(localJsonPath))
		{
			SendManager.SendLeagueSetSummary(CurrentMatchSetting.Metadata.DayOfWeek, CurrentMatchSetting.Metadata.HourIndex, CurrentMatchSetting.Metadata.Round);
			SceneManager.Instance.ShowNetLoading();
		}
	}

	/// <summary>
	/// Unlike the league callback, this requests the tournament summary without checking for a
	/// local file first.
	/// </summary>
	private void OnValidateTournamentResultFailed()
	{
		SendManager.SendTournamentSummary(CurrentMatchSetting.Metadata.MatchId);
		SceneManager.Instance.ShowNetLoading();
	}

	/// <summary>
	/// Reads the raid or PvE prologue setting from persistentDataPath. A missing file returns null.
	/// A JSON parse error shows an exception popup, logs the message and also returns null, so
	/// callers only need the null check.
	/// </summary>
	MatchSetting LoadPrologueSetting(bool bRaid)
	{
		MatchSetting result = null;

		var path = Application.persistentDataPath;
		path += bRaid ? "/prologue_raid.json" : "/prologue_pve.json";
		if (File.Exists(path))
		{
			string jsonString = TextFileHelper.Load(path);
			try
			{
				result = JsonConvert.DeserializeObject<MatchSetting>(jsonString);
			}
			catch (Exception e)
			{
				SceneManager.Instance.ShowExceptionPopup("LoadPrologueSetting", e);
				DebugTools.Log("Parse Error = " + e.Message);
			}
		}

		return result;
	}

	/// <summary>
	/// If no prologue setting can be loaded, nothing happens and the scene stays as it is.
	/// Otherwise the setting is checked, installed, and a fixed stage id is selected before the
	/// scene change.
	/// </summary>
	public void StartProloguePvE()
	{
		MatchSetting setting = LoadPrologueSetting(false);
		if (setting != null)
		{
			BattleLogic.CheckOrigSetting(setting);
			Instance.CurrentMatchSetting = setting;
			Instance.selectedStage = 900001;
			SceneManager.Instance.ChangeScene("SceneBattleProloguePvE");
		}
	}

	public void StartPrologueRaid()
	{
		MatchSetting setting = LoadPrologueSetting(true);
		if (setting != null)
		{
			BattleLogic.CheckOrigSetting(setting);
			// Boss marking runs before the setting is installed, so the scene sees the adjusted
			// squad.
			AdjustMatchSetting(setting);
			Instance.CurrentMatchSetting = setting;
			SceneManager.Instance.ChangeScene("SceneBattlePrologueRaid");
		}
	}

	/// <summary>
	/// Marks only the first non-null right-team hero whose HeroId divided by 1000 (integer
	/// division) equals 15. For example, 15003 / 1000 = 15 matches, while 1500 / 1000 = 1 does not.
	/// </summary>
	private void AdjustMatchSetting(MatchSetting setting)
	{
		foreach (var h in setting.RightTeam.Squad)
		{
			if (h == null) continue;
			if (h.HeroId / 1000 == 15)
			{
				h.IsBoss = true;
				break;
			}
		}
	}

	/// <summary>
	/// Only sends a request, with no local change. It copies the hero's item index list, writes the
	/// new item at position slot - 1 (ItemSlot value 1 maps to index 0), sends the whole list and
	/// shows the network-loading indicator. An unknown item or hero sends nothing.
	/// </summary>
	public void EquipItem(int itemIndex, VALMEBEX.GameLogic.Items.ItemSlot slot, int heroIndex)
	{
		PlayerEquipItem item;
		if (InvenEquipComponent.TryGetPlayerEquipItem(itemIndex, out item))
		{
			PlayerHero hero;
			if (HeroesComponent.TryGetPlayerHero(heroIndex, out hero) == false)
				return;
			List<int> itemList = new List<int>(hero.ItemIndexList);
			int i = (int)slot - 1;
			if (i < itemList.Count)
				itemList[i] = itemIndex;
			SendManager.SendHeroSetEquipment(heroIndex, itemList);
			SceneManager.Instance.ShowNetLoading();
		}
	}

	/// <summary>
	/// Locates the wearer through the item's EquipedHeroIndex and the slot through FindItemSlot. It
	/// then sends the hero's list with that position set to 0, which is the empty-slot value used
	/// throughout this class. Nothing is sent if the item, hero or slot cannot be found.
	/// </summary>
	public void UnequipItem(int itemIndex)
	{
		PlayerEquipItem item;
		if (InvenEquipComponent.TryGetPlayerEquipItem(itemIndex, out item))
		{
			PlayerHero hero;
			if (HeroesComponent.TryGetPlayerHero(item.EquipedHeroIndex, out hero) == false)
				return;
			VALMEBEX.GameLogic.Items.ItemSlot slot = hero.FindItemSlot(item.ItemIndex);
			if (slot != VALMEBEX.GameLogic.Items.ItemSlot.None)
			{
				List<int> itemList = new List<int>(hero.ItemIndexList);
				int i = (int)slot - 1;
				if (i < itemList.Count)
					itemList[i] = 0;
				SendManager.SendHeroSetEquipment(item.EquipedHeroIndex, itemList);
				SceneManager.Instance.ShowNetLoading();
			}
		}
	}

	public bool SwapEquipments(int sourceHeroId, int targetHeroId)
	{
		return false;
	}

	/// <summary>
	/// Converts the server's Unix timestamp and passes it to the private serverTime setter, which
	/// turns it into a clock offset.
	/// </summary>
	public void SyncServerTime(int timeStamp)
	{
		serverTime = TimeService.UnixTimeStampToServerTime(timeStamp);
	}

	/// <summary>
	/// Preserve stops Unity's code stripping from removing this member. Server time is the device's
	/// UTC clock shifted by the configured time-zone hours and minutes, minus the offset recorded
	/// at the last sync. For example, if the shifted device clock reads 12:00:10 when the server
	/// says 12:00:00, the offset is 10 s, and a later device reading of 12:05:10 yields 12:05:00.
	/// Before any sync the offset is zero.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	public DateTime serverTime
	{
		get { return DateTime.Now.ToUniversalTime().AddHours(GlobalConstants.TimeZoneOffsetHour).AddMinutes(GlobalConstants.TimeZoneOffsetMin) - _intervalTime; }
		private set { _intervalTime = DateTime.Now.ToUniversalTime().AddHours(GlobalConstants.TimeZoneOffsetHour).AddMinutes(GlobalConstants.TimeZoneOffsetMin) - value; }
	}
	/// <summary>
	/// Offset between the shifted device clock and server time, written only by the serverTime
	/// setter.
	/// </summary>
	private TimeSpan _intervalTime;

	public int ResearchPoint { get; set; }
	public int MagicStonePoint { get; set; }
    public int SkinPoint { get; set; }
	public List<CommonObjectInfo> PvERewards { get; set; }

	public List<int> EquipmentHold = null;
	public List<int> EquipmentDeleted = null;

	/// <summary>
	/// Both login times start at default(DateTime) until the matching Sync method runs.
	/// </summary>
	public DateTime LastLoginDateTime = new DateTime();
	public DateTime CurrentLoginDateTime = new DateTime();
	/// <summary>
	/// Ticks of serverTime captured by SyncCurrentLoginTime.
	/// </summary>
	public long CurrentLoginTime { get; private set; }

	/// <summary>
	/// In-memory copy of the per-player flag file. Keys used here are "equip_&lt;index&gt;" and
	/// "event_&lt;id&gt;". Changes reach disk only through SaveClientData.
	/// </summary>
	public Dictionary<string, string> m_cClientStringData = new Dictionary<string, string>();

	public void SyncEquipGainHistory(NetworkHandlerCollectionInfo.Data data)
	{
		this.EquipmentHold = data.EquipmentHold;
		this.EquipmentDeleted = data.EquipmentDel;
	}

	/// <summary>
	/// Resets identity and most components for a fresh session. Setting PlayerRank to 0 goes
	/// through the setter, so the rank cache is refreshed as well. A positive "EnergyInterval"
	/// value in PlayerPrefs overrides the global energy interval. A missing key reads as 0 and
	/// leaves the constant as it is.
	/// </summary>
	public void InitGamePlayer()
	{
		AccountId = int.MinValue;
		PlayerName = string.Empty;
		PlayerRank = 0;
		PvERewards = null;

		LeagueComponent.InitLeagueInfo();
		HeroesComponent.Clear();
        TeamComponent.Clear();
        InvenEquipComponent.Clear();
        InvenCommonItemComponent.Clear();
        RuneInventoryComponent.Clear();
		PVEComponent.Clear();
        RaidComponent.Clear();
        StrategyCardComponent.Clear();
		PostBoxComponent.Clear();
		FriendComponent.Clear();
		HistoryComponent.Clear();
        DailyAttendanceComponent.Clear();
        ConquestComponent.Clear();
        ArenaComponent.Clear();
		ResearchLabComponent.Clear();

		if (PlayerPrefs.GetInt("EnergyInterval", 0) > 0)
		{
			GlobalConstants.dwEnergyInterval = PlayerPrefs.GetInt("EnergyInterval", 0);
		}
	}

	public void SyncLoginData(NetworkHandlerLogin.RootObject root)
	{
		// PlayerName must be set before LoadClientData, because GetClientDataFileName builds the
		// path from it.
		PlayerName = root.Data.Nickname;
		// the player's saved client data (options, flags) is kept in a file named after the player
		LoadClientData();
		DailyAttendanceComponent.SyncLoginData(root);
		UpturnHeroComponent.SyncLoginData(root);
	}

	public void SyncLastLoginTime(long last)
	{
		// Converts Unix seconds to server time via TimeService, narrowing the long to int first.
		LastLoginDateTime = TimeService.UnixTimeStampToServerTime((int)last);
	}

	public void SyncCurrentLoginTime()
	{
		// Both fields are taken from serverTime, so they reflect the synced server clock rather
		// than the device clock.
		CurrentLoginDateTime = serverTime;
		CurrentLoginTime = serverTime.Ticks;
	}
	public void SyncData(NetworkHandlerAuthSync.RootObject root)
	{
		// Heroes are synced first because TeamComponent.SyncData receives HeroesComponent, and the
		// formation buffs come from the same team list.
		HeroesComponent.SyncData(root);
		TeamComponent.SyncData(root.Data.TeamList, HeroesComponent);
        StrategyCardComponent.SyncOwnedCard(root, true);
		FriendComponent.SyncFriendList(root.Data.FriendList);
		FriendComponent.SyncFrienReceiveList(root.Data.FriendReceiptList);
        SyncFormationBuff(root.Data.TeamList);
	}

	/// <summary>
	/// A null userInfo is ignored. The tracking block compares the cached values with the new ones,
	/// so it must run before the assignments below overwrite them.
	/// </summary>
	public void SyncUserInfo(string protocolName, TcpJson.UserInfo userInfo, bool trackForTapjoy = false)
	{
        if (userInfo == null)
            return;

		AccountId = userInfo.AccountNo;

		PlayerRank = userInfo.Rank;
		PlayerXP = userInfo.XP;

		//=======================================
		// 현재 캐시에 있는 값을 들고 왔을 때 값이 다르면 텝조이 이벤트를 Track 해준다.
		if (trackForTapjoy)
		{
			int amount = 0;
			string kindCurrency = string.Empty;
			// Each changed currency overwrites amount and kindCurrency, so one event describes the
			// last changed one in the order gold, cash, social point, arena medal. For example,
			// gold +100 with cash -5 produces a single "consumed 5" cash event.
			if (CurrentGold != userInfo.Gold)
			{
				amount = userInfo.Gold - CurrentGold;
				kindCurrency = "골드";
			}
			if (CurrentCash != userInfo.Cash)
			{
				amount = userInfo.Cash - CurrentCash;
				kindCurrency = "블루스톤";
			}
			if (CurrentSocialPoint != userInfo.SocialPoint)
			{
				amount = userInfo.SocialPoint - CurrentSocialPoint;
				kindCurrency = "하트";
			}
			if (ArenaMedal != userInfo.ArenaMedal)
			{
				amount = userInfo.ArenaMedal - ArenaMedal;
				kindCurrency = "메달";
			}

			if (amount != 0)
			{
				// Builds a semicolon-separated record: gain or spend label, currency label,
				// protocol name, common info, and the absolute amount.
				string trackString = "{0};{1};{2};{3};{4}";
				string consumeOrGet = amount < 0 ? "소비" : "획득";
				string trackStr = string.Format(trackString, consumeOrGet, kindCurrency, protocolName, TapjoyManager.GetCommonInfoString(false), Math.Abs(amount));
				TapjoyManager.TrackCurrencyEvent(trackStr);
			}
		}
		//==========================

		CurrentGold = userInfo.Gold;
		CurrentCash = userInfo.Cash;
		CurrentSocialPoint = userInfo.SocialPoint;
		// Goes through the property setter, so an energy rise reported by the server raises
		// EnergyIncreased.
		CurrentEnergy = userInfo.Energy;
		NextEnergyIncreaseTimestamp = userInfo.EnergyUptime;
		EquipInvenMax = userInfo.EquipmentInventorySize;
		UsableInvenMax = userInfo.UsableItemInventorySize;

		GachaMileageCount = userInfo.GachaMileageCount;
		GachaMileageUptime = userInfo.GachaMileageUptime;

		ArenaTicket = userInfo.ArenaTicket;
		ArenaMedal = userInfo.ArenaMedal;

		ProfileImageURL = userInfo.ProfileImageURL;
        MainHeroIdx = userInfo.MainHeroIdx;
        MainHeroSkinIdx = userInfo.MainHeroSkinIdx;

        TreasureGachaTicket = userInfo.TreasureGachaTicket;
        SpecterChaseComponent.SyncResetTicketCount(userInfo.SpecterResetTicket);

        FormationBuffLevelUpPoint = userInfo.FormationLevelUpPoint;
        ResearchPoint = userInfo.ResearchPoint;
        MagicStonePoint = userInfo.MagicStonePoint;
        SkinPoint = userInfo.SkinPoint;
        EventComponent.SyncCurrency(userInfo.DropEventNo, userInfo.EventDropPoint);
		// Runs after every field is updated, so listeners of UserInfoChangedMessage read the new
		// values.
		TapjoyManager.SetUserRank(PlayerRank);
		MessagingSystem.Instance.TriggerMessage(new UserInfoChangedMessage());
	}

	/// <summary>
	/// Null nodes are ignored, and the rest is delegated unchanged to MissionComponent.
	/// </summary>
	public void SyncMissionNode(MissionNode missionNode, bool bTicker, bool bDelayQuestComplete)
	{
		if (missionNode == null)
			return;

		MissionComponent.SyncMissionNode(missionNode, bTicker, bDelayQuestComplete);
	}

	/// <summary>
	/// Null updates are ignored. Common-item changes are applied by InvenCommonItemComponent.
	/// </summary>
	public void SyncInventory(InventoryUpdate inventory)
	{
        if (inventory == null)
            return;

        InvenCommonItemComponent.InventoryUpdate(inventory);
	}

	/// <summary>
	/// A null list is ignored. Otherwise the post box records the last indexes.
	/// </summary>
	public void SyncPostBox(List<PostBoxLastIdx> postBox)
	{
		if (postBox == null)
			return;

		PostBoxComponent.SetPostboxLastIdx(postBox);
	}

	/// <summary>
	/// A null map is ignored. Otherwise the event component syncs its tasks from it.
	/// </summary>
	public void SyncEventTasks(IDictionary<int, A.EventInfo> eventMap)
	{
		if (eventMap == null)
			return;

		EventComponent.SyncEventTasks(eventMap);
	}

	/// <summary>
	/// Only adds heroes whose index is not already known. Existing heroes are not updated here, and
	/// condition changes go through UpdatePlayerHeroCondition.
	/// </summary>
	public void SyncHeroInfo(TcpJson.HeroSync syncInfo)
	{
		if (syncInfo == null)
			return;

		foreach (GameData.HeroData hero in syncInfo.HeroList)
		{
			if (!HeroesComponent.HasHero(hero.Idx))
				HeroesComponent.CreateAndAdd(hero);
		}
	}

	/// <summary>
	/// Applies the rank-up rewards first, records funnel events for specific ranks and requests a
	/// placement for listed ranks. It then either hands the result to an active battle scene or
	/// shows the rank-up cutscene popup. The league start time is stored only when the server sends
	/// a positive value.
	/// </summary>
	public void SyncRankUp(TcpJson.RankUpResult rankUpInfo)
	{
        if (rankUpInfo == null)
            return;

        SyncCommonObjects(rankUpInfo.Reward);

		// 계정 레벨을 달성한 경우, 리워드를 주는 시점과, 텝조이에서 요구하는 시점이 다르기 때문에,
		// 추적 코드는 서버에 요청한 후에 적용시킨다.
		if (rankUpInfo.NewRank == 07)
		{
			TapjoyManager.TrackFunnelEvent((int)TapjoyManager.FunnelStep.FunnelEvent_Rank07);
		}
		else if (rankUpInfo.NewRank == 10)
		{
			TapjoyManager.TrackFunnelEvent((int)TapjoyManager.FunnelStep.FunnelEvent_Rank10LeagueReq);
		}
		else if (rankUpInfo.NewRank == 15)
		{
			TapjoyManager.TrackFunnelEvent((int)TapjoyManager.FunnelStep.FunnelEvent_Rank15TourReq);
		}
		else if (rankUpInfo.NewRank == 20)
		{
			TapjoyManager.TrackFunnelEvent((int)TapjoyManager.FunnelStep.FunnelEvent_Rank20);
		}
		else if (rankUpInfo.NewRank == 30)
		{
			TapjoyManager.TrackFunnelEvent((int)TapjoyManager.FunnelStep.FunnelEvent_Rank30TimeReq);
		}

		if (rankUpInfo != null && TapjoyManager.PlacementCheckRankList.Contains(rankUpInfo.NewRank))
		{
			string rankStr = "Rank_" + rankUpInfo.NewRank;
			TapjoyManager.Instance.RequestPlacement(rankStr);
		}
        // The scene handler object is found by name. When it carries a SceneBattle, the result is
        // stored in ReservedRankUpInfo instead of opening the cutscene popup during the battle.
        var battle_obj = GameObject.Find("_SceneHandler");
        if (battle_obj != null && battle_obj.GetComponent<SceneBattle>() != null)
        {
            var battle = battle_obj.GetComponent<SceneBattle>();
            battle.ReservedRankUpInfo = rankUpInfo;
        }
        else
        {
            SceneManager.Instance.ShowPopup<RankUpCutscene>(PopupType.RankUpCutscene, cutscene =>
            {
                if (cutscene != null)
                {
                    cutscene.gameObject.SetActive(true);
                    cutscene.ShowRankUpCutscene(rankUpInfo);
                }
            });
        }

        // 시즌제가 끝나고 일반 리그에 진입하는 첫 순간으로,
        // 서버에 리그관련 처리를 요청할 때만 리그 입장 처리.
        if (rankUpInfo != null && rankUpInfo.LeagueStartTime > 0)
        {
            GamePlayer.Instance.LeagueComponent.LeagueStartTime = rankUpInfo.LeagueStartTime;
        }
    }

    public void SyncFormationBuff(List<TcpJson.FormationInfo> teamList)
    {
        // The dictionary is cleared first and the loop breaks after one team, so the three Add
        // calls cannot hit duplicate keys. An empty list leaves the dictionary empty.
        formationBuffDic.Clear();
        foreach (TcpJson.FormationInfo team in teamList)
        {
            // 1개의 팀에 대해서만 진형을 동기화 해주므로, foreach 에 걸리지만, for 구문은 아니다.
            formationBuffDic.Add(FormationBuffPositionType.Front, team.FormationBuffFront);
            formationBuffDic.Add(FormationBuffPositionType.Rear, team.FormationBuffRear);
            formationBuffDic.Add(FormationBuffPositionType.Common, team.FormationBuffCommon);
            break;
        }
    }

	/// <summary>
	/// Divides PlayerXP by the XP value of the next rank's row. For example, 150 XP against 600
	/// gives 0.25. At the highest rank there is no next row, and -1 is returned as a marker.
	/// </summary>
	public float GetAccountXPRatio()
	{
		var next = GameData.AccountRankRepository.Instance.Find(PlayerRank + 1);
		if (next != null)
		{
			return ((float)PlayerXP) / (float)next.exp;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Shows "150/600" while a next rank exists, and just "150" at the highest rank.
	/// </summary>
	public string GetAccountXP()
	{
		var next = GameData.AccountRankRepository.Instance.Find(PlayerRank + 1);
		if (next != null)
			return string.Format("{0}/{1}", PlayerXP.ToString(), next.exp.ToString());
		else
            return PlayerXP.ToString();
	}

	/// <summary>
	/// Returns seconds until energy is full, or 0 when already full. If the stored tick is still
	/// ahead, only the seconds to that tick are returned. Otherwise the loop finds the first tick
	/// at or after now, and each remaining point beyond that tick adds five minutes. For example,
	/// max 50, current 47 and 120 s to the next tick gives 120 + 2 * 300 = 720.
	/// </summary>
	public int GetEnergyTimeSec()
	{
		if (CurrentEnergy >= MaxEnergy)
			return 0;

		var baseTime = TimeService.UnixTimeStampToServerTime(NextEnergyIncreaseTimestamp);

		if (baseTime >= serverTime)
		{
			return (int)((baseTime - serverTime).TotalSeconds);
		}

		int i = 0;
		while (baseTime.AddMinutes(i * GlobalConstants.dwEnergyInterval) < serverTime) i++;

		if (CurrentEnergy >= MaxEnergy)
			return 0;

		var currTime = baseTime.AddMinutes(i * GlobalConstants.dwEnergyInterval);
		var time = currTime - serverTime;
		return (int)(time.TotalSeconds + (((MaxEnergy - CurrentEnergy - 1) * 5) * 60));
	}

	/// <summary>
	/// Formats the wait until the next single energy tick as minutes:seconds, both padded to two
	/// digits. When full, it returns UI text 10622 instead. Past ticks are skipped by stepping
	/// whole intervals, the same way as GetEnergyTimeSec.
	/// </summary>
	public string GetEnergyTimeString()
	{
		if (CurrentEnergy >= MaxEnergy)
			return GameData.UITextRepository.Instance.GetText(10622);

		var baseTime = TimeService.UnixTimeStampToServerTime(NextEnergyIncreaseTimestamp);

		if (baseTime >= serverTime)
		{
			return string.Format("{0}:{1}", (baseTime - serverTime).Minutes.ToString("D2"),
                                                                   (baseTime - serverTime).Seconds.ToString("D2"));
		}

		int i = 0;
		while (baseTime.AddMinutes(i * GlobalConstants.dwEnergyInterval) < serverTime) i++;

		if (CurrentEnergy >= MaxEnergy)
			return GameData.UITextRepository.Instance.GetText(10622);

		var currTime = baseTime.AddMinutes(i * GlobalConstants.dwEnergyInterval);

		var time = currTime - serverTime;
        return string.Format("{0}:{1}", time.Minutes.ToString("D2"), time.Seconds.ToString("D2"));
    }

    public void IncreaseEnergy()
	{
		// Goes through the property setter, so a +1 below the cap raises EnergyIncreased. At the
		// cap the value does not rise and no event fires.
		CurrentEnergy = Math.Min(currentEnergy + 1, MaxEnergy);
	}

    public int CurrentTimeStamp
    {
        get
        {
            // The inverse of SyncServerTime: current server time as Unix seconds.
            return TimeService.ServerTimeToUnixTimeStamp(serverTime);
        }
    }

	/// <summary>
	/// Checks, in order: currency caps (skipped when ignoreCurrencyMax is true), equipment
	/// inventory space, common inventory space, both inventories for rune pieces, and for skins
	/// whether the skin row exists and its hero is owned. The first failure fills errorObject and
	/// returns false. A null list, or an unfinished tutorial, returns true without any checks.
	/// </summary>
	public bool CanReceiveItemList(List<CommonItemObject> itemList, bool ignoreCurrencyMax, out CommonItemObject errorObject)
	{
		errorObject = null;
		if (itemList == null)
			return true;

		// 튜토리얼 진행 중에는, 인벤토리 꽉찼을 때 처리를 서버가 해줌
		if (TutorialManager.Instance.IsTutorialCompleted() == false)
			return true;

		List<CommonItemObject> itemObjectList = null;
		int expectedAmount = 0;

		// Entries of the same currency are summed first. For example, two gold entries of 100 and
		// 50 become one gold total of 150, checked once.
		Dictionary<Assets.GameClient.Script.Base.CurrencyType, int> currencyToGet = new Dictionary<CurrencyType, int>();
		itemObjectList = itemList.FindAll(x => x.Kind == (int)ObjectKind.KIND_CURRENCY);
        if (itemObjectList.Count > 0 && !ignoreCurrencyMax)
        {
            for (int i = 0; i < itemObjectList.Count; i++)
            {
                if (currencyToGet.ContainsKey((CurrencyType)itemObjectList[i].ObjectId))
                {
                    currencyToGet[(CurrencyType)itemObjectList[i].ObjectId] += itemObjectList[i].Amount;
                }
                else
                {
                    currencyToGet.Add((CurrencyType)itemObjectList[i].ObjectId, itemObjectList[i].Amount);
                }
            }
            
            for (int i = 0; i < currencyToGet.Keys.Count; i++)
            {
                if (CanReceiveCurrency(currencyToGet.Keys.ElementAt(i),
                    currencyToGet[currencyToGet.Keys.ElementAt(i)], ignoreCurrencyMax) == false)
                {
                    errorObject = new CommonItemObject((int)ObjectKind.KIND_CURRENCY,
                        (int)currencyToGet.Keys.ElementAt(i), currencyToGet[currencyToGet.Keys.ElementAt(i)]);
                    return false;
                }
            }
        }

        itemObjectList = itemList.FindAll(x => x.Kind == (int)ObjectKind.KIND_EQUIPMENT 
                                            || x.Kind == (int)ObjectKind.KIND_EQUIPMENT);
		// The error object for inventory failures reports the first matching entry with amount
		// expectedAmount, which stays 0.
		if (itemObjectList.Count > 0 && !InvenEquipComponent.IsEquipInvenAvailable())
		{
			errorObject = new CommonItemObject((int)itemObjectList[0].Kind, itemObjectList[0].ObjectId, expectedAmount); ;
			return false;
		}

		// Kinds above KIND_EQUIPMENT plus select tickets count as common-inventory items, with
		// rune pieces excluded because they are checked separately below.
		itemObjectList = itemList.FindAll(x => (x.Kind > (int)ObjectKind.KIND_EQUIPMENT || x.Kind == (int)ObjectKind.KIND_SELECT_TICKET) 
                                            && x.Kind != (int)ObjectKind.KIND_RUNEPIECE);
		if (itemObjectList.Count > 0 && !InvenCommonItemComponent.IsCommonInvenAvailable())
		{
			errorObject = new CommonItemObject((int)itemObjectList[0].Kind, itemObjectList[0].ObjectId, expectedAmount);
			return false;
		}

        itemObjectList = itemList.FindAll(x => x.Kind == (int)ObjectKind.KIND_RUNEPIECE);
        if (itemObjectList.Count > 0)
        {
            if (!InvenCommonItemComponent.IsCommonInvenAvailable() || !InvenEquipComponent.IsEquipInvenAvailable())
            {
                errorObject = new CommonItemObject((int)itemObjectList[0].Kind, itemObjectList[0].ObjectId, expectedAmount);
                return false;
            }
        }

        itemObjectList = itemList.FindAll(x => x.Kind == (int)ObjectKind.KIND_SKIN);
        if(itemObjectList.Count > 0)
        {
            for(int i = 0; i < itemObjectList.Count; i++)
            {
                SkinClientCSV table = SkinClientRepository.Instance.Find(itemObjectList[i].ObjectId);
                if(table == null || !HeroesComponent.IsHeroExist(table.HeroId))
                {
                    errorObject = new CommonItemObject((int)itemObjectList[i].Kind, itemObjectList[i].ObjectId, 0);
                    return false;
                }
            }
        }

		return true;
	}

	/// <summary>
	/// Non-currency objects return false before the type-based check.
	/// </summary>
	public bool CanReceiveCurrency(CommonItemObject currency, bool ignoreCurrencyMax)
	{
		if (currency.Kind != (int)ObjectKind.KIND_CURRENCY)
			return false;

		return CanReceiveCurrency((CurrencyType)currency.ObjectId, currency.Amount, ignoreCurrencyMax);
	}

	/// <summary>
	/// Only the current balance is compared with a fixed cap, and the amount argument does not
	/// affect the result. For example, 999,999,998 gold passes and 999,999,999 fails. With
	/// ignoreCurrencyMax set, every listed type except CURRENCY_NONE passes.
	/// </summary>
	public bool CanReceiveCurrency(CurrencyType currencyType, int amount, bool ignoreCurrencyMax)
	{
		switch (currencyType)
		{
			case CurrencyType.CURRENCY_NONE:
				return false;
			case CurrencyType.CURRENCY_GOLD:
				return ignoreCurrencyMax || CurrentGold < 999999999;
			case CurrencyType.CURRENCY_CASH:
			case CurrencyType.CURRENCY_CASH_MAIN:
			case CurrencyType.CURRENCY_CASH_BONUS:
				return ignoreCurrencyMax || CurrentCash < 999999;
			case CurrencyType.CURRENCY_ENERGY:
				return ignoreCurrencyMax || CurrentEnergy < 999;
			case CurrencyType.CURRENCY_SOCIAL_POINT:
				return ignoreCurrencyMax || CurrentSocialPoint < 900;
			case CurrencyType.CURRENCY_TREASURE_GACHA_TICKET:
				{
					return ignoreCurrencyMax || TreasureGachaTicket < 99999;
				}
			case CurrencyType.CURRENCY_ARENA_MEDAL:
				return ignoreCurrencyMax || ArenaMedal < 999999;
			case CurrencyType.CURRENCY_MAGICSTONEPOINT:
				return ignoreCurrencyMax || MagicStonePoint < 999999999;
		}
		// 그 외의 재화는 받을 수 있음
		return true;
	}

	/// <summary>
	/// Null data and heroes the player does not own are ignored.
	/// </summary>
	public void UpdatePlayerHeroCondition(GameData.HeroData heroInfo)
	{
		if (heroInfo == null)
			return;

		var myHero = HeroesComponent.FindPlayerHero(heroInfo.Idx);
		if (myHero != null)
			myHero.SyncCondition(heroInfo);
	}

	/// <summary>
	/// Objects are keyed by the (kind, object id) pair, and a null item returns null.
	/// </summary>
	public CommonObjectTableCSV GetCommonObjectTable(CommonItemObject item)
	{
		if (item == null)
			return null;

		var pair = new System.Collections.Generic.KeyValuePair<int, int>(item.Kind, item.ObjectId);
		return Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(pair);
    }

	public CommonObjectTableCSV GetCommonObjectTable(Assets.GameClient.Script.Base.ObjectKind kind, int objectId)
	{
		return this.GetCommonObjectTable((int)kind, objectId);
	}

	/// <summary>
	/// Shared lookup used by the enum overload.
	/// </summary>
	public CommonObjectTableCSV GetCommonObjectTable(int kind, int objectId)
	{
		var pair = new System.Collections.Generic.KeyValuePair<int, int>(kind, objectId);
        return Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(pair);
    }

	/// <summary>
	/// Checks, in order: energy (with a popup and a placement request), stage existence, whether
	/// the clear rewards fit, team eligibility, and finally that the stage is open (which fails
	/// without a popup). The energy check only runs when the stage row exists.
	/// </summary>
	public bool CanExplore(int stageId)
	{
		var stageInfo = PVEStageCSVRepository.Instance.Find(stageId);
		if (stageInfo != null)
		{
			int nCanEnergy = GamePlayer.Instance.PVEComponent.GetExploreConsumeEnergy(stageInfo);
			if (nCanEnergy > GamePlayer.Instance.CurrentEnergy)
			{
                SceneManager.Instance.ShowConfirmPopup(10203, string.Empty, string.Empty, null, null);

                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughEnergyExpose);
                return false;
            }
		}

        if (stageInfo == null)
            return false;

        // 메시지 표시해줄 물품목록
        var reqObjectList = new List<CommonItemObject>();
        for (int index = 0; index < stageInfo.ClearItem.Count; index++)
        {
            // 돌발 퀘스트 카운팅을 위해 골드 항목을 삭제
            if (stageInfo.ClearItem[index].Item.Kind == (int)ObjectKind.KIND_CURRENCY
                && (CurrencyType)stageInfo.ClearItem[index].Item.ObjectId == CurrencyType.CURRENCY_GOLD) continue;

            reqObjectList.Add(stageInfo.ClearItem[index].Item);
        }

        CommonItemObject errorObject;
        // ignoreCurrencyMax is true here, so only inventory space and skin ownership can block
        // entry.
        if (CanReceiveItemList(reqObjectList, true, out errorObject) == false)
        {
            SceneManager.Instance.ShowCommonItemReceiveErrorMessage(errorObject);
            return false;
        }


        int nErrorMsg;
        string strErrorReason;
        if (CanMyExploreTeamEnter(stageInfo, out nErrorMsg, out strErrorReason) == false)
        {
            SceneManager.Instance.ShowConfirmPopup(nErrorMsg, strErrorReason, string.Empty, null, null);
            return false;
        }

        if (!PVEComponent.IsStageOpened(stageId))
        {
            return false;
        }


        return true;
    }

	/// <summary>
	/// Checks the PvE team against the area's challenge rule. The area is looked up in the regular
	/// repository first, then among event dungeons, and an unknown area or missing team fails. For
	/// HeroType, Gender and Grade, every non-null member must match. For example, allowed types {A,
	/// B} with members A, empty and C fail at C. For HeroId, one matching member is enough. Other
	/// rule types pass.
	/// </summary>
	bool CanMyExploreTeamEnter(PVEStageTable table, out int errorMsgId, out string strErrorReason)
	{
		errorMsgId = 10204;	// "출전영웅이 없습니다"
		strErrorReason = string.Empty;
		if (table == null)
			return false;

		PVEAreaTable areaTable;
		if (GameData.PVEAreaRepository.Instance.TryGetValue(table.idArea, out areaTable) == false
			&& GamePlayer.Instance.EventComponent.TryGetEventDungeon(table.idArea, false, out areaTable) == false)
		{
			return false;
		}

		// Uses the team saved for PvE matches, not the current match setting.
		Battle.Team team = TeamComponent.GetMyBattleTeam(MatchTypes.PvE);
		if (team == null)
			return false;

		switch (areaTable.ChallengeType)
		{
			case ChallengeType.HeroType:
				{
					for (int i = 0; i < team.Members.Count(); ++i)
					{
						if (team.Members.ElementAt(i) == null)
							continue;

						if (areaTable.ChallengableHeroTypes.Contains(team.Members.ElementAt(i).HeroType) == false)
							return false;
					}

					return true;
				}

			case ChallengeType.Gender:
				{
					for (int i = 0; i < team.Members.Count(); ++i)
					{
						if (team.Members.ElementAt(i) == null)
							continue;

						// A member with no hero data row fails the gender rule.
						var data = HeroDataRepository.Instance.Find(team.Members.ElementAt(i).HeroId);
						if (data != null)
						{
							if (areaTable.ChallengableGenders.Contains(data.Gender) == false)
								return false;
						}
						else
						{
							return false;
						}
					}
					return true;
				}

			case ChallengeType.Grade:
				{
					for (int i = 0; i < team.Members.Count(); ++i)
					{
						if (team.Members.ElementAt(i) == null)
							continue;

						if (areaTable.ChallengableGrades.Contains(team.Members.ElementAt(i).Grade) == false)
							return false;
					}
					return true;
				}

			case ChallengeType.HeroId:
				{
					for (int i = 0; i < team.Members.Count(); ++i)
					{
						if (team.Members.ElementAt(i) == null)
							continue;

						if (areaTable.ChallengeHeroIds.Contains(team.Members.ElementAt(i).HeroId) == true)
							return true;
					}
					errorMsgId = 10207;// "영웅('/1') 을(를) 출전시켜야 도전할 수 있습니다"
					var heroCSVRow = areaTable.ChallengeHeroIds.Count > 0 ? HeroClientCSVRepository.Instance.Find(areaTable.ChallengeHeroIds[0]) : null;
					strErrorReason = heroCSVRow != null ? heroCSVRow.localname : "?";
					return false;
				}
		}
		return true;
	}

	/// <summary>
	/// An area is hidden when it has no row, is flagged blind, or the server time lies outside its
	/// open window. A server time exactly equal to openStart or openEnd counts as open.
	/// </summary>
	public bool IsAreaBlind(int idArea)
	{
		var areaTable = GameData.PVEAreaRepository.Instance.Find(idArea);
		if (areaTable != null)
		{
			if (areaTable.isBlind == true)
				return true;

			if (serverTime < areaTable.openStart || serverTime > areaTable.openEnd)
				return true;
		}
		else
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// True when the relevant balance is at least the amount. Event currencies are read from
	/// EventComponent, and types not listed return false.
	/// </summary>
	public bool CheckMyCurrency(CurrencyType type, int amount)
	{
		switch (type)
		{
			case CurrencyType.CURRENCY_CASH:
				return CurrentCash >= amount;
			case CurrencyType.CURRENCY_GOLD:
				return CurrentGold >= amount;
			case CurrencyType.CURRENCY_ENERGY:
				return CurrentEnergy >= amount;
			case CurrencyType.CURRENCY_SOCIAL_POINT:
				return CurrentSocialPoint >= amount;
			case CurrencyType.CURRENCY_TREASURE_GACHA_TICKET:
				return TreasureGachaTicket >= amount;
			case CurrencyType.CURRENCY_RESEARCH_POINT:
				return ResearchPoint >= amount;
			case CurrencyType.CURRENCY_ARENA_MEDAL:
				return ArenaMedal >= amount;
			case CurrencyType.CURRENCY_MAGICSTONEPOINT:
				return MagicStonePoint >= amount;
            case CurrencyType.CURRENCY_SKINPOINT:
                return SkinPoint >= amount;
			case CurrencyType.CURRENCY_EVENT_1:
				return EventComponent.GetCurrentMarathonEventCurrencyAmount(CurrencyType.CURRENCY_EVENT_1) >= amount;
			case CurrencyType.CURRENCY_EVENT_2:
				return EventComponent.GetCurrentMarathonEventCurrencyAmount(CurrencyType.CURRENCY_EVENT_2) >= amount;
			case CurrencyType.CURRENCY_EVENT_3:
				return EventComponent.GetCurrentMarathonEventCurrencyAmount(CurrencyType.CURRENCY_EVENT_3) >= amount;
			default:
				return false;
		}
	}

	/// <summary>
	/// A null or empty list does nothing. Otherwise the bottom-menu refresh message is sent once
	/// before processing, and each object is handled by its container. The source argument selects
	/// the hero tracking label (1 counts as a purchase) and the chat announcement used for
	/// high-grade equipment.
	/// </summary>
	public void SyncCommonObjects(List<CommonObjectInfo> objectList, int source = 0)
	{
		if (objectList == null || objectList.Count < 1)
			return;

		MessagingSystem.Instance.TriggerMessage(new RefreshMainBottomNotiMessage());
		for (int i = 0; i < objectList.Count; i++)
		{
			ContainerType container = (ContainerType)objectList[i].Container;

			switch (container)
			{
				case Assets.GameClient.Script.Base.ContainerType.CONTAINER_HERO:
					{
						// Heroes whose default grade is 5 or higher are announced in chat. A hero
						// with no table row skips only the announcement, and the mission and
						// tracking steps still run.
						var heroTable = HeroClientCSVRepository.Instance.Find(objectList[i].ObjectId);
						if(heroTable!=null)
						{
							if(heroTable.default_grade >= 5)
								IrcChatManager.Instance.SendHeroGet(objectList[i].ObjectId, heroTable.default_grade);
						}
						
						// 둘러보기 이벤트 - 모든 영웅 획득하기 갱신 신호
						SendManager.SendMissionList();
						GamePlayer.Instance.MissionComponent.InitNewHeroMissions(objectList[i].Idx);

						string trackString = "{0};{1};{2}";
						string source_track_type = source == 1 ? "구매" : "보상";
						string trackStr = string.Format(trackString, source_track_type, "C_" + objectList[i].ObjectId.ToString(), TapjoyManager.GetCommonInfoString(false));
						TapjoyManager.TrackHeroEvent(trackStr);
						TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.AfterGetHero);
					}
					break;

				case Assets.GameClient.Script.Base.ContainerType.CONTAINER_INVENTORY:
					break;

				case Assets.GameClient.Script.Base.ContainerType.CONTAINER_EQUIPMENT:
					// For equipment the object's Amount is read as the enchant count, not a
					// quantity.
					PlayerEquipItem newEquipItem = new PlayerEquipItem(objectList[i].Idx, objectList[i].ObjectId);
					newEquipItem.EnchantCount = objectList[i].Amount;

					if ((int)newEquipItem.Grade >= 5) // 획득 아이템이 5성 이상
					{
						switch (source)
						{
							case 0: // 일반 출처
								IrcChatManager.Instance.SendItemGet(objectList[i].ObjectId);
								break;
							case 1: // 가챠 출처
								IrcChatManager.Instance.SendItemGetByGacha(objectList[i].ObjectId);
								break;
							case 2: // 레이드 출처
								IrcChatManager.Instance.SendItemGetByRaid(objectList[i].ObjectId);
								break;
							case 3: // 대장간 출처 (현재는 승급에서만 쓰임)
								IrcChatManager.Instance.SendItemGetByElevation(objectList[i].ObjectId);
								break;
							default:
								break;
						}
					}

					InvenEquipComponent.AddEquipment(objectList[i].Idx, newEquipItem, true);
					break;

				case Assets.GameClient.Script.Base.ContainerType.CONTAINER_POSTBOX:
					Debug.LogWarning("There must be no CONTAINER_POSTBOX type");
					break;

				case Assets.GameClient.Script.Base.ContainerType.CONTAINER_STRATEGYCARD:
					StrategyCardComponent.AddCard(objectList[i].ObjectId);
					break;
				// Skins are added by their own index and object id.
				case ContainerType.CONTAINER_SKIN:
					HeroesComponent.AddHeroSkin(objectList[i].Idx, objectList[i].ObjectId);
					break;
				case ContainerType.CONTAINER_ETC:
					// Only rune pieces are tracked in this container, and other ETC objects are
					// ignored.
					if (objectList[i].Kind == (int)ObjectKind.KIND_RUNEPIECE)
					{
						TapjoyManager.TrackRuneEvent("획득;" + TapjoyManager.GetCommonInfoString(false));
					}
					break;
			}
		}
	}


	#region Client Data Handling
	private string GetClientDataFileName()
    {
        // One file per player name under persistentDataPath, so players on the same device keep
        // separate flags.
        return Path.Combine(Application.persistentDataPath, Instance.PlayerName + ".txt");
    }

    /// <summary>
    /// Rewrites the whole file as one "key|value" line per entry. Keys and values must not contain
    /// '|' or line breaks, because LoadClientData splits on '|' and keeps only the first two
    /// pieces. For example, "a|b|c" reloads as key "a" with value "b".
    /// </summary>
    public void SaveClientData()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (var pair in Instance.m_cClientStringData)
        {
            builder.Append(pair.Key);
            builder.Append("|");
            builder.Append(pair.Value);
            builder.Append("\n");
        }

        File.WriteAllText(GetClientDataFileName(), builder.ToString());
    }

    /// <summary>
    /// Clears the dictionary before reading, so a missing file leaves no flags. Lines are trimmed,
    /// blank lines are skipped, and lines without a '|' are dropped.
    /// </summary>
    public void LoadClientData()
    {
        m_cClientStringData.Clear();

        var file = GetClientDataFileName();
        if (File.Exists(file))
        {
            var textFile = File.ReadAllLines(file);
            for (int i = 0; i < textFile.Length; ++i)
            {
                if (string.IsNullOrEmpty(textFile[i].Trim()))
                    continue;

                var line = textFile[i].Trim().Split(new char[] { '|' });
                if (line.Length > 1)
                {
                    m_cClientStringData.Add(line[0], line[1]);
                }
            }
        }
    }

    /// <summary>
    /// A missing key returns an empty string, so callers cannot tell "absent" from "stored empty".
    /// </summary>
    public string GetClientStringData(string strCategory)
    {
        if (m_cClientStringData.ContainsKey(strCategory))
        {
            return m_cClientStringData[strCategory];
        }
        return string.Empty;
    }

    /// <summary>
    /// Saving rewrites the whole file on every call. Pass saveFile false to batch several changes
    /// before one SaveClientData.
    /// </summary>
    public void SetClientStringData(string strCategory, string strData, bool saveFile = true)
    {
        if (m_cClientStringData.ContainsKey(strCategory))
            m_cClientStringData[strCategory] = strData;
        else
            m_cClientStringData.Add(strCategory, strData);
        if (saveFile)
            GamePlayer.Instance.SaveClientData();
    }

    /// <summary>
    /// Only updates memory. The file changes at the next save.
    /// </summary>
    public void RemoveClientStringData(string strCategory)
    {
        if (m_cClientStringData.ContainsKey(strCategory))
            m_cClientStringData.Remove(strCategory);
    }

    public void RemoveEquipIndex(int index)
    {
        RemoveClientStringData(string.Format("equip_{0}", index));
    }

    /// <summary>
    /// "C" marks an equipment item as seen.
    /// </summary>
    public void SetEquipChecked(int index)
    {
        SetClientStringData(string.Format("equip_{0}", index), "C", true);
    }

    /// <summary>
    /// An item counts as new when it has no flag or its flag is "N", so it stays new until
    /// SetEquipChecked stores "C".
    /// </summary>
    public bool IsEquipNew(int index)
    {
        return string.IsNullOrEmpty(GetClientStringData(string.Format("equip_{0}", index))) ||
            GetClientStringData(string.Format("equip_{0}", index)) == "N";
    }

    /// <summary>
    /// Drops equipment flags whose item index is no longer in the inventory. Keys are collected
    /// first because a dictionary cannot be modified while it is being enumerated. Substring(6)
    /// skips the six characters of "equip_". The removal is not saved here.
    /// </summary>
    public void SyncEquipIndexes()
    {
        var remove_list = new List<string>();
        foreach (var key in m_cClientStringData.Keys)
        {
            if (key.StartsWith("equip_"))
            {
                var index = int.Parse(key.Substring(6));
                if (InvenEquipComponent.Find(index) == null)
                {
                    remove_list.Add(key);
                }
            }
        }

        foreach (var item in remove_list)
        {
            RemoveClientStringData(item);
        }
    }

    public void SaveEventTodayCheck(int idEvent)
    {
        // Stores "C" under "event_<id>" and saves immediately. IsEventTodayChecked looks for that
        // exact value.
        SetClientStringData(string.Format("event_{0}", idEvent), "C", true);
    }

    public bool IsEventTodayChecked(int idEvent)
    {
        return GetClientStringData(string.Format("event_{0}", idEvent)) == "C";
    }

	#endregion

	#region SkillPreset
	/// <summary>
	/// Plain state for the skill preset screens, with no logic attached in this class.
	/// </summary>
	public bool SkillPresetIsCollectionPopupOpen { get; set; }
	public int SkillPresetCasterHeroId { get; set; }
	public int SkillPresetCasterSkinId { get; set; }

	public SkillSlots SkillPresetCastingSkill { get; set; }

	#endregion


	/// <summary>
	/// Forwards the day change to the mission and PvE components.
	/// </summary>
	public void OnDayChanged()
	{
		this.MissionComponent.OnDayChanged();
		this.PVEComponent.OnDayChanged();
	}

	public void OnWeekChanged()
	{
		this.MissionComponent.OnWeekChanged();
	}

	public void OnLogout()
	{
		// InitGamePlayer runs first, then the flags are cleared only in memory (the file stays)
		// and the PvE card deck is dropped.
		this.InitGamePlayer();
		this.m_cClientStringData.Clear();
		this.ClearCardDecks();
	}

	public bool IsCardAvailablePvE(int cardId)
	{
		return StrategyCardComponent.IsCardUnlocked(cardId);
	}

	/// <summary>
	/// A card is available when at least one use remains for it in the tournament.
	/// </summary>
	public bool IsCardAvailableTournament(int cardId)
	{
		return this.AvailableUseCountForTournament(cardId) > 0;
	}

	public bool IsCardAvailableLeague(int cardId, int day, int hour, int setNo)
	{
		return AvailableUseCountForLeague(cardId, day, hour, setNo) > 0;
	}

	/// <summary>
	/// Returns 0 for id 0 or a locked card, and int.MaxValue for PvE cards, treated as unlimited.
	/// Other cards return weekly uses minus uses so far, for example 3 - 1 = 2. A card without an
	/// info row returns 0.
	/// </summary>
	public int AvailableUseCount(int cardId)
	{
		if(cardId == 0)
			return 0;

		if (!StrategyCardComponent.IsCardUnlocked(cardId))
			return 0;

		if(StrategyCardComponent.IsPvECard(cardId))
			return int.MaxValue;

		StrategyCardInfoCSV strategyInfoCsv = A.CS_StrategyCardInfoCsvRepositories.instance.Find(cardId);
		if(strategyInfoCsv !=null)
			return strategyInfoCsv.WeeklyUseCount - StrategyCardComponent.CardUseCount(cardId);
		return 0;
	}

	/// <summary>
	/// If the card is already among the player's registered tournament cards, one extra use is
	/// counted. For example, 3 weekly uses with all 3 used gives 0, or 1 when registered.
	/// int.MaxValue is left alone because adding 1 would wrap to int.MinValue.
	/// </summary>
	public int AvailableUseCountForTournament(int cardId)
	{
		if (cardId == 0)
			return 0;

		if (!StrategyCardComponent.IsCardUnlocked(cardId))
			return 0;

		int availableUseCount = AvailableUseCount(cardId);
		TournamentSchedulePlayerInfoExtended myInfo = Instance.TournamentComponent.GetMyPlayerInfo();
		if (myInfo != null && myInfo.StrategyCard.Contains(cardId))
		{
			if(availableUseCount != int.MaxValue)
				++availableUseCount;
			return availableUseCount;
		}
		return availableUseCount;
	}

	/// <summary>
	/// Same rule as the tournament version, using the league set for the given day, hour and set
	/// number.
	/// </summary>
	public int AvailableUseCountForLeague(int cardId, int day, int hour, int setNo)
	{
		if (cardId == 0)
			return 0;

		if (!StrategyCardComponent.IsCardUnlocked(cardId))
			return 0;

		int availableUseCount = AvailableUseCount(cardId);
		LeagueSet setInfo = LeagueComponent.GetSetInfo(day, hour, setNo);

		if (setInfo != (LeagueSet)null && setInfo.ContainsCard(cardId))
		{
			if (availableUseCount != int.MaxValue)
				++availableUseCount;
			return availableUseCount;
		}

		return availableUseCount;
	}

	/// <summary>
	/// Applies an equipment change locally. If the slot already holds itemIndex, nothing changes.
	/// Otherwise the previous item is marked as worn by hero 0 (no one), and then either the slot
	/// is emptied (itemIndex 0) or the new item is marked as worn by this hero and equipped. An
	/// unknown hero is ignored.
	/// </summary>
	public void SetPlayerHeroEquip(int heroIndex, VALMEBEX.GameLogic.Items.ItemSlot equipSlot, int itemIndex)
	{
		PlayerHero hero;
		if (HeroesComponent.TryGetPlayerHero(heroIndex, out hero))
		{
			int equippedItemIndex = hero.FindItemIndex(equipSlot);
			if (equippedItemIndex != itemIndex)
			{
				if (equippedItemIndex != 0)
				{
					InvenEquipComponent.SetEquipmentEquipped(equippedItemIndex, 0);
				}
				if (itemIndex == 0)
				{
					hero.UnequipItem(equipSlot);
				}
				else
				{
					InvenEquipComponent.SetEquipmentEquipped(itemIndex, heroIndex);
					hero.EquipItem(itemIndex);
				}
			}
		}
	}

	/// <summary>
	/// Compares by item id, not inventory index, so any copy of the same item counts.
	/// </summary>
	public bool IsHeroEquippedItem(int heroIndex, int itemId)
	{
		PlayerHero hero;
		if (HeroesComponent.TryGetPlayerHero(heroIndex, out hero))
		{
			return hero.HasItemId(itemId);
		}
		return false;
	}

	/// <summary>
	/// Returns (inventory index, item) for the slot, or (0, null) when the slot is empty or its
	/// index is not in the equipment inventory.
	/// </summary>
	public static KeyValuePair<int, PlayerEquipItem> GetCurrentEquipedItem(PlayerHero cHero, VALMEBEX.GameLogic.Items.ItemSlot slot)
	{
		int nCurIndex = cHero.FindItemIndex(slot);
		if (nCurIndex != 0)
		{
			PlayerEquipItem cPlayerEquipItem = null;
			Instance.InvenEquipComponent.TryGetPlayerEquipItem(nCurIndex, out cPlayerEquipItem);
			if (cPlayerEquipItem != null)
			{
				return new KeyValuePair<int, PlayerEquipItem>(cPlayerEquipItem.ItemIndex, cPlayerEquipItem);
			}
		}

		return new KeyValuePair<int, PlayerEquipItem>(0, null);
	}

	public static int GetMostRecommendedItemIdx(Dictionary<int, PlayerEquipItem> candidates, VALMEBEX.GameLogic.Items.ItemSlot slot,
												SortingService.RecommendationPriority priority, int heroId, IEnumerable<KeyValuePair<VALMEBEX.GameLogic.Items.ItemSlot, int>> equippedItemIds)
	{
		// 기본공격이 목적이 아니지만 기본공격이 좋아서 선출된 영웅을
		// 기본공격 목적으로 사용하려는 경우 무기 후보에서 제외.

		var removeTargetIdx = new List<int>();
		// Changes the caller's dictionary: non-armor candidates that SortingService rejects for
		// this hero are removed. Candidates with no item data are kept.
		foreach (var iter in candidates)
		{
			var item = ItemDataRepository.Instance.Find(iter.Value.ItemId);
			if (item == null)
				continue;

			if (item.IsArmor == false && SortingService.IsDefaultAttackStatGoodForHero(item, heroId) == false)
			{
				removeTargetIdx.Add(iter.Key);
			}
		}

		foreach (var idx in removeTargetIdx)
			candidates.Remove(idx);

		if (candidates.Count == 0)
			return 0;

		// Sorting runs on a list copy, and the first key after sorting is the pick. An empty
		// candidate set returns 0.
		var forSort = candidates.ToList();
		SortingService.SortItemByRecommendation(forSort, slot, priority, heroId, equippedItemIds);
		return forSort.First().Key;
	}

	/// <summary>
	/// The best item for a hero's slot among the free items of that slot and the one it wears.
	/// </summary>
	public static int GetMostRecommendedItemIdx(PlayerHero hero, VALMEBEX.GameLogic.Items.ItemSlot slot)
	{
		// The currently worn item is merged into the candidates under its own index, so it
		// competes with the free items. Recommendation runs with no priority and an empty
		// equipped-item list.
		var candidates = Instance.InvenEquipComponent.GetEquips(slot, false, false, true);
		KeyValuePair<int, PlayerEquipItem> equipped = GetCurrentEquipedItem(hero, slot);
		if (equipped.Key != 0)
		{
			candidates[equipped.Key] = equipped.Value;
		}

		return GetMostRecommendedItemIdx(candidates, slot, SortingService.RecommendationPriority.None, hero.HeroId, new List<KeyValuePair<VALMEBEX.GameLogic.Items.ItemSlot, int>>());
	}

	/// <summary>
	/// Sort and filter choices for the reserve-hero list, held here as plain state.
	/// </summary>
	public TargetPriority ReserveHeroesSortPriority { get; set; }

	public PriorityOrder ReserveHeroesSortOrder { get; set; }

	public HeroTypes ReserveHeroesHeroType { get; set; }

	/// <summary>
	/// MatchTypes.None returns null rather than an empty dictionary. Otherwise it returns every
	/// owned hero not in that match type's team, keyed by hero index.
	/// </summary>
	public Dictionary<int, PlayerHero> GetHeroesNotInTeam(MatchTypes type)
	{
		if (type == MatchTypes.None)
			return null;

		var play = new Dictionary<int, PlayerHero>();
		foreach (var idx in GamePlayer.Instance.HeroesComponent.HeroIndexList)
		{
			if (TeamComponent.IsHeroInTeam(type, idx))
				continue;

			PlayerHero hero = null;
			if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(idx, out hero))
				play.Add(idx, hero);
		}
		return play;
	}

	public int GetBattlePower(int heroIndex)
	{
		return GetBattlePower(MatchTypes.None, heroIndex);
	}

	/// <summary>
	/// Prefers the team's stored battle power, then for arena the arena team's value, then the
	/// hero's own total. An unknown hero gives 0. The single-argument overload passes
	/// MatchTypes.None, so the arena branch never applies to it.
	/// </summary>
	public int GetBattlePower(MatchTypes matchType, int heroIndex)
	{
		int totalPower = 0;
		int query;

		if (TeamComponent.TryGetBattlePower(matchType, heroIndex, out totalPower))
			return totalPower;
		else if (matchType == MatchTypes.Arena && ArenaComponent.IsInArenaTeam(heroIndex, out query))
			return ArenaComponent.GetHeroBattlePower(heroIndex);

		PlayerHero hero = HeroesComponent.FindPlayerHero(heroIndex);
		if (hero != null)
			return hero.BattlePowerTotal;
		return 0;
	}

	/// <summary>
	/// Builds a battle hero for each index in order, including whatever GetBattleHero returns for
	/// unknown indexes, and passes the list to TeamComponent for the given match type.
	/// </summary>
	public void AddPlayers(MatchTypes matchType, IList<int> indexList)
	{
		List<Battle.Hero2> toEnemy = new List<Battle.Hero2>();
		for (int i = 0; i < indexList.Count; ++i)
		{
			Battle.Hero2 heroInfo = HeroesComponent.GetBattleHero(indexList[i]);
			toEnemy.Add(heroInfo);
		}

		TeamComponent.AddPlayers(matchType, toEnemy);
	}
	#region Singleton Instance
	/// <summary>
	/// The empty static constructor makes the runtime create the instance when Nested is first
	/// used, that is, on the first read of GamePlayer.Instance, and type initialization runs only
	/// once even across threads.
	/// </summary>
	class Nested
	{
		static Nested() { }
		internal static readonly GamePlayer instance = new GamePlayer();
	}
	#endregion Singleton Instance
}
