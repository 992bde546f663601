/*
 * Runs a friend battle on top of the league scene. It keeps its own UI component, found in Awake
 * after the league's own lookup, and returns it from UIComponent, so Initialize sets up that
 * component instead of the league one. When the scene is destroyed, it queues an action for the
 * next scene that opens the Friend popup and requests the selected friend's team info.
 */
using System;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class SceneBattleFriend : SceneBattleLeague
{
    private BattleLeagueUIComponent uiFriendComponent;

    public override BattleUIComponent UIComponent
    {
        get { return uiFriendComponent; }
    }

    protected override void Awake()
    {
        base.Awake();

        uiFriendComponent = gameObject.GetComponentInChildren<BattleFriendUIComponent>();
    }

    protected override void Initialize(MatchSetting matchSetting)
    {
        try
        {
            // Friend matches must carry the League match type, and their logic is initialized as a
            // league battle.
            DebugTools.Assert(matchSetting.MatchType == MatchTypes.League, "Assert!");

            LogicComponent.InitializeLeague(this, matchSetting);
            BackgroundComponent.Initialize(this, matchSetting, false);
            ActorComponent.Initialize(this, matchSetting);
            CameraComponent.Initialize(this, LogicComponent.Battle.BattleGroundData);
            uiFriendComponent.Initialize(this, matchSetting);

            subScenes = new System.Collections.Generic.Dictionary<BattleState, SubScene>();
                subScenes.Add(BattleState.Preparing, new PrepareSubScene(this));
                subScenes.Add(BattleState.InBattle, new InBattleSubScene(this));
                subScenes.Add(BattleState.ShowCard, new ShowCardSubScene(this));
                subScenes.Add(BattleState.ShowEnding, new ShowEndingSubScene(this));
                subScenes.Add(BattleState.None, new NullSubScene());
        }
        catch (Exception e)
        {
            ShowErrorHandlingPopup(e);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        RegisterPopup();
    }

    private void RegisterPopup()
    {
        // Runs when the next scene opens, not now, so the popup appears only after the battle has
        // been left.
        SceneManager.Instance.RegisterNextSceneOpenAction(() =>
        {
            SceneManager.Instance.ShowPopup<PanelBase>(PopupType.Friend, (popup) =>
            {
                popup.Show();

                SendManager.SendFriendTeamInfo(GamePlayer.Instance.FriendComponent.SelectedFriendId);
            });
        });
    }
}
