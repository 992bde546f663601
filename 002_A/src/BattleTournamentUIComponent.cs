/*
 * Runs the tournament battle HUD. Initialize binds portraits for both teams and fills the round
 * message and team names from the tournament schedule entry for the current match id. When no
 * entry exists, it falls back to a common-match message, the player's name and the right team's
 * name. InitializeCards splits the strategy cards into the player's and the enemy's lists
 * according to TeamSwapped and hides every card's screen. SetCardUIForReplay then reveals the
 * screen of each card that is used. ShowResultPopup either asks the server for the tournament
 * summary or goes back to the tournament scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

public class BattleTournamentUIComponent : BattleUIComponent
{
    [SerializeField]
    private UILabel MyTeamNameLabel;
    [SerializeField]
    private UILabel EnemyTeamNameLabel;
    [SerializeField]
    private UILabel GameInfo;
    [SerializeField]
    private HeroPortrait[] AllyPortraits;
    [SerializeField]
    private HeroPortrait[] EnemyPortraits;
    [SerializeField]
    private UISprite LeagueGradeIcon;
    [SerializeField]
    private UILabel LeagueGradeTitle;

    /// <summary>
    /// Set in InitializeCards; index 0 always holds the viewing player's cards, whichever battle
    /// side they are on.
    /// </summary>
    private IList<int> myCards;
    private IList<int> enemyCards;


	public override void Initialize(SceneBattle _parent, MatchSetting setting)
    {
        if (setting == null)
        {
            throw new ArgumentNullException("setting");
        }

		// The null check comes before base initialization, so a null setting leaves the component
		// untouched.
		base.Initialize(_parent, setting);
        this.InitCardAnimator(_parent);

        int i = 0;

        foreach (HeroActor actor in _parent.ActorComponent.LeftTeamActors)
        {
            this.AllyPortraits[i].Initialize(actor, _parent);
            i++;
        }

        i = 0;

        foreach (HeroActor actor in _parent.ActorComponent.RightTeamActors)
        {
            this.EnemyPortraits[i].Initialize(actor, _parent);
            i++;
        }

        TournamentScheduleMatchExtended currentMatch;
        if (GamePlayer.Instance.TournamentComponent.MatchInfo.TryGetValue(GamePlayer.Instance.CurrentMatchSetting.Metadata.MatchId, out currentMatch))
        {
            string nextMatchString = string.Empty;

            // NextLevel values 2, 1 and 0 select messages 04, 05 and 06; any other value leaves
            // GameInfo empty.
            switch (currentMatch.NextLevel)
            {
                case 2:
                    nextMatchString = GameData.UITextRepository.Instance.GetText((int)TextKey.TournamentMessage_04);
                    break;
                case 1:
                    nextMatchString = GameData.UITextRepository.Instance.GetText((int)TextKey.TournamentMessage_05);
                    break;
                case 0:
                    nextMatchString = GameData.UITextRepository.Instance.GetText((int)TextKey.TournamentMessage_06);
                    break;
            }

            this.GameInfo.text = nextMatchString;
            this.MyTeamNameLabel.text = String.Empty;
            this.EnemyTeamNameLabel.text = String.Empty;

            // Player is indexed by the TeamSide value cast to int, so it needs entries for both
            // sides.
            int team1 = currentMatch.Player[(int)TeamSide.Left];
            int team2 = currentMatch.Player[(int)TeamSide.Right];

            TournamentSchedulePlayerInfoExtended team1Info = GamePlayer.Instance.TournamentComponent.FindPlayerInfo(team1);
            TournamentSchedulePlayerInfoExtended team2Info = GamePlayer.Instance.TournamentComponent.FindPlayerInfo(team2);

            if (team1Info != null && team2Info != null)
            {
                // When the account is the right-side player, the labels swap so MyTeamNameLabel
                // shows that account's team; otherwise the left entry is shown as the player's
                // team.
                if (team2Info.PlayerNo == GamePlayer.Instance.AccountId)
                {
                    this.MyTeamNameLabel.text = team2Info.TEAM_NAME;
                    this.EnemyTeamNameLabel.text = team1Info.TEAM_NAME;
                }
                else
                {
                    this.MyTeamNameLabel.text = team1Info.TEAM_NAME;
                    this.EnemyTeamNameLabel.text = team2Info.TEAM_NAME;
                }
            }
        }
		else
		{
			this.GameInfo.text = GameData.UITextRepository.Instance.GetText((int)TextKey.CommonMatch);
            
			this.MyTeamNameLabel.text = GamePlayer.Instance.PlayerName;
			this.EnemyTeamNameLabel.text = GamePlayer.Instance.CurrentMatchSetting.RightTeam.TeamName;
		}

        this.InitializeCards(setting);
    }

    private void InitializeCards(MatchSetting setting)
    {
        // When TeamSwapped is set, the player's cards come from the right team, so they still fill
        // the left-side card UI.
        myCards = GamePlayer.Instance.TeamSwapped ? setting.RightTeam.StrategyCards : setting.LeftTeam.StrategyCards;
        enemyCards = GamePlayer.Instance.TeamSwapped ? setting.LeftTeam.StrategyCards : setting.RightTeam.StrategyCards;

        // The match counts as the player's when the account is on either team; that flag is passed
        // only for the enemy cards.
        bool isPlayerMatch = setting.LeftTeam.AccountId == GamePlayer.Instance.AccountId || setting.RightTeam.AccountId == GamePlayer.Instance.AccountId;

        InitCards(myCards, TeamSide.Left, false);
        InitCards(enemyCards, TeamSide.Right, isPlayerMatch);

        // Every screen starts hidden so no card looks used; SetCardUIForReplay turns screens back
        // on as cards appear in snapshots.
        foreach (ActiveCardInfo card in leftCardInfoList)
        {
            if (card.screen != null)
            {
                card.screen.gameObject.SetActive(false);
            }
        }

        foreach (ActiveCardInfo card2 in rightCardInfoList)
        {
            if (card2.screen != null)
            {
                card2.screen.gameObject.SetActive(false);
            }
        }
    }

    public override void SetCardUIForReplay(Battle.FrameChanges snapshot)
    {
        foreach (Battle.CardUsage cardSnapshot in snapshot.StrategyCardSnapshots)
        {
            List<ActiveCardInfo> teamInfo = leftCardInfoList;

            // A card belongs to the enemy list when the Left team used it while swapped or the
            // Right team used it while not swapped. For example, a swapped match with a card used
            // by Left goes to rightCardInfoList.
            if ((GamePlayer.Instance.TeamSwapped == true && cardSnapshot.UsedTeam == TeamSide.Left)
                || (GamePlayer.Instance.TeamSwapped == false && cardSnapshot.UsedTeam == TeamSide.Right))
            {
                teamInfo = rightCardInfoList;
            }

            // Every entry whose CardId matches is updated, so duplicate card ids are all revealed.
            foreach (ActiveCardInfo cardInfo in teamInfo)
            {
                if (cardInfo.CardId == cardSnapshot.StrategyCardId)
                {
                    // Unity's object-to-bool conversion is false for null or destroyed objects, so
                    // missing widgets are skipped.
                    if (cardInfo.hidden) 
                    {
                        cardInfo.hidden.SetActive(false);    
                    }

                    if (cardInfo.screen) 
                    {
                        cardInfo.screen.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks ally portraits before enemy portraits and returns null when neither side matches.
    /// </summary>
    internal override HeroPortrait FindPortrait(EntityId id)
    {
        for (int i = 0; i < this.AllyPortraits.Length; i++)
        {
            if ((this.AllyPortraits[i].OwnerId == id))
            {
                return this.AllyPortraits[i];
            }
        }

        for (int i = 0; i < this.EnemyPortraits.Length; i++)
        {
            if ((this.EnemyPortraits[i].OwnerId == id))
            {
                return this.EnemyPortraits[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Resolves the hero id to the first actor with that id on the given side and returns that
    /// actor's portrait. Any other side, or no match, gives null.
    /// </summary>
    internal override HeroPortrait FindPortraitFromHeroId(TeamSide side, int heroId)
    {
        if (side == TeamSide.Left)
        {
            foreach (HeroActor actor in this.Parent.ActorComponent.LeftTeamActors)
            {
                if (actor.HeroId == heroId)
                {
                    return this.FindPortrait(actor.EntityId);
                }
            }
        }
        else if (side == TeamSide.Right)
        {
            foreach (HeroActor actor in this.Parent.ActorComponent.RightTeamActors)
            {
                if (actor.HeroId == heroId)
                {
                    return this.FindPortrait(actor.EntityId);
                }
            }
        }

        return null;
    }

    public override void ShowResultPopup()
    {
        MatchMetadata metadata = GamePlayer.Instance.CurrentMatchSetting.Metadata;
        bool isPlayerMatch = GamePlayer.Instance.CurrentMatchSetting.LeftTeam.AccountId == GamePlayer.Instance.AccountId ||
                             GamePlayer.Instance.CurrentMatchSetting.RightTeam.AccountId == GamePlayer.Instance.AccountId;

        // 보상이 가능하거나 플레이어의 매치일 경우 서버에 패킷 보내 실제 보상을 받는다.
        if (GamePlayer.Instance.TournamentComponent.IsRewardAvailable(metadata.MatchId) || isPlayerMatch)
        {
            // Shows the network loading overlay before the request; the reply handling is outside
            // this method.
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
            SendManager.SendTournamentSummary(metadata.MatchId);
        }
        else
        {
            // With no reward and no player involvement, it skips the server and changes to the
            // tournament scene directly.
            SceneManager.Instance.RequestChangeSceneTournament();
        }
    }
}
