/*
 * Adds league-specific unlock rules to the floating menu and reruns them whenever a quest reward
 * or league info message arrives. Once the base checks pass, a player with no league is let
 * through only while the configured quest is the current one, so the menu can be used to finish
 * that quest. A player waiting to join stays locked, and a league info request is sent once the
 * server time has passed the league start. Touching the menu while the league quest is unfinished
 * sends a join attempt instead of changing scene.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

public class SceneMainFloatingMenu_League : SceneMainFloatingMenu
{
    [SerializeField] private int QuestId;

    /// <summary>
    /// Unity calls this Awake instead of the base one, so Init has to be called here before the
    /// listeners are attached.
    /// </summary>
    private void Awake()
    {
        this.Init();

        MessagingSystem.Instance.AttachListener(typeof(QuestRewardMessage), this.HandleQuestRewardMessage);
        MessagingSystem.Instance.AttachListener(typeof(GetLeagueMessage), this.HandleGetLeagueMessage);
    }

    private void OnDestroy()
    {
        // Detaches only while the messaging singleton still exists.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(QuestRewardMessage), this.HandleQuestRewardMessage);
            MessagingSystem.Instance.DetachListener(typeof(GetLeagueMessage), this.HandleGetLeagueMessage);
        }
    }

    protected override bool CheckForbiddenPassed(out int errorMessageId, out string strArg)
    {
        errorMessageId = 0;

        if (base.CheckForbiddenPassed(out errorMessageId, out strArg))
        {
            if (GamePlayer.Instance.LeagueComponent.eLeagueState == GamePlayerLeague.LeagueState.eLeagueNone)
            {
                // 리그 퀘스트 완료하지 않았을 경우는 완료가 가능하도록 메뉴 활성화 
                if (this.QuestId != 0 && GamePlayer.Instance.MissionComponent.CurrentQuestId == this.QuestId)
                {
                    return true;
                }

                errorMessageId = 10600; // 리그 기능 개방 퀘스트를 완료해야 개방됩니다.
                return false;
            }
            else if(GamePlayer.Instance.LeagueComponent.eLeagueState == GamePlayerLeague.LeagueState.eLeagueWaitingJoin)
            {
                errorMessageId = 10600; // 리그 기능 개방 퀘스트를 완료해야 개방됩니다.

                if (GamePlayer.Instance.serverTime > GamePlayer.Instance.LeagueComponent.LeagueStartServerDateTime)
                {
                    SendManager.SendLeagueInfo();
                }
                return false;
            }
            else
                return true;
        }
        else
            return false;
    }

    public override void OnTouch()
    {
        int errorMessageId;
        string strArg;
        bool isForbiddenPassed = this.CheckForbiddenPassed(out errorMessageId, out strArg);

        if (isForbiddenPassed)
        {
            // A QuestId of 0 means no league quest is set, so every passing touch goes to the base
            // scene change.
            if (this.QuestId != 0 && GamePlayer.Instance.MissionComponent.CurrentQuestId == this.QuestId 
                && GamePlayer.Instance.MissionComponent.QuestMissionDic[this.QuestId].IsCompleted == false)
            {
                MessagingSystem.Instance.TriggerMessage(new TryLeagueJoinMessage());
            }
            else
            {
                // base.OnTouch runs the overridden CheckForbiddenPassed again, league state checks
                // included.
                base.OnTouch();
            }
        }
        else
        {
            SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_execute", true);
            SceneManager.Instance.ShowConfirmPopup(errorMessageId, strArg, string.Empty);
        }
    }

    private bool HandleQuestRewardMessage(BaseMessage msg)
    {
        this.InitMenuState();
        return true;
    }

    private bool HandleGetLeagueMessage(BaseMessage msg)
    {
        this.InitMenuState();
        return true;
    }
}
