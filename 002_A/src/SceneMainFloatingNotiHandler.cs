/*
 * Toggles the notification badges on the main scene's floating menus from the player's research,
 * raid and conquest data, and shows or hides an event object based on a stored game constant.
 * Every badge is refreshed when the component is enabled. After that, only the research badge is
 * polled, once per second. Badges are hidden by disabling their UISprite, while the event object
 * is switched with SetActive.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;

public class SceneMainFloatingNotiHandler : MonoBehaviour
{
    [SerializeField] private GameObject Noti_Research;
    [SerializeField] private GameObject Noti_ResearchLevel;
    [SerializeField] private GameObject Noti_Raid;
    [SerializeField] private GameObject Noti_Raid_ING;
    [SerializeField] private GameObject Noti_ConquestReward;
    [SerializeField] private GameObject Noti_ConquestNew;

    [SerializeField] private GameObject SpecterChaseEvent;

    private float LastUpdate;
    private float Interval = 1f;

    private void OnEnable()
    {
        this.RefreshResearchNoti();

        this.RefreshResearchLevelupNoti();

        this.RefreshRaidNoti();

        this.RefreshConquestNoti();

        this.RefreshSpecterChaseEvent();
    }

    private void Update()
    {
        // Example: with LastUpdate at 3.2 and Interval at 1, the next refresh happens on the first
        // frame after Time.time passes 4.2. LastUpdate starts at 0, so the first poll comes after
        // one second of play.
        if (Time.time > this.LastUpdate + this.Interval)
        {
            this.LastUpdate = Time.time;
            this.RefreshResearchNoti();
        }
    }

    private void RefreshResearchNoti()
    {
        System.DateTime timeChargeWillComplete;

        this.Noti_Research.GetComponent<UISprite>().enabled = GamePlayer.Instance.ResearchLabComponent.CanReceiveEnergy(out timeChargeWillComplete);
    }

    private void RefreshResearchLevelupNoti()
    {
        this.Noti_ResearchLevel.GetComponent<UISprite>().enabled = GamePlayer.Instance.ResearchLabComponent.CheckResearchLevelUp();
    }

    private void RefreshRaidNoti()
    {
        this.Noti_Raid.GetComponent<UISprite>().enabled = GamePlayer.Instance.RaidComponent.CanReceiveRaidReward();
        this.Noti_Raid_ING.GetComponent<UISprite>().enabled = GamePlayer.Instance.RaidComponent.IsAnyRealRaidPlaying() && GamePlayer.Instance.RaidComponent.CanAnyRealRaidJoinBattle();
    }

    private void RefreshConquestNoti()    
    {
        this.Noti_ConquestReward.GetComponent<UISprite>().enabled = GamePlayer.Instance.ConquestComponent.IsAnyConquestCompleted();
        this.Noti_ConquestNew.GetComponent<UISprite>().enabled = GamePlayer.Instance.ConquestComponent.IsAnyConquestToSend();
    }

    private void RefreshSpecterChaseEvent()
    {
        string checkShowEvent = GameConstantSQLiteRepository.Instance.GetString("ShowSpecterChaseEvent");

        // Only the exact string "1" shows the event, and an empty or missing constant hides it.
        bool bIsShowEvent = (string.IsNullOrEmpty(checkShowEvent) == false && checkShowEvent.Equals("1"));

        this.SpecterChaseEvent.SetActive(bIsShowEvent);
    }
}
