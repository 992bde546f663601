using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The league jobs run as a user runs them: the player with piped commands against the game server stand-in, whose
// account_league.json account is in a league against the stand-in's own teams (its first match played an hour before).
[Collection("player")]
public class LeagueTests
{
	// today's tab of the league schedule (the server's days are Korean time's): the next match is today
	private static readonly string Today = DateTime.UtcNow.AddHours(9).DayOfWeek.ToString().Substring(0, 3);
	// the day of the played match (an hour before the first league request)
	private static readonly string PlayedDay = DateTime.UtcNow.AddHours(8).DayOfWeek.ToString().Substring(0, 3);

	// the unit of today's tab that holds a match (its hour on its day): from 00:00 to 01:00 server time the played match stands on
	// yesterday's tab, and today's units start one earlier
	private static string TodaysUnit(int match)
	{
		return "MatchUnit_" + (Today == PlayedDay ? match : match - 1);
	}

	private static string Label(string screen, string path)
	{
		Match m = Regex.Match(screen, Regex.Escape(path) + ": label \"([^\"]*)\"");
		Assert.True(m.Success, path + " not on the screen:\n" + screen);
		return m.Groups[1].Value;
	}

	[Fact]
	public void ThePlayedSetShowsItsAnalysisItsReplayRunsToTheResultAndTheNextSetTakesAStrategyAndACard()
	{
		string output = LoginTests.Run("account_league.json", LoginTests.FromLobby(
			"tap Menus/League", "wait 5", "tap Tabs/Tab_CurrentMatch", "tap Tabs/Tab_LeagueSchedule", "wait 2", "screen",
			"tap MatchUnit_1/Set1", "wait 3", "screen",
			"tap Panel_CombatAnalysisPVP/Buttons/ButtonReplay", "wait 10", "screen", "wait 150", "tap SceneEndingUIRoot/TouchUI", "wait 30", "screen",
			"tap LeagueStageResult/ButtonExit", "wait 5", "scene",
			"tap Tabs/Tab_CurrentMatch", "tap Tabs/Tab_LeagueSchedule", "wait 2", "tap Days/" + Today + "/Normal", "tap NextMatchUnit/SetInteraction", "wait 3", "tap TeamComparePanel/GuideButtonObj", "screen",
			"tap tactics/Aggressive", "tap CardStatusUI/Slot1", "wait 1", "tap StrategyCard_1", "tap ButtonClose", "tap TeamComparePanel/ButtonBack", "wait 3",
			"tap NextMatchUnit/SetInteraction", "wait 3", "screen", "tap TeamComparePanel/ButtonBack", "wait 3",
			"tap " + TodaysUnit(3) + "/Set1", "wait 3", "screen", "tap TeamComparePanel/ButtonBack", "wait 3", "tap Tabs/Tab_LeagueStanding", "wait 2", "tap RankingTooltipArea", "screen",
			"tap Tabs/Tab_LeagueSchedule", "wait 2", "tap Days/" + PlayedDay + "/Normal", "tap MatchUnit_1/VsMatchRecordButton", "wait 3", "screen",
			"tap GameScoreUI/Sets/Match1/Button", "wait 3", "screen"));

		// the schedule: the played match against the stand-in's first team
		string schedule = LoginTests.Screen(output, 1);
		Assert.StartsWith("SceneLeagueNew", schedule);
		Assert.Equal("Vanguard", Label(schedule, "MatchUnit_1/OpponentName"));
		Assert.Equal("Not checked", Label(schedule, "MatchUnit_1/Set1/MatchResult"));
		Assert.Equal("Bronze League Season 1", Label(schedule, "LeagueInfo/LeagueGradeAndSeason"));
		// the set's summary gives its gold (a won set 100, a lost one 30) and, watched within two hours, the match's latest reward
		// (LeagueGradeCSV: 50 bluestones); it opens its combat analysis
		string analysis = LoginTests.Screen(output, 2);
		string gold = Label(analysis, "Panel_CombatAnalysisPVP/CommonInfo/RewardGold");
		Assert.Contains(gold, new[] { "100", "30" });
		Assert.Equal("2,550", Label(LoginTests.Screen(output, 8), "Panel_AccountResource(Clone)/cash"));
		Assert.Equal(gold, Label(analysis, "MatchUnit_1/Set1/ResultGold"));
		Assert.Equal("Vanguard", Label(analysis, "CombatAnalysisTeam_Right/TeamName"));
		// the replay is the server's set, played again by the battle library to the same result; its header names the league and the match's week day
		Assert.StartsWith("SceneBattleLeague", LoginTests.Screen(output, 3));
		Assert.Matches("GameInfo: label \"Bronze League, [A-Z][a-z]+day match 1\"", LoginTests.Screen(output, 3));
		string result = LoginTests.Screen(output, 4);
		Assert.Equal(gold, Label(result, "LeagueStageResult/TotalText"));
		Assert.Equal(Label(analysis, "TimeHpGraph_Small/TimeHpGraph/TimeLabel"), Label(result, "UI Root/UI_GameTime"));
		Assert.StartsWith("SceneLeagueNew", LoginTests.Screen(output, 5));
		// the next match's first set: its team comparison (the account's team against the stand-in's second team), defensive;
		// closed as aggressive with a card, the strategy is saved and the set opens again so
		string compare = LoginTests.Screen(output, 6);
		Assert.Equal("Tester", Label(compare, "TeamComparePanel/MyTeam/teamName"));
		Assert.Equal("Arcane", Label(compare, "TeamComparePanel/EnemyTeam/teamName"));
		Assert.Contains("TeamComparePanel/tactics/Defensive: toggle True", compare);
		// its guide button opens the guide's balloon with a tip
		Assert.Matches("GuideParentTr/CombatGuidePopup\\(Clone\\)/DescText: label \"[^\"]+\"", compare);
		string saved = LoginTests.Screen(output, 7);
		Assert.Contains("TeamComparePanel/tactics/Aggressive: toggle True", saved);
		// with the card picked for its first slot from the card list (the account's two cards)
		Assert.Contains("TeamComparePanel/cardSelect/CardStatusUI/Slot1/StrategyCard_1/CardName: label \"Rally\"", saved);
		// another set (the third match's first, not made aggressive): its panel, set up before it shows, has Defensive alone on
		string other = LoginTests.Screen(output, 8);
		Assert.Contains("TeamComparePanel/tactics/Defensive: toggle True", other);
		Assert.Contains("TeamComparePanel/tactics/Aggressive: toggle False", other);
		// the standing: the four teams ranked by their matches won, the played match's winner first
		string standing = LoginTests.Screen(output, 9);
		Assert.Equal(4, Regex.Matches(standing, "RankUnitUIPrefab\\(Clone\\)/TeamName: label \"[A-Za-z]+\"").Count);
		Assert.Contains(Label(standing, "RankUnitUIPrefab(Clone)/TeamName"), new[] { "Tester", "Vanguard" });
		// each team's battle power as the team comparison rates it
		Assert.Equal(Label(compare, "TeamComparePanel/MyTeam/TeamPower"), Regex.Match(standing, "TeamName: label \"Tester\"\n(?:.*\n)*?.*/Battlepower: label \"([^\"]*)\"").Groups[1].Value);
		Assert.Contains("RankUnitUIPrefab(Clone)/Battlepower: label \"" + Label(compare, "TeamComparePanel/EnemyTeam/TeamPower") + "\"", standing);
		// its tooltip area shows the promotion condition (LeagueGradeCSV: the next grade, the rank and team power it asks)
		Assert.StartsWith("Raise your team power to go up to Silver League.", Label(standing, "RankingTooltip/text"));
		// the game score against the first team: its match's first set (LeagueBonusInfo), as long as the replay
		string score = LoginTests.Screen(output, 10);
		Assert.Equal("Vanguard", Label(score, "GameScoreUI/EnemyName"));
		Assert.Equal(Label(analysis, "TimeHpGraph_Small/TimeHpGraph/TimeLabel"), Label(score, "GameScoreUI/Sets/Match1/BattleDuration"));
		// its button opens the set's analysis again
		Assert.Equal(gold, Label(LoginTests.Screen(output, 11), "Panel_CombatAnalysisPVP/CommonInfo/RewardGold"));
	}

	[Fact]
	public void AnAccountOnTheLeagueQuestAppliesFromTheLobbyAndItsLeagueScreenShowsTheLeague()
	{
		// account_join.json: outside a league, on the guide quest that opens it
		string output = LoginTests.Run("account_join.json", LoginTests.FromLobby("tap Menus/League", "wait 2", "screen", "tap LeagueApplicationPopup/ButtonApply", "wait 8", "screen",
			"tap Menus/League", "wait 8", "tap Tabs/Tab_LeagueSchedule", "wait 2", "tap Tabs/Tab_LeagueStanding", "wait 3", "screen", "tap RankUnitUIPrefab(Clone)#2", "wait 3", "screen"));

		// the lobby's League menu opens the application to the beginners' league; applying joins it and does the quest
		Assert.Equal("Bronze League", Label(LoginTests.Screen(output, 1), "LeagueApplicationPopup/LeagueName"));
		Assert.Equal("Quest complete: Guide: the league", Label(LoginTests.Screen(output, 2), "QuestCompletePopup/QuestCompleteLabel"));
		// the menu now opens the league: its standing of the account's team and the stand-in's three (turned on from another tab: on a
		// Sunday, server time, the league opens on its standing, built before the league's reply)
		string standing = LoginTests.Screen(output, 3);
		Assert.StartsWith("SceneLeagueNew", standing);
		Assert.Equal(4, Regex.Matches(standing, "RankUnitUIPrefab\\(Clone\\)/TeamName: label \"[A-Za-z]+\"").Count);
		Assert.Contains("RankUnitUIPrefab(Clone)/TeamName: label \"Tester\"", standing);
		// another team's row (the second) opens the team comparison against it
		Assert.Equal(Regex.Matches(standing, "RankUnitUIPrefab\\(Clone\\)/TeamName: label \"([A-Za-z]+)\"")[1].Groups[1].Value, Label(LoginTests.Screen(output, 4), "TeamComparePanel/EnemyTeam/teamName"));
	}

	[Fact]
	public void TheStatisticsTabShowsTheLeaguesBestHeroesTheAccountsHeroesAHerosDetailAndItsTeamFromThePlayedSets()
	{
		string output = LoginTests.Run("account_league.json", LoginTests.FromLobby("tap Menus/League", "wait 5", "tap Tabs/Tab_LeagueStatistics", "wait 3", "screen",
			"tap Tab_TeamStatistics", "wait 1", "screen", "tap Tab_SeasonStatistics", "wait 1", "screen", "tap Tab_HeroStatistics", "wait 1",
			"tap HeroStatisticsUnitPrefab(Clone)", "wait 3", "screen", "tap StatisticsTabs/Tab_LeagueStatistics", "tap Kill/More", "wait 3", "screen"));

		// the server stand-in's statistics of the played match's three sets: the league's best three heroes of each category
		string screen = LoginTests.Screen(output, 1);
		Assert.Equal("Most kills", Label(screen, "Panel_LeagueStatistics/Kill/StatisticsName"));
		Assert.Contains(Label(screen, "Panel_LeagueStatistics/Kill/Ranking/Rank1/PlayerName"), new[] { "Tester", "Vanguard" });
		Assert.Contains(Label(screen, "Panel_LeagueStatistics/Heal/Ranking/Rank3/PlayerName"), new[] { "Tester", "Vanguard" });
		// its tabs: the team played one match, won or lost
		string team = LoginTests.Screen(output, 2);
		Assert.Equal("1", Label(team, "Panel_TeamStatistics/Matches/value"));
		Assert.Equal(1, int.Parse(Label(team, "Panel_TeamStatistics/Wins/value")) + int.Parse(Label(team, "Panel_TeamStatistics/Losses/value")));
		// the season (StatSeason): its league and the match's result, and the grade's most valuable hero (the account's best killer)
		string season = LoginTests.Screen(output, 3);
		Assert.Equal("Bronze League", Label(season, "Panel_SeasonStatistics/Seasons/Season1/league"));
		Assert.Matches("^[01] W [01] L$", Label(season, "Panel_SeasonStatistics/Seasons/Season1/result"));
		Assert.NotEqual("", Label(season, "Panel_SeasonStatistics/Mvp/Bronze/HeroName"));
		// each of the account's four heroes played the three sets; a hero's detail (StatHeroDetail): the three sets it joined, the latest of them last
		string detail = LoginTests.Screen(output, 4);
		Assert.Equal(4, Regex.Matches(detail, "HeroStatisticsUnitPrefab\\(Clone\\)/SetCount: label \"3\"").Count);
		Assert.Equal("3times", Label(detail, "DetailPopup/CurrentSeason/SetJoin"));
		Assert.Equal("Joined", Label(detail, "DetailPopup/Recent/Set5/Joined"));
		// the kill category's whole ranking (StatLeagueCategory): the eight heroes of the played match, the best first
		string category = LoginTests.Screen(output, 5);
		Assert.Equal(Label(screen, "Panel_LeagueStatistics/Kill/Ranking/Rank1/StatValue"), Label(category, "StatLeagueTopPopup/Rows/Row1/StatValue"));
		Assert.Equal(8, Regex.Matches(category, "StatLeagueTopPopup/Rows/Row[0-9]+/HeroName: label \"[A-Za-z]+\"").Count);
		// its title and note (30068 and GlobalConstants' 30101, which the stage enemy team names no longer take)
		Assert.Equal("Most kills: top 50", Label(category, "StatLeagueTopPopup/Title"));
		Assert.Equal("The heroes who killed the most enemies.", Label(category, "StatLeagueTopPopup/TitleDesc"));
	}

	[Fact]
	public void AfterTheSeasonTheStatisticsOfferTheAccountsTopPlacesRewardsEachTakenOnce()
	{
		// account_season.json: account_league.json's league with its season over, its matches all played
		string output = LoginTests.Run("account_season.json", LoginTests.FromLobby("tap Menus/League", "wait 5", "tap Tabs/Tab_LeagueStatistics", "wait 3", "screen",
			"tap Kill/RewardObjects/ButtonReceive", "wait 3", "screen"));

		// the account's heroes played nine sets, the others three: the kill category's first place is the account's, with its reward
		// (LeagueRewardCSV) for each of its places in the top three
		string offered = LoginTests.Screen(output, 1);
		Assert.StartsWith("Most kills: rank 1", Label(offered, "Panel_LeagueStatistics/Kill/RewardObjects/RewardTitle"));
		int reward = Regex.Matches(offered, "Kill/RewardObjects/RewardUI/Items/item_2_2_[0-9]+/Count: label \"([0-9]+)\"").Sum(m => int.Parse(m.Groups[1].Value));
		Assert.True(reward >= 30);
		// taken: the bluestones, and the category shows its ranking again while the others still offer theirs
		string taken = LoginTests.Screen(output, 2);
		Assert.Equal("The reward is received.", Label(taken, "MsgPopupPanel/PopupMessage"));
		Assert.Equal(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0}", 2500 + reward), Label(taken, "Panel_AccountResource(Clone)/cash"));
		Assert.DoesNotContain("Kill/RewardObjects", taken);
		Assert.Contains("Panel_LeagueStatistics/Kill/Ranking/Rank1/PlayerName: label \"Tester\"", taken);
		Assert.Contains("Panel_LeagueStatistics/Attack/RewardObjects/ButtonReceive: button", taken);
	}

	[Fact]
	public void TheTournamentBracketShowsThePlayedQuarterfinalWhoseReplayTakesItsRewardOnce()
	{
		string output = LoginTests.Run("account_league.json", LoginTests.FromLobby("tap Menus/Tournament", "wait 5", "screen",
			"tap M301/Status/Status(Clone)/RewardInTime", "wait 10", "scene", "wait 150", "tap SceneEndingUIRoot/TouchUI", "wait 30", "screen",
			"tap TournamentStageResult/ButtonExit", "wait 5", "screen"));

		// the bracket: the account against the stand-in's first team in the quarterfinal played an hour ago, its winner in the semifinal
		string bracket = LoginTests.Screen(output, 1);
		Assert.StartsWith("SceneTournament", bracket);
		Assert.Equal("Tester", Label(bracket, "M301/P1/Player(Clone)/PlayerName"));
		Assert.Equal("Vanguard", Label(bracket, "M301/P2/Player(Clone)/PlayerName"));
		// (the account's team, the stronger, wins it)
		Assert.Equal("Tester", Label(bracket, "M201/P1/Player(Clone)/PlayerName"));
		Assert.Equal("50", Label(bracket, "M301/Status/Status(Clone)/RewardInTime/Text"));
		// its replay (the server's match, played again by the battle library) ends with the match's result and reward
		Assert.StartsWith("SceneBattleTournament", LoginTests.Screen(output, 2));
		string result = LoginTests.Screen(output, 3);
		Assert.Equal("Set won: 100 gold ", Label(result, "TournamentStageResult/Results/Result"));
		// back in the bracket the match's reward is taken: the set's 100 gold and the in-time 50 bluestones; it offers its replay only
		string after = LoginTests.Screen(output, 4);
		Assert.Equal("120,100", Label(after, "Panel_AccountResource(Clone)/gold"));
		Assert.Equal("2,550", Label(after, "Panel_AccountResource(Clone)/cash"));
		Assert.StartsWith("SceneTournament", after);
		Assert.Contains("M301/Status/Status(Clone)/Replay: button", after);
		Assert.DoesNotContain("RewardInTime", after);
	}

	[Fact]
	public void TheAccountsNextTournamentMatchOpensItsBanPopupWhereTwoOfTheOpponentsHeroesPickedByTapAreBanned()
	{
		// first the team popup's class button leaves the shared class filter on a class (the ban list's own button steps only from a class)
		string output = LoginTests.Run("account_league.json", LoginTests.FromLobby("tap Menus/Team", "wait 3", "tap PVETeam/ButtonInfo", "wait 2",
			"tap TeamHeroList/ButtonSortClass", "tap TeamManagePanelPopup(Clone)/ButtonClose", "wait 1", "tap TeamManagePanel/ButtonBack", "wait 3", "tap Menus/Tournament", "wait 5",
			"tap M201/Status/Status(Clone)/BanHero", "wait 5", "screen", "tap HeroThumbGrid/aldric", "tap HeroThumbGrid/mira", "tap HeroThumbGrid/kest",
			"tap BanHeroPopup/ButtonConfirmBan", "wait 5", "screen", "tap MsgPopupPanel/Button_Confirm", "tap BanHeroPopup/ButtonConfirmBan", "wait 1", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap HeroThumbGrid/aldric", "tap BanHeroPopup/ButtonReset", "tap AllHeroesList/ButtonSortClass", "wait 1", "screen"));

		// the semifinal two hours away is in its ban time: the popup lists the heroes the opponent owns (HeroClientCSV's fifteen), each
		// thumb named after its hero
		string popup = LoginTests.Screen(output, 1);
		Assert.Equal(15, Regex.Matches(popup, "AllHeroesList/HeroThumbGrid/[a-z]+/levelLabel").Count);
		Assert.Equal("Ban changes left: 3/3", Label(popup, "BanHeroPopup/BanChangeLeft"));
		// two heroes picked (a third is one too many), the bans are saved: one change of three used
		string saved = LoginTests.Screen(output, 2);
		Assert.Equal("The bans are saved. 2 changes left.", Label(saved, "MsgPopupPanel/PopupMessage"));
		Assert.Equal("Ban changes left: 2/3", Label(saved, "BanHeroPopup/BanChangeLeft"));
		// the code's own check: the same bans confirmed again
		Assert.Equal("Pick the heroes to ban first.", Label(LoginTests.Screen(output, 3), "MsgPopupPanel/PopupMessage"));
		// Aldric taken back, then the reset: the saved bans fill both slots again; the class button steps on to all heroes
		string reset = LoginTests.Screen(output, 4);
		Assert.Contains("BanHeroPopup/Banned/Slot2/HeroThumbPrefab(Clone)/levelLabel", reset);
		Assert.Equal("All heroes", Label(reset, "AllHeroesList/ButtonSortClassTextActivated"));
	}

	[Fact]
	public void TheTournamentsNextMatchTakesAStrategyAndItsVoteListsThePlayersRefusesOneTeamAsWinnerAndSecondAndTakesTwoPickedByTap()
	{
		// account_tournament.json: the same league, its tournament's quarterfinal half an hour away (bans over, the vote open)
		string output = LoginTests.Run("account_tournament.json", LoginTests.FromLobby("tap Menus/Tournament", "wait 5", "tap M301/Status/Status(Clone)/TeamCompare", "wait 5", "screen",
			"tap tactics/Aggressive", "tap TeamComparePanel/ButtonBack", "wait 3", "tap M301/Status/Status(Clone)/TeamCompare", "wait 5", "screen",
			"tap TeamComparePanel/ButtonBack", "wait 3", "tap ButtonVote", "wait 3", "screen",
			"tap BetElementsGrid/Index0", "tap BetElementsGrid/Index0", "wait 1", "tap VotePopup/ButtonVote", "wait 2", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap VotePopup/ButtonReset", "tap BetElementsGrid/Index0", "tap BetElementsGrid/Index1", "wait 1", "tap VotePopup/ButtonVote", "wait 3", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap UI Root/ButtonVote", "wait 3", "tap VotePopup/ButtonVoteAgain", "wait 1", "tap BetElementsGrid/Index2", "tap BetElementsGrid/Index3",
			"wait 1", "tap VotePopup/ButtonVote", "wait 3", "screen", "tap UI Root/ButtonReward", "wait 1", "screen"));

		// the opponent (TournamentTeamDetail) against the account's team, defensive; closed as aggressive, TournamentSetStrategy keeps it
		string compare = LoginTests.Screen(output, 1);
		Assert.Equal("Vanguard", Label(compare, "TeamComparePanel/EnemyTeam/teamName"));
		Assert.Contains("TeamComparePanel/tactics/Defensive: toggle True", compare);
		Assert.Contains("TeamComparePanel/tactics/Aggressive: toggle True", LoginTests.Screen(output, 2));
		// the vote: the eight players with their team powers; a right guess of the first one pays TournamentExpectCsv's 1,000 gold
		string popup = LoginTests.Screen(output, 3);
		Assert.StartsWith("00:", Label(popup, "VotePopup/BettingDeadlineTime"));
		Assert.Equal(8, Regex.Matches(popup, "BetElementsGrid/Index[0-7]/PlayerName").Count);
		Assert.Equal("Tester", Label(popup, "BetElementsGrid/Index0/PlayerName"));
		Assert.Equal("1,000", Label(popup, "BetElementsGrid/Index0/Reward"));
		// the first team picked as both the winner and the second: the server stand-in refuses the vote
		Assert.Contains("MsgPopupPanel/ErrorLabel: label \"Code : 200008, 9003\"", LoginTests.Screen(output, 4));
		// picked by tap, the first team as the winner and the second as the second: the vote is taken, one of three
		Assert.Equal("Your vote is in. 2 votes left.", Label(LoginTests.Screen(output, 5), "MsgPopupPanel/PopupMessage"));
		// the popup again: vote again, a second vote of three
		Assert.Equal("Your vote is in. 1 votes left.", Label(LoginTests.Screen(output, 6), "MsgPopupPanel/PopupMessage"));
		// the reward info of the account's grade (TournamentRewardCsv): a row a rank, the champion's first
		Assert.Equal("Champion", Label(LoginTests.Screen(output, 7), "RewardGrid/TournamentRewardUnit(Clone)/Ranks/Rank1/RankText"));
	}

	[Fact]
	public void TheNextOpponentsTeamAnalysisShowsItsBestHeroesItsLeagueStatisticsAndItsSchedule()
	{
		string output = LoginTests.Run("account_league.json", LoginTests.FromLobby("tap Menus/League", "wait 5", "tap Tabs/Tab_CurrentMatch", "tap Tabs/Tab_LeagueSchedule", "wait 2",
			"tap Days/" + PlayedDay + "/Normal", "tap MatchUnit_1/ProfileImage", "wait 3", "screen", "tap TeamAnalysisPopup/ButtonClose", "wait 1",
			"tap Days/" + Today + "/Normal", "tap NextMatchUnit/NotificationButton", "tap NextMatchUnit/EnemyTeamUI/ProfileImage", "wait 3", "screen", "tap TeamAnalysisPopup/ButtonClose", "wait 1",
			"tap NextMatchUnit/SetInteraction", "wait 3", "tap EnemyTeam/ButtonTeamAnalysis", "wait 3", "screen",
			"tap TeamAnalysisPopup/ButtonLeagueStatistics", "wait 3", "screen", "tap Schedule/Button", "wait 3", "screen",
			"tap Schedule/Panel/ListParent/" + TodaysUnit(2) + "/Set1", "screen"));

		// the played match's opponent (its profile in the schedule): its team is asked for (LeagueTeamInfo) and analysed
		Assert.EndsWith("%", Label(LoginTests.Screen(output, 1), "AnalysisHeroes/StrongestHeroPowerRatio"));
		// the opponent of the next match (the stand-in's team that stands for another player): its strongest hero's share of its power
		string analysis = LoginTests.Screen(output, 3);
		Assert.EndsWith("%", Label(analysis, "AnalysisHeroes/StrongestHeroPowerRatio"));
		// the same team's analysis from the next match's enemy panel (its ProfileImage), after its notification button is turned on
		Assert.Equal(Label(analysis, "AnalysisHeroes/StrongestHeroPowerRatio"), Label(LoginTests.Screen(output, 2), "AnalysisHeroes/StrongestHeroPowerRatio"));
		Assert.Contains("NextMatchUnit/NotificationButton/On: sprite", LoginTests.Screen(output, 2));
		Assert.Contains("TeamAnalysisPopup/ButtonLeagueStatistics: button", analysis);
		// its league statistics (LeagueCheckTeam) and its schedule (LeagueSchedule): its match against the account, not played yet
		string statistics = LoginTests.Screen(output, 4);
		Assert.Equal("Arcane", Label(statistics, "TeamAnalysisLeagueInfoPopup/TeamName"));
		Assert.Equal("Bronze League", Label(statistics, "Statistics/Panel/SeasonStatPrefab/league"));
		// (the second match of the day when the played one, an hour ago, was on the same day)
		string schedule = LoginTests.Screen(output, 5), unit = "Schedule/Panel/ListParent/" + TodaysUnit(2);
		Assert.Equal("Tester", Label(schedule, unit + "/OpponentName"));
		Assert.Equal("Upcoming", Label(schedule, unit + "/MatchStatus"));
		// its set not played yet: the notice (MessageBoxCSV 26972)
		Assert.Equal("This set has not been played yet.", Label(LoginTests.Screen(output, 6), "MsgPopupPanel/PopupMessage"));
		// each tap sends its request once
		Assert.Single(Regex.Matches(output, "20006 league/check_team"));
		Assert.Single(Regex.Matches(output, "20005 league/schedule"));
	}

	// The server stand-in's rules that the jobs rest on, asked directly (after its Auth) with the seed account given.
	private static readonly GameServer.GameData Data = new GameServer.GameData(System.IO.Path.Combine(LoginTests.Root(), "002_A", "Data"),
		System.IO.Path.Combine(System.IO.Path.GetTempPath(), "league-test-" + Guid.NewGuid().ToString("N"), "csvdb.db"));

	// The server stand-in itself, logged in on a seed.
	internal static GameServer.Account Account(string seed)
	{
		GameServer.Account account = new GameServer.Account(System.IO.Path.Combine(LoginTests.Root(), "stubs", "GameServer", seed), Data,
			Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(LoginTests.Root(), "stubs", "GameServer", "settings.json"))));
		account.Handle(GameServer.Account.ProtocolAuth, "auth", "login", new Newtonsoft.Json.Linq.JObject(), "http://127.0.0.1");
		return account;
	}

	private static int Ask(GameServer.Account account, int protocol, string json)
	{
		return (int)account.Handle(protocol, "test", "test", Newtonsoft.Json.Linq.JObject.Parse(json), "http://127.0.0.1")["S"];
	}

	[Fact]
	public void AVoteTakesTwoDifferentPlayersThreeTimesABanTwoOwnedHeroesThreeTimesAStrategyASetNotStartedAndAJoinOneAccountOutsideALeague()
	{
		GameServer.Account tournament = Account("account_tournament.json");
		Assert.Equal(9003, Ask(tournament, 200008, "{\"bet1\":2,\"bet2\":2}"));
		Assert.Equal(0, Ask(tournament, 200008, "{\"bet1\":1,\"bet2\":2}"));
		Assert.Equal(0, Ask(tournament, 200008, "{\"bet1\":2,\"bet2\":1}"));
		Assert.Equal(0, Ask(tournament, 200008, "{\"bet1\":3,\"bet2\":1}"));
		Assert.Equal(9007, Ask(tournament, 200008, "{\"bet1\":4,\"bet2\":1}"));
		// account_season.json: its tournament over (the account's team the winner, Vanguard II the second, as its teams decide), its bet
		// on both is paid as the vote shows it (TournamentExpectCsv: 1,000 gold for the winner of rank 1, nothing for the second)
		Assert.Equal(121000, (int)Account("account_season.json").Handle(200009, "tournament", "bet_list", new Newtonsoft.Json.Linq.JObject(), "")["UserInfo"]["Gold"]);
		// its bracket's levels count down as the client reads them: the final (101), whose winner ends the tournament, is level 1
		Assert.NotNull(Account("account_season.json").Handle(200000, "tournament", "schedule", new Newtonsoft.Json.Linq.JObject(), "")["Data"]["Schedule"]["Level"]["1"]["101"]);
		// bans of the quarterfinal's opponent (Vanguard, owning every hero): two heroes at most, three changes
		Assert.Equal(9009, Ask(tournament, 200002, "{\"heroIds\":[1001,1002,1003]}"));
		Assert.Equal(9009, Ask(tournament, 200002, "{\"heroIds\":[1001,99]}"));
		Assert.Equal(0, Ask(tournament, 200002, "{\"heroIds\":[1001,1002]}"));
		Assert.Equal(0, Ask(tournament, 200002, "{\"heroIds\":[1003]}"));
		Assert.Equal(0, Ask(tournament, 200002, "{\"heroIds\":[]}"));
		Assert.Equal(9009, Ask(tournament, 200002, "{\"heroIds\":[1004]}"));
		// the played first match's sets are past their deadline; the next match's are not
		GameServer.Account league = Account("account_league.json");
		Newtonsoft.Json.Linq.JObject schedule = (Newtonsoft.Json.Linq.JObject)league.Handle(20000, "auth", "leagueinfo", new Newtonsoft.Json.Linq.JObject(), "")["Data"]["Schedule"]["Day"];
		var hours = schedule.Properties().SelectMany(d => ((Newtonsoft.Json.Linq.JObject)d.Value["Hour"]).Properties().Select(h => new { day = d.Name, hour = h.Name, match = (int)h.Value["MATCH_NO"] })).ToList();
		var played = hours.First(h => h.match == 1);
		var next = hours.First(h => h.match == 2);
		Assert.Equal(9009, Ask(league, 20008, "{\"day\":" + played.day + ",\"hour\":" + played.hour + ",\"set\":1,\"order\":2}"));
		Assert.Equal(0, Ask(league, 20008, "{\"day\":" + next.day + ",\"hour\":" + next.hour + ",\"set\":1,\"order\":2}"));
		// an account joins a league once: the next LeagueInfo names it; outside one, its statistics answer S=-1 (no league data)
		GameServer.Account join = Account("account_join.json");
		Assert.Equal(-1, Ask(join, 110000, "{}"));
		Assert.Equal(0, Ask(join, 20010, "{}"));
		Assert.Equal(1, (int)join.Handle(20007, "league", "info", new Newtonsoft.Json.Linq.JObject(), "")["Data"]["LeagueNo"]);
		Assert.Equal(9007, Ask(join, 20010, "{}"));
	}

	[Fact]
	public void APlayedSetsCardsPowersAndHeroesMakeItsRewardBonusAndTheTeamsStatistics()
	{
		GameServer.Account league = Account("account_league.json");
		Newtonsoft.Json.Linq.JObject schedule = (Newtonsoft.Json.Linq.JObject)league.Handle(20000, "auth", "leagueinfo", new Newtonsoft.Json.Linq.JObject(), "")["Data"]["Schedule"]["Day"];
		var next = schedule.Properties().SelectMany(d => ((Newtonsoft.Json.Linq.JObject)d.Value["Hour"]).Properties().Select(h => new { day = d.Name, hour = h.Name, match = (int)h.Value["MATCH_NO"] })).First(h => h.match == 2);
		string set = "\"day\":" + next.day + ",\"hour\":" + next.hour + ",\"set\":1";
		// the next match's first set takes Meteor (a card that casts itself) and is played a day later
		Assert.Equal(0, Ask(league, 20008, "{" + set + ",\"card1Code\":1,\"card1\":2}"));
		Func<long> clock = GameServer.Account.Clock;
		long later = GameServer.Account.Now + 86400;
		try
		{
			GameServer.Account.Clock = () => later;
			Newtonsoft.Json.Linq.JToken bonus = league.Handle(20009, "league", "bonus", Newtonsoft.Json.Linq.JObject.Parse("{\"days\":[" + next.day + "],\"hours\":[" + next.hour + "],\"sets\":[1]}"), "")["Data"]["LeagueRewardBonus"][next.day][next.hour]["1"];
			Assert.Equal(1, (int)bonus["UseCard"]);
			Assert.True((int)bonus["UseCount"] >= 1);
			// the account's team (2,284 as the client rates it) against Arcane (1,398): 62 % of the two, "Good"
			Assert.Equal("Good", (string)bonus["TeamPower"]);
			Newtonsoft.Json.Linq.JObject team = (Newtonsoft.Json.Linq.JObject)league.Handle(110003, "stat", "team", new Newtonsoft.Json.Linq.JObject(), "")["Data"];
			Assert.Equal((int)bonus["UseCount"], (int)team["StrategyCard"]["2"]["Count"]);
			Assert.Equal(100, (int)team["StrategyCard"]["2"]["Ratio"]);
			// the team's record (LeagueCheckTeam): its score is its heroes alive at its nine sets' ends, its perfect sets those where none died
			Newtonsoft.Json.Linq.JObject check = (Newtonsoft.Json.Linq.JObject)league.Handle(20006, "league", "check", Newtonsoft.Json.Linq.JObject.Parse("{\"teamNo\":1}"), "")["Data"];
			var heroes = league.Handle(110001, "stat", "hero", new Newtonsoft.Json.Linq.JObject(), "")["Data"]["Hero"].Children<Newtonsoft.Json.Linq.JProperty>().Select(h => 9 - (int)h.Value["survival"]).ToList();
			Assert.Equal(4 * 9 - heroes.Sum(), (int)check["History"]["Score"]);
			Assert.InRange((int)check["History"]["Perfect"], 9 - heroes.Sum(), 9 - heroes.Max());
			Assert.Equal((int)bonus["UseCount"], (int)check["StrategyCard"]["2"]["Count"]);
		}
		finally
		{
			GameServer.Account.Clock = clock;
		}
	}

	[Fact]
	public void ACategorysTopRewardIsTakenOnceAndOnlyAfterTheSeason()
	{
		Assert.Equal(9009, Ask(Account("account_league.json"), 110005, "{\"type\":1}"));
		GameServer.Account season = Account("account_season.json");
		Assert.Equal(0, Ask(season, 110005, "{\"type\":1}"));
		Assert.Equal(9007, Ask(season, 110005, "{\"type\":1}"));
		Assert.Equal(9003, Ask(season, 110005, "{\"type\":7}"));
	}

	[Fact]
	public void AnHoursSetsNotPlayedYetCountNeitherAsWonNorAsAPerfectWin()
	{
		// the server's schedule of an hour against team 2: its first set won by the account's team 1, the other two not played yet (WIN 0)
		LeagueHour hour = Newtonsoft.Json.JsonConvert.DeserializeObject<LeagueHour>("{\"VS_TEAM_NO\":2,\"Set\":{\"1\":{\"WIN\":1},\"2\":{\"WIN\":0},\"3\":{\"WIN\":0}}}");
		Assert.Equal(1, hour.GetWinCount());
		Assert.False(hour.IsLeagueHourPerfectWin());
	}
}
