/*
 * Shows the player's league grade, the next match's opponent and the time left in the current
 * league set. It hides itself when the player's grade has no league row. OnEnable resets it
 * through SetLeagueInfo, and Update redraws it at most about once a second; the opponent's details
 * are only re-read when the opponent's team id changes. Setting EnemyTeamInfo requests team info
 * from the server whenever the stored battle power is below 1. The reply message clears the cached
 * id and forces a redraw with the new data.
 */
using Assets.GameClient.Script.Base;
using System;
using UnityEngine;

public class LeagueExist : MonoBehaviour
{
	[SerializeField]
	private UISprite LeagueGradeSprite;
	[SerializeField]
	private UILabel LeagueGradeLabel;
	[SerializeField]
	private UILabel LeftTime;
	[SerializeField]
	private GameObject EnemyInfo;
	[SerializeField]
	private ProfileThumb EnemyThumb;
	[SerializeField]
	private UILabel EnemyName;
	[SerializeField]
	private UILabel EnemyRank;
	[SerializeField]
	private UILabel EnemyBattlePower;
	/// <summary>
	/// -1 means no opponent is drawn yet, so the next refresh draws the name, rank and thumbnail
	/// again.
	/// </summary>
	private int IdEnemyTeam;
	[SerializeField]
	private GameObject LeagueNotExist;

	/// <summary>
	/// Every assignment also runs TrySendLeagueTeamInfo, so reading an opponent whose battle power
	/// is below 1 sends a request.
	/// </summary>
	private LeagueTeamInfo EnemyTeamInfo
	{
		get { return _EnemyTeamInfo; }
		set
		{
			_EnemyTeamInfo = value;
			TrySendLeagueTeamInfo();
		}
	}
	private LeagueTeamInfo _EnemyTeamInfo { get; set; }

	private float LastRefreshTime;
	/// <summary>
	/// Seconds between timed redraws in Update.
	/// </summary>
	private float NextTimeRefreshInterval = 1.0f;

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof (LeagueTeamInfoMessage), HandlerLeagueTeamInfo);
	}

	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof (LeagueTeamInfoMessage), HandlerLeagueTeamInfo);
		}
	}

	private void Update()
	{
		RefreshEnemy();
	}

	private void OnEnable()
	{
		SetLeagueInfo();
	}

	/// <summary>
	/// 클래스 초기화
	/// </summary>
	/// <returns>바로 Enemy정보를 못 받아 온 Enemy정보를 요청.</returns>
	public bool SetLeagueInfo()
	{
		// Clearing both before the forced refresh makes the opponent be drawn again. The null
		// assignment runs the setter, which returns at once for null.
		IdEnemyTeam = -1;
		EnemyTeamInfo = null;

		LeagueGradeCSV leagueCSV;
		if (A.LeagueGradeRepository.Instance.TryGetValue(GamePlayer.Instance.LeagueComponent.currentGrade, out leagueCSV))
		{
			NGUIService.SetLeagueGradeText(LeagueGradeLabel, GamePlayer.Instance.LeagueComponent.currentGrade);
			LeagueGradeSprite.enabled = true;
			NGUIService.SetLeagueGradeIcon(LeagueGradeSprite, GamePlayer.Instance.LeagueComponent.currentGrade, "NewGameUI", "CBT_Icon");

			RefreshEnemy(true);

			// Returns true only when this call activated a hidden object. When called from
			// OnEnable the object is already active, so the result is false.
			if (gameObject.activeSelf == false)
			{
				gameObject.SetActive(true);
				return true;
			}
		}
		else
		{
			LeagueGradeLabel.text = string.Empty;
			LeagueGradeSprite.enabled = false;

			gameObject.SetActive(false);
		}

		return false;
	}

	private void RefreshEnemy(bool bForceRefresh = false)
	{
		var currentTime = Time.time;
		// Example: with LastRefreshTime 10.0, a call at 10.5 returns early, while a call at 11.02
		// redraws and stores 11.02.
		bool bRefreshInterval = currentTime > NextTimeRefreshInterval + LastRefreshTime;
		if (bForceRefresh || bRefreshInterval)
		{
			LastRefreshTime = currentTime;
		}
		else
		{
			return;
		}

		var CurrentMatch = GamePlayer.Instance.LeagueComponent.GetNextMatch();
		TimeSpan leftSpan, duration;
		var CurrentLeagueSet = GamePlayer.Instance.LeagueComponent.UntilCurrentLeagueSet(out leftSpan, out duration,false);

		// 다음 매치가 없거나 시간이 지났을 경우.
		if (CurrentMatch == null || CurrentLeagueSet == null)
		{
			if (!LeagueNotExist.activeInHierarchy) 
				LeagueNotExist.SetActive(true);
			if (EnemyInfo.activeInHierarchy) EnemyInfo.SetActive(false);
		}
		else
		{
			LeagueNotExist.SetActive(false);
			EnemyInfo.SetActive(true);

			// Name, rank and thumbnail are only fetched when the opponent changes; the remaining
			// time below is updated on every refresh.
			if (IdEnemyTeam != CurrentMatch.VS_TEAM_NO)
			{
				SetEnemyName(CurrentMatch.VS_TEAM_NO);
				SetEnemyRank(CurrentMatch.VS_TEAM_NO);
				SetEnemyThumbBattlePower(CurrentMatch.VS_TEAM_NO);

				IdEnemyTeam = CurrentMatch.VS_TEAM_NO;
			}

			SetLeftTime(leftSpan);
		}
	}

	private void SetEnemyName(int idEnemyTeam)
	{
		EnemyName.text = GamePlayer.Instance.LeagueComponent.GetTeamName(idEnemyTeam);
	}

	private void SetEnemyRank(int idEnemyTeam)
	{
		int rank = GamePlayer.Instance.LeagueComponent.GetTeamStanding(idEnemyTeam);
        // A standing of 0 or less shows "-" instead of a formatted rank.
        EnemyRank.text = rank > 0 ?
            string.Format(GameData.UITextRepository.Instance.GetText((int)TextKey.LEAGUE_RANK_FORMAT), rank) : "-";
	}

	private void SetEnemyThumbBattlePower(int idEnemyTeam)
	{
		// 사용자 정보를 받아온다.
		EnemyTeamInfo = GamePlayer.Instance.LeagueComponent.GetTeamInfo(idEnemyTeam);

		if (EnemyTeamInfo != null)
		{
			// 사용자 정보가 있으면 그대로 저장.
			float battlePower = EnemyTeamInfo.GetTeamBattlepower();
			// N0 formats with group separators and no decimals, so 12345.6 becomes 12,346 under a
			// culture that uses commas.
			EnemyBattlePower.text = string.Format("{0:N0}", battlePower);

			// 활성화 시키고.
			EnemyThumb.gameObject.SetActive(true);
			// A custom thumbnail needs a URL; when the URL is empty, the thumbnail is made visible
			// but not changed.
			if (EnemyTeamInfo.thumbnailHeroId == (int)ProfileThumb.ThumbnailType.Custom)
			{
				if (!string.IsNullOrEmpty(EnemyTeamInfo.strProfileImageURL))
				{
					EnemyThumb.SetUrlThumb(EnemyTeamInfo.idAccount, EnemyTeamInfo.strProfileImageURL);
				}
			}
			else
			{
				EnemyThumb.SetHeroThumb(EnemyTeamInfo.idAccount, EnemyTeamInfo.thumbnailHeroId);
			}
		}
		else
		{
			// 초기화 하고.
			EnemyBattlePower.text = string.Empty;
			EnemyThumb.gameObject.SetActive(false);
		}
	}

	private void SetLeftTime(TimeSpan leftSpan)
	{
		// Spans of 0.1 second or less, negative ones included, show the elapsed-period text.
		if (leftSpan.TotalSeconds > 0.1f)
		{
			LeftTime.text = GameDataUtility.GetLeftTimeString(leftSpan, false, false, true);
		}
		else if(leftSpan.TotalSeconds <= 0.1f)
		{
			LeftTime.text = GameData.UITextRepository.Instance.GetText((int) TextKey.LEAGUE_LEAGUE_PERIOD_ELAPSED);
		}
	}

	private void TrySendLeagueTeamInfo()
	{
		// 사용자 정보가 없을 경우.
		if (EnemyTeamInfo == null)
		{
			return;
		}

		float battlePower = EnemyTeamInfo.GetTeamBattlepower();
		// A battle power below 1 counts as not yet loaded, so full team info is requested while
		// the net loading screen is shown.
		if (battlePower < 1.0f)
		{
			SceneManager.Instance.ShowNetLoading(true, false);
			SendManager.SendLeagueTeamInfo(EnemyTeamInfo.idAccount, EnemyTeamInfo.idNPC, true);
		}
	}

    #region 메시지리스너

    private bool HandlerLeagueTeamInfo(BaseMessage msg)
    {
        // The enemy id is cleared so the forced refresh redraws the opponent with the received
        // team info.
        IdEnemyTeam = -1;
        RefreshEnemy(true);
        return true;
    }

    #endregion
}
