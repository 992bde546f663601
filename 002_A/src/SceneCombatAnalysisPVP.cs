/*
 * Shows the result screen for one set of a league match, which is identified by the match day,
 * hour and set number given to InitTimeInfo. The set's summary is read from a JSON file under the
 * persistent data path, or it arrives from the server through OnReceiveSetSummary, which writes
 * that file only if it does not exist yet. The next-game, replay and record buttons are handled in
 * MsgHandler. Next either jumps to the next set whose reward is still pending or steps to the
 * following set in order. It then reloads the scene from the cached file, asks the server for the
 * summary, or shows a popup.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using VALMEBEX.Core.IO;
using Assets.GameClient.Script.Base;
using GameData;

public class SceneCombatAnalysisPVP : SceneCombatAnalysis
{
	[SerializeField]
	private GameObject ButtonRecordObj;
	private string targetSummaryFileName;
	private int matchDay;
	private int matchHour;
	private int setNo;
	public SceneCombatAnalysisPVP() {}

	public override void LoadCachedBattleSummary()
	{
		// The file name comes from the current day, hour and set fields, so InitTimeInfo has to
		// run first. If the name is blank or the file is missing, battleSummary keeps its previous
		// value.
		targetSummaryFileName = GameDataUtility.GetSetSummaryFileName(matchDay, matchHour, setNo);

		if(targetSummaryFileName == null || string.IsNullOrEmpty(targetSummaryFileName.Trim()))
			return;

		string filePath = Path.Combine(Application.persistentDataPath, targetSummaryFileName+".json");

		if(File.Exists(filePath) == false)
			return;
	
		battleSummary = JsonConvert.DeserializeObject<Battle.MatchResult>(File.OpenText(Path.Combine(Application.persistentDataPath, targetSummaryFileName+".json")).ReadToEnd());
	}
	public override void DecideIsLeftMine()
	{
		// Needs a loaded battleSummary. The player is on the left only when the left team's id
		// matches the player's league team.
		isLeftMyTeam = (battleSummary.LeftTeam.TeamId == GamePlayer.Instance.LeagueComponent.idMyTeam);
	}

	public override void SetPageTeamName(Transform teamNameLabel, bool isMyTeam)
	{
		if(teamNameLabel == null)
			return;

		if(battleSummary == null)
			return;

		// This is the opponent's id: the right team when the player is on the left, otherwise the
		// left team. It is used only when isMyTeam is false.
		int teamId = isLeftMyTeam == true ? battleSummary.RightTeam.TeamId : battleSummary.LeftTeam.TeamId;

		UILabel label = teamNameLabel.GetComponent<UILabel>();

		string name;
		if(isMyTeam)
			name = GamePlayer.Instance.PlayerName;
		else
			name = GamePlayer.Instance.LeagueComponent.GetTeamName(teamId);

		label.text = name;
	}

	public override void SetupButtons()
	{
		if (panelButtons == null) return;

		if (panelButtons.FindChild("ButtonNextGame")) 
		{
			panelButtons.FindChild ("ButtonNextGame").gameObject.SetActive (true);
			AddEventDelegateForButton (panelButtons.FindChild ("ButtonNextGame"));
		}

		if(panelButtons.FindChild("ButtonReplay"))
		{
			panelButtons.FindChild("ButtonReplay").gameObject.SetActive(true);
			AddEventDelegateForButton (panelButtons.FindChild ("ButtonReplay"));
		}

		if(panelButtons.FindChild("ButtonTip"))
			panelButtons.FindChild("ButtonTip").gameObject.SetActive(false);

		// The serialized record button is shown without a lookup. The other buttons are toggled
		// only when they are found.
		ButtonRecordObj.SetActive (true);
		base.SetupButtons ();
	}

	public override void SetupTitle()
	{
		if (panelCommonInfo == null) return;

		LeagueGradeCSV leagueGrade = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);

		if (leagueGrade == null) return;

		if (panelCommonInfo.FindChild ("RewardGold")) 
		{
			// The league component supplies this set's reward, and it is shown whether the set was
			// won or lost.
			int goldToGet = GamePlayer.Instance.LeagueComponent.GetRewardGold (matchDay, matchHour, setNo);

			panelCommonInfo.FindChild ("RewardGold").GetComponent<UILabel> ().text = GameDataUtility.GetNumberString (goldToGet);

			if (panelCommonInfo.FindChild ("RewardGold/PerfectWin")) {
				bool bPerfectWin = GamePlayer.Instance.LeagueComponent.GetSchedule (matchDay, matchHour).IsLeagueHourPerfectWin ();
				panelCommonInfo.FindChild ("RewardGold/PerfectWin").gameObject.SetActive (bPerfectWin);
			}
		}

		if(panelCommonInfo.FindChild("Title"))
		{
			var matchOrder = GamePlayer.Instance.LeagueComponent.cLeagueSchedules[matchDay][matchHour].match_order;
			// Keeps the last two digits of the season id, for example 1207 becomes 7.
			var seasonNumber = GamePlayer.Instance.LeagueComponent.idSeason % 100;
			panelCommonInfo.FindChild("Title").GetComponent<UILabel>().text = 
				string.Format(GameData.UITextRepository.Instance.GetText(10700), matchOrder, leagueGrade.league_name, seasonNumber);
		}
	}

	public override void MsgHandler( GameObject sender, string msg )
	{
		// Every message, whether or not it matched a button here, is also passed on to the base
		// handler.
		if(msg == "ButtonNextGame")
		{
			SoundEffectManager.Instance.PlayClip("sfx_click_movetab");
			OnNextButton();
		}
		else if(msg == "ButtonReplay")
		{
			SoundEffectManager.Instance.PlayClip("sfx_click_movescene");
			OnReplayButton();
		}
		else if(msg == "ButtonRecord")
		{
			// When the game platform is not connected, this press only starts the connection, and
			// no capture begins.
			if(NPAManager.Instance.IsGamePlatformConnected())
			{
				Debug.Log("StartScreenCapture.");
				NPAManager.Instance.StartScreenCapture();
			}
			else
			{
				Debug.Log("ConnectGamePlatform.");
				NPAManager.Instance.ConnectGamePlatform();
			}
		}

		base.MsgHandler(sender, msg);
	}

	void OnNextButton()
	{
		if(IsFromLeagueResultsList())
			TryNextMatchOrSetBySetReward();
		else
			TryNextMatchOrSetByOrder();
	}

	bool IsFromLeagueResultsList()
	{
		// An active sibling results-list panel means this screen was opened from the league
		// results list.
		if(transform.parent.FindChild("Panel_LeagueResults") && transform.parent.FindChild("Panel_LeagueResults").gameObject.activeSelf)
			return true;

		return false;
	}

	void TryNextMatchOrSetBySetReward()
	{
		int nextMatchDay = matchDay;
		int nextMatchHour = matchHour;
		int nextSetNo = setNo;

		// The call moves the three values forward from the current set. When no unrewarded set
		// remains, popup 10701 is shown instead.
		if(GamePlayer.Instance.LeagueComponent.GetNextSetNotRewared(ref nextMatchDay, ref nextMatchHour, ref nextSetNo))
		{
			ShowNextReplay(nextMatchDay, nextMatchHour, nextSetNo);
			return;
		}
		else // if there is no remained rewards.
		{
			SceneManager.Instance.ShowConfirmPopup (10701, string.Empty, string.Empty, null);
		}
	}

	void TryNextMatchOrSetByOrder()
	{
		int nextMatchDay = matchDay;
		int nextMatchHour = matchHour;
		int nextSetNo = setNo;
		
		// Within one match hour the set number goes up by one until it reaches
		// dwLeagueMatchSetCount. For example, with a count of 3, set 2 becomes 3, and set 3 moves
		// on to the next match, whose day and hour GetNextMatch writes back.
		if(nextSetNo < GlobalConstants.dwLeagueMatchSetCount)
		{
			nextSetNo++;
		}
		else
		{
			LeagueHour nextMatch = GamePlayer.Instance.LeagueComponent.GetNextMatch(ref nextMatchDay, ref nextMatchHour);
			
			if(nextMatch != null)
			{
				// If the next match's latest rewards can be claimed, the player is asked to watch
				// the latest replay instead. Confirming calls OnConfirmWatchLatestReplay.
				if(GamePlayer.Instance.LeagueComponent.CanReceiveLatestRewards(nextMatch.match_day, nextMatch.match_hour, GlobalConstants.DefaultSetNo))
				{
					SceneManager.Instance.ShowOkCancelPopup(10513, new EventDelegate(OnConfirmWatchLatestReplay));
					return;
				}
				else
				{
					// Otherwise the next match is entered at its first set.
					nextSetNo = 1;
				}
			}
			else // if there is no next schedule
			{
				SceneManager.Instance.ShowConfirmPopup (10701, string.Empty, string.Empty, null);
				return;
			}
		}
		
		ShowNextReplay(nextMatchDay, nextMatchHour, nextSetNo);
	}

	private void ShowNextReplay(int nextMatchDay, int nextMatchHour, int nextSetNo)
	{
		LeagueHour nextSchedule = GamePlayer.Instance.LeagueComponent.GetSchedule(nextMatchDay, nextMatchHour);
		
		if(nextSchedule == null) return;
		
		LeagueSet nextSummary = nextSchedule.GetLeagueSet(nextSetNo);
		
		if(nextSummary == (LeagueSet)null) return;
		
		string targetFileName = GameDataUtility.GetSetSummaryFileName(nextMatchDay, nextMatchHour, nextSetNo);
		targetSummaryFileName = targetFileName;
		
		// There are three outcomes. A cached file updates the fields and restarts InitScene. A
		// finished set that is not cached is requested from the server while the loading indicator
		// shows. Any other case shows popup 10702.
		if(File.Exists(Path.Combine(Application.persistentDataPath, targetFileName+".json")))
		{
			InitTimeInfo(nextMatchDay,nextMatchHour, nextSetNo);
			StartCoroutine(InitScene());
		}
		else if(nextSummary.GetLeagueSetState() == LeagueSet.LeageSetState.SetFinish)
		{
			SendManager.SendLeagueSetSummary(nextMatchDay,nextMatchHour,nextSetNo);
			SceneManager.Instance.ShowNetLoading(true);
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup(10702, string.Empty, string.Empty, null);
		}
	}
	
	void OnReplayButton()
	{
		LeagueGradeCSV leagueGrade = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
		
		TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.League, GamePlayer.Instance.PlayerRank.ToString(), "상세보기-리플레이;"+TapjoyManager.GetCommonInfoString(true));
		
		// The replay is requested only for a valid match setting; otherwise popup 27000 is shown.
		if(GamePlayer.Instance.LeagueComponent.IsValidMatchSetting(matchDay,matchHour,setNo))
		{
			SendManager.SendLeagueReplay(matchDay,matchHour,setNo,0);
			SceneManager.Instance.ShowNetLoading(true);
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup(27000, string.Empty, string.Empty, null);
		}
	}

	public void InitTimeInfo(int day, int hour, int set)
	{
		matchDay = day;
		matchHour = hour;
		setNo = set;
	}

	public void OnReceiveSetSummary(Battle.MatchResult summary)
	{
		if(summary != null)
		{
			battleSummary = summary;
			// The name is built from the current fields, so the summary is cached under the set
			// most recently passed to InitTimeInfo.
			targetSummaryFileName = GameDataUtility.GetSetSummaryFileName(matchDay,matchHour, setNo);
			
			CacheSummaryFileIfDoesNotExists(summary);
		}
	}

	private void CacheSummaryFileIfDoesNotExists(Battle.MatchResult summary)
	{
		if(summary != null)
		{
			string fullPath = Path.Combine(Application.persistentDataPath, targetSummaryFileName+".json");

			// An existing cache file is never replaced, so the first summary saved for a set
			// stays.
			if(File.Exists(fullPath))
				return; // don't overwrite in anycase.
			
			string textJson = JsonConvert.SerializeObject(summary);
			TextFileHelper.Save(Path.Combine(Application.persistentDataPath, targetSummaryFileName+".json"), textJson);
		}
	}

	public void OnConfirmWatchLatestReplay()
	{
		// Uses the default set number of the latest finished schedule. When there is no such
		// schedule, nothing is sent and no popup is shown.
		LeagueHour latestFinishedSchedule = GamePlayer.Instance.LeagueComponent.GetLatestFinishedSchedule();
		
		// send packet
		if(latestFinishedSchedule != null)
		{
			if(GamePlayer.Instance.LeagueComponent.IsValidMatchSetting(latestFinishedSchedule.match_day, latestFinishedSchedule.match_hour, GlobalConstants.DefaultSetNo))
			{
				SendManager.SendLeagueReplay(latestFinishedSchedule.match_day, latestFinishedSchedule.match_hour, GlobalConstants.DefaultSetNo, 0);
				SceneManager.Instance.ShowNetLoading(true);
			}
			else
			{
				SceneManager.Instance.ShowConfirmPopup(27000, string.Empty, string.Empty, null);
			}
		}
	}
}
