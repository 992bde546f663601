/*
 * Drives the arena lobby scene and defines the messages other arena panels use to reach it. Start
 * sets up the scene, requests the player's arena teams under a loading indicator, opens the battle
 * result or history popup depending on how the scene was reached, and refreshes the player's
 * panel. Awake attaches one listener per message type and OnDestroy detaches them. The handlers
 * open popups through SceneManager.ShowPopup, and each callback checks the popup for null before
 * using it.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using System;

/// <summary>
/// Carries no data. Receiving it refreshes the player's arena panel and tutorial state.
/// </summary>
internal class ArenaRefreshInfoMessage : BaseMessage
{
}

/// <summary>
/// Carries the opponent record shown in the opponent info popup.
/// </summary>
internal class ArenaShowRankDetailMessage : BaseMessage
{
    public ArenaShowRankDetailMessage(A.ArenaOpponentInfo rank)
    {
        Ranking = rank;
    }

    public A.ArenaOpponentInfo Ranking { get; private set; }
}

internal class ArenaShowMyRankDetailMessage : BaseMessage
{
}

public class ShowArenaTeamManageMessage : BaseMessage
{
}

/// <summary>
/// Carries the reward info for the defense info popup. The handler ignores a message whose
/// DefenseInfo is null.
/// </summary>
public class ShowDefenseInfoMessage : BaseMessage
{
    public ShowDefenseInfoMessage(A.ArenaRankRewardInfo info)
    {
        DefenseInfo = info;
    }

    public A.ArenaRankRewardInfo DefenseInfo { get; set; }
}

public class SceneArena : SceneBase
{
    [SerializeField]
    private UITexture ArenaBG;

    [SerializeField]
    private ArenaTeamInfoUI MyArenaInfo;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(ArenaRefreshInfoMessage), HandleArenaRefreshInfoMessage);
        MessagingSystem.Instance.AttachListener(typeof(ArenaShowRankDetailMessage), HandleArenaShowRankDetailMessage);
        MessagingSystem.Instance.AttachListener(typeof(ShowArenaTeamManageMessage), HandleShowArenaTeamManageMessage);
        MessagingSystem.Instance.AttachListener(typeof(ArenaShowMyRankDetailMessage), HandleArenaShowMyRankDetailMessage);
        MessagingSystem.Instance.AttachListener(typeof(ShowDefenseInfoMessage), HandleShowDefenseInfoMessage);
    }

    protected override void Start()
    {
        base.InitScene();
        CommonUIManager.Instance.ShowTopAccountPanel();
        ArenaBG.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/ArenaMainBG");

        SceneManager.Instance.ShowNetLoading(true);
        SendManager.SendArenaTeam();

        // 의도 : 아레나 배틀끝나고 오면 승리/패배 수령 팝업을 보여주기
        if (SceneManager.Instance.PreviousSceneName.Contains("Battle") && !GamePlayer.Instance.ArenaComponent.IsReplay)
        {
            // The result popup opens only when returning from a scene whose name contains
            // "Battle", and not for a replay.
            SceneManager.Instance.ShowPopup<PanelBase>(PopupType.ArenaBattleMatchResult, delegate(PanelBase popup)
            {
                if (popup != null)
                {
                    popup.Show();
                }
            });
        }

        if (GamePlayer.Instance.ArenaComponent.IsReplay)
        {
            OnHistoryButtonClicked();
            // The flag is cleared after history is requested, so a later Start does not reopen
            // history unless a replay sets it again.
            GamePlayer.Instance.ArenaComponent.IsReplay = false;
        }

        RefreshArenaInfo();
    }

    private void OnDestroy()
    {
        // Detaching is skipped once the messaging singleton is no longer alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ArenaRefreshInfoMessage), HandleArenaRefreshInfoMessage);
            MessagingSystem.Instance.DetachListener(typeof(ArenaShowRankDetailMessage), HandleArenaShowRankDetailMessage);
            MessagingSystem.Instance.DetachListener(typeof(ShowArenaTeamManageMessage), HandleShowArenaTeamManageMessage);
            MessagingSystem.Instance.DetachListener(typeof(ArenaShowMyRankDetailMessage), HandleArenaShowMyRankDetailMessage);
            MessagingSystem.Instance.DetachListener(typeof(ShowDefenseInfoMessage), HandleShowDefenseInfoMessage);
        }
    }

    private bool HandleArenaRefreshInfoMessage(BaseMessage msg)
    {
        RefreshArenaInfo();
        return true;
    }

    private bool HandleArenaShowRankDetailMessage(BaseMessage msg)
    {
        var message = msg as ArenaShowRankDetailMessage;
        if (message != null)
        {
            SceneManager.Instance.ShowPopup<ArenaOpponentInfo>(PopupType.ArenaOpponentInfo, (ArenaOpponentInfo popup) =>
            {
                if (popup != null)
                {
                    popup.Init(message.Ranking);
                }
            });
            return true;
        }
        // Returns false only when the message is not an ArenaShowRankDetailMessage. The other
        // handlers always return true.
        return false;
    }

    private bool HandleShowArenaTeamManageMessage(BaseMessage msg)
    {
        OnSetTeamButtonClicked();
        return true;
    }

    private bool HandleArenaShowMyRankDetailMessage(BaseMessage msg)
    {
        SceneManager.Instance.ShowPopup<ArenaOpponentInfo>(PopupType.ArenaOpponentInfo, (ArenaOpponentInfo popup) =>
        {
            if (popup != null)
            {
                popup.InitMine();
            }
        });
        return true;
    }

    private bool HandleShowDefenseInfoMessage(BaseMessage msg)
    {
        var message = msg as ShowDefenseInfoMessage;
        if (message != null && message.DefenseInfo != null)
        {
            SceneManager.Instance.ShowPopup<ArenaDefenseInfoPopup>(PopupType.ArenaDefenseInfo, (ArenaDefenseInfoPopup popup) =>
            {
                if (popup != null)
                {
                    popup.ShowDefenseInfo(message.DefenseInfo);
                }
            });
        }
        // Returns true even when the message carried no info and nothing opened.
        return true;
    }

    /// <summary>
    /// After the panel refresh, an active tutorial (current id above 0) is advanced. Otherwise, a
    /// tutorial matched for this point is started if its id is above 0.
    /// </summary>
    private void RefreshArenaInfo()
    {
        MyArenaInfo.RefreshMyArenaInfo();

        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
        {
            TutorialManager.Instance.ProcessTutorial();
        }
        else if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
        {
            TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
        }
    }

    public void OnRewardButtonClicked()
    {
        // Each button handler opens its own popup type and calls Show on it once the popup is
        // delivered.
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.ArenaRankReward, delegate(PanelBase popup)
        {
            if (popup != null)
            {
                popup.Show();
            }
        });
    }

    public void OnSetTeamButtonClicked()
    {
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.ArenaTeamManage, delegate(PanelBase popup)
        {
            if (popup != null)
            {
                popup.Show();
            }
        });
    }

    public void OnHistoryButtonClicked()
    {
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.ArenaHistory, delegate(PanelBase popup)
        {
            if (popup != null)
            {
                popup.Show();
            }
        });
    }

    public void OnMedalShopButtonClicked()
    {
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.ArenaShop, delegate(PanelBase popup)
        {
            if (popup != null)
            {
                popup.Show();
            }
        });
    }
}
