/*
 * Shows the battle HUD for a friend match by reusing the league HUD and changing how it is filled
 * and how the result is reported. Initialize runs the league setup first. It then fills the
 * portraits, the two team labels and the strategy cards itself; the base fills these only for
 * parents that are not a SceneBattleFriend. When the battle ends, the match summary goes to the
 * server as a friend mission result instead of the league set-reward flow.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;
using System;
using VALMEBEX.GameLogic.Logic;
using Newtonsoft.Json;
using VALMEBEX.GameLogic.Data;


public class BattleFriendUIComponent : BattleLeagueUIComponent
{
    public BattleFriendUIComponent()
    {
    }

    public override void Initialize(SceneBattle _parent, MatchSetting setting)

    {
        if (setting == null)
        {
            throw new ArgumentNullException("setting");
        }

        base.Initialize(_parent, setting);

        int idx = 0;
        // Each portrait array must have at least as many entries as its team has actors, because
        // the index grows with every actor.
        foreach (HeroActor actor in Parent.ActorComponent.LeftTeamActors)
        {
            this.AllyPortraits[idx].Initialize(actor, _parent);
            ++idx;
        }

        idx = 0;
        foreach (HeroActor actor in Parent.ActorComponent.RightTeamActors)
        {
            this.EnemyPortraits[idx].Initialize(actor, _parent);
            ++idx;
        }

        this.MyTeamNameLabel.text = string.Empty;
        this.EnemyTeamNameLabel.text = string.Empty;

        if (GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(setting.LeftTeam.TeamId))
        {
            this.MyTeamNameLabel.text = GamePlayer.Instance.LeagueComponent.cLeagueTeams[setting.LeftTeam.TeamId].strName;
        }

        // The enemy label keeps its empty text unless the selected friend id resolves to a known
        // friend.
        FriendInfo friend;
        if (GamePlayer.Instance.FriendComponent.TryGetMyFriendInfo(GamePlayer.Instance.FriendComponent.SelectedFriendId, out friend))
        {
            this.EnemyTeamNameLabel.text = friend.UserName;
        }

        this.InitializeCards(setting);
    }

    /// <summary>
    /// Replaces the league result handling, so no set-reward check or league popup happens here.
    /// </summary>
    public override void ShowResultPopup()
    {
        this.SendClearResult();
    }

    void SendClearResult()
    {
        var summary = Parent.LogicComponent.Battle.BattleSummary;

        if (summary != null)
        {
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
            // The end frame is turned into a TimeSpan so the clear time can be sent as seconds,
            // and the whole summary is sent as URL-escaped JSON.
            var ts = VALMEBEX.GameLogic.Services.TimeService.LogicFrameToTimeSpan(summary.EndFrame);
            var jsondata = JsonConvert.SerializeObject(summary);
            SendManager.SendFriendMissionBattle(GamePlayer.Instance.FriendComponent.SelectedFriendId, (float)ts.TotalSeconds, WWW.EscapeURL(jsondata));
        }
        else
        {
            // ERROR. go back to main scene
            SceneManager.Instance.ChangeScene("SceneMain");
        }
    }
}
