/*
 * Runs the battle HUD for league matches: hero portraits, grade icon and title, match info text,
 * team names and the strategy cards of both sides. At the end of a match, ShowResultPopup either
 * opens the league result popup directly or sends a set-summary request.
 * HandleLeagueSetSummaryMessage handles a LeagueSetSummaryMessage when one arrives. Its reward
 * list is stored in SetRewardList for ShowSetRewardPopup, which later returns to the league scene
 * after a delay. The listener is attached in Awake and detached in OnDestroy. Card screens start
 * hidden and are switched on only by SetCardUIForReplay.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;
using A;
using VALMEBEX.GameLogic.Logic;
using System;
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using System.Collections;

public class BattleLeagueUIComponent : BattleUIComponent
{
    #region UI objects
    [SerializeField]
    protected UILabel MyTeamNameLabel;
    [SerializeField]
    protected UILabel EnemyTeamNameLabel;

    [SerializeField]
    protected HeroPortrait[] AllyPortraits;
    [SerializeField]
    protected HeroPortrait[] EnemyPortraits;

    [SerializeField]
    private UILabel GameInfo;
    [SerializeField]
    private UISprite LeagueGradeIcon;
    [SerializeField]
    private UILabel LeagueGradeTitle;

    /// <summary>
    /// Card ids from the local player's point of view: when the teams are swapped, myCards holds
    /// the right team's cards.
    /// </summary>
    private IList<int> myCards;
    private IList<int> enemyCards;
    #endregion

    /// <summary>
    /// league mode set reward list
    /// </summary>
    List<CommonObjectInfo> SetRewardList;

    protected override void Awake()
    {
        base.Awake();

        // Attached for the component's whole lifetime so a set summary is handled whenever it
        // arrives; OnDestroy removes the same delegate.
        MessagingSystem.Instance.AttachListener(typeof(LeagueSetSummaryMessage), HandleLeagueSetSummaryMessage);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Detaching is skipped when the messaging singleton is no longer alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(LeagueSetSummaryMessage), HandleLeagueSetSummaryMessage);
        }
    }
    /// <summary>
    /// A summary that the league component accepts for its day, hour and set opens the result
    /// popup. Any other summary shows confirm popup 27001. If the message has a reward list,
    /// confirming leads to the reward popup and then the delayed return. If not, confirming goes
    /// straight back to the league scene. True is returned for every message, including ones of
    /// other types.
    /// </summary>
    bool HandleLeagueSetSummaryMessage(BaseMessage msg)
    {
        var m = msg as LeagueSetSummaryMessage;
        if (m != null)
        {
            if (GamePlayer.Instance.LeagueComponent.IsValidBattleSummary(m.TimeInfo.Day, m.TimeInfo.Hour, m.TimeInfo.Set))
            {
                SceneManager.Instance.ShowPopup<SceneCommonLeagueResult>(
                    PopupType.StageResultLeague,
                    result => result.Init(m.TimeInfo.Day, m.TimeInfo.Hour, m.TimeInfo.Set, m.BattleSummary));
            }
            else
            {
                if (m.RewardList != null)
                {
                    SetRewardList = new List<CommonObjectInfo>(m.RewardList);
                }

                SceneManager.Instance.ShowConfirmPopup(
                        27001,
                        string.Empty,
                        string.Empty,
                        m.RewardList != null ? new EventDelegate(ShowSetRewardPopup) : new EventDelegate(ReturnToSceneLeague)
                    );
            }
        }

        return true;
    }

    /// <summary>
    /// The gold popup appears only for a non-empty stored list, but the delayed return to the
    /// league scene starts in every case.
    /// </summary>
    void ShowSetRewardPopup()
    {
        if (SetRewardList != null && SetRewardList.Count > 0)
        {
            NetworkHandlerLeagueSetSummary.ShowGoldRewardPopup(SetRewardList);
        }
        StartCoroutine(WaitAndReturnToSceneLeague());
    }

    IEnumerator WaitAndReturnToSceneLeague()
    {
        // WaitForSeconds uses scaled time, so the three-second delay follows Time.timeScale.
        yield return new WaitForSeconds(3.0f);
        ReturnToSceneLeague();
    }

    void ReturnToSceneLeague()
    {
        SceneManager.Instance.ChangeScene("SceneLeagueNew");
    }

    /// <summary>
    /// The base setup and the card animator always run. Everything after them runs only when Parent
    /// is not a SceneBattleFriend, because the friend subclass does that work itself.
    /// </summary>
    public override void Initialize(SceneBattle _parent, MatchSetting setting)
    {
        if (setting == null)
        {
            throw new ArgumentNullException("setting");
        }
        base.Initialize(_parent, setting);

        InitCardAnimator(_parent);

        if (!(Parent is SceneBattleFriend))
        {
            var idx = 0;
            foreach (var actor in Parent.ActorComponent.LeftTeamActors)
            {
                AllyPortraits[idx].Initialize(actor, _parent);
                ++idx;
            }

            idx = 0;
            foreach (var actor in Parent.ActorComponent.RightTeamActors)
            {
                EnemyPortraits[idx].Initialize(actor, _parent);
                ++idx;
            }

            // Without a grade entry for the current grade, the grade text and icon are left alone
            // and the info label is cleared.
            var league = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
            if (league != null)
            {
                NGUIService.SetLeagueGradeText(
                    LeagueGradeTitle,
                    GamePlayer.Instance.LeagueComponent.currentGrade,
                    GameData.UITextRepository.Instance.GetText(10568)
                    );

                NGUIService.SetLeagueGradeIcon(
                    LeagueGradeIcon,
                    GamePlayer.Instance.LeagueComponent.currentGrade,
                    "BattleUI",
                    "Battle_Icon"
                    );

                // SeasonId -1 selects fixed text 10569. Any other season formats text 10570 with
                // the league name, the weekday and the hour index.
                if (GamePlayer.Instance.CurrentMatchSetting.Metadata.SeasonId == -1)
                {
                    this.GameInfo.text = GameData.UITextRepository.Instance.GetText(10569);
                }
                else
                {
                    var hour = GamePlayer.Instance.CurrentMatchSetting.Metadata.HourIndex;
                    // The stored day number is cast to System.DayOfWeek, where 0 is Sunday.
                    var dayOfWeek = GameDataUtility.GetWeekDayString((DayOfWeek)GamePlayer.Instance.CurrentMatchSetting.Metadata.DayOfWeek);
                    this.GameInfo.text = GameData.UITextRepository.Instance.GetText(10570, new string[] { league.league_name, dayOfWeek, hour.ToString() });
                }
            }
            else
            {
                this.GameInfo.text = string.Empty;
            }

            this.MyTeamNameLabel.text = string.Empty;
            this.EnemyTeamNameLabel.text = string.Empty;

            // Each label is filled from the LeftTeam or RightTeam id only when that id is a known
            // league team; otherwise it stays empty.
            if (GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(setting.LeftTeam.TeamId))
            {
                this.MyTeamNameLabel.text = GamePlayer.Instance.LeagueComponent.cLeagueTeams[setting.LeftTeam.TeamId].strName;
            }
            if (GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(setting.RightTeam.TeamId))
            {
                this.EnemyTeamNameLabel.text = GamePlayer.Instance.LeagueComponent.cLeagueTeams[setting.RightTeam.TeamId].strName;
            }

            // When the teams are swapped, the two names trade places so they match the swapped
            // card sides set up in InitializeCards.
            if (GamePlayer.Instance.TeamSwapped == true)
            {
                string currentTeamName = this.MyTeamNameLabel.text;
                this.MyTeamNameLabel.text = this.EnemyTeamNameLabel.text;
                this.EnemyTeamNameLabel.text = currentTeamName;
            }

            this.InitializeCards(setting);
        }
    }

    /// <summary>
    /// The local player's cards always go on the left side and the opponent's on the right. hide is
    /// true when the local account plays in this match, and it is passed only for the enemy cards.
    /// Every card screen is then switched off; SetCardUIForReplay switches it on when the card is
    /// used.
    /// </summary>
    protected virtual void InitializeCards(MatchSetting setting)
    {
        this.myCards = GamePlayer.Instance.TeamSwapped ? setting.RightTeam.StrategyCards : setting.LeftTeam.StrategyCards;
        this.enemyCards = GamePlayer.Instance.TeamSwapped ? setting.LeftTeam.StrategyCards : setting.RightTeam.StrategyCards;

        bool hide = setting.LeftTeam.AccountId == GamePlayer.Instance.AccountId || setting.RightTeam.AccountId == GamePlayer.Instance.AccountId;

        this.InitCards(myCards, TeamSide.Left);
        this.InitCards(enemyCards, TeamSide.Right, hide);

        foreach (var card in leftCardInfoList)
        {
            if (card.screen != null)
            {
                card.screen.gameObject.SetActive(false);
            }
        }
        foreach (var card in rightCardInfoList)
        {
            if (card.screen != null)
            {
                card.screen.gameObject.SetActive(false);
            }
        }
    }

    public override void SetCardUIForReplay(Battle.FrameChanges snapshot)
    {
        foreach (var snap in snapshot.StrategyCardSnapshots)
        {
            List<ActiveCardInfo> infoList = this.leftCardInfoList;
            // The used side is mapped onto the displayed side. For example, with teams swapped, a
            // card used by Left is revealed in rightCardInfoList; without a swap, a card used by
            // Right is.
            if ((GamePlayer.Instance.TeamSwapped && snap.UsedTeam == TeamSide.Left) ||
                (!GamePlayer.Instance.TeamSwapped && snap.UsedTeam == TeamSide.Right))
            {
                infoList = this.rightCardInfoList;
            }

            // Every entry with a matching CardId is revealed, not only the first one.
            foreach (var info in infoList)
            {
                if (info.CardId == snap.StrategyCardId)
                {
                    // Unity's bool conversion on objects is false for unassigned or destroyed
                    // objects, so missing parts are skipped.
                    if (info.hidden)
                    {
                        info.hidden.SetActive(false);
                    }

                    if (info.screen)
                    {
                        info.screen.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ally portraits are checked before enemy portraits, and the first owner match is returned;
    /// null means neither array holds the entity.
    /// </summary>
    internal override HeroPortrait FindPortrait(EntityId id)
    {
        for (int i = 0; i < AllyPortraits.Length; ++i)
        {
            if (AllyPortraits[i].OwnerId == id)
            {
                return AllyPortraits[i];
            }
        }

        for (int i = 0; i < EnemyPortraits.Length; ++i)
        {
            if (EnemyPortraits[i].OwnerId == id)
            {
                return EnemyPortraits[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Looks up the first actor on the given side with this hero id and resolves its portrait by
    /// entity id. Any other side value, or no match, returns null.
    /// </summary>
    internal override HeroPortrait FindPortraitFromHeroId(TeamSide side, int heroId)
    {
        if (side == TeamSide.Left)
        {
            foreach (var actor in Parent.ActorComponent.LeftTeamActors)
            {
                if (actor.HeroId == heroId)
                {
                    return FindPortrait(actor.EntityId);
                }
            }
        }
        else if (side == TeamSide.Right)
        {
            foreach (var actor in Parent.ActorComponent.RightTeamActors)
            {
                if (actor.HeroId == heroId)
                {
                    return FindPortrait(actor.EntityId);
                }
            }
        }

        return null;
    }

    public override void ShowResultPopup()
    {
        var metaData = GamePlayer.Instance.CurrentMatchSetting.Metadata;
        // The game counts as the player's own when the local account is on either team; otherwise
        // it is being watched.
        bool myGame = GamePlayer.Instance.CurrentMatchSetting.LeftTeam.AccountId == GamePlayer.Instance.AccountId ||
                    GamePlayer.Instance.CurrentMatchSetting.RightTeam.AccountId == GamePlayer.Instance.AccountId;

        if (metaData.SeasonId >= 0 && myGame)
        {
            // 받았으면 팝업 보여주고, 아니면 받아야 함.
            if (GamePlayer.Instance.LeagueComponent.IsSetRewardReceived(metaData.DayOfWeek, metaData.HourIndex, metaData.Round))
            {
                // The popup is given the current battle summary together with the day, hour and
                // round from the metadata.
                SceneManager.Instance.ShowPopup<SceneCommonLeagueResult>(
                    PopupType.StageResultLeague,
                    result => result.Init(metaData.DayOfWeek, metaData.HourIndex, metaData.Round, Parent.LogicComponent.Summary));
            }
            else
            {
                // The loading overlay stays up while the request is out;
                // HandleLeagueSetSummaryMessage opens the next popup when a set summary message
                // comes in.
                SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
                SendManager.SendLeagueSetSummary(metaData.DayOfWeek, metaData.HourIndex, metaData.Round);
            }
        }
        else
        {
            // Off-season games and games the player is not in skip every result popup and return
            // to the league scene.
            SceneManager.Instance.ChangeScene("SceneLeagueNew");
        }
    }
}
