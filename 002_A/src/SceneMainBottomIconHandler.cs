/*
 * Shows or hides the notification markers on the main screen's bottom bar. Each marker's active
 * state is copied from a query on one of GamePlayer's components. OnEnable refreshes the markers,
 * messages received through MessagingSystem refresh subsets of them, and Update re-polls the
 * league, tournament and normal-explore-event markers about once a second. Listeners are attached
 * in Awake and detached in OnDestroy with the same type and handler pairs. OnButtonPopup routes
 * bottom-bar button clicks to popups by the name of the touched object.
 */
using UnityEngine;

/// <summary>
/// Carries no data; receiving it makes the handler re-run RefreshNoti.
/// </summary>
internal class RefreshMainBottomNotiMessage : BaseMessage
{
    public RefreshMainBottomNotiMessage()
    {
    }
}

public class SceneMainBottomIconHandler : MonoBehaviour {

    [SerializeField]
    private GameObject Noti_TeamManage;			//	팀멤버 관리
    [SerializeField]
    private GameObject Noti_Inventory;			// 장비(인벤토리)
    [SerializeField]
    private GameObject Noti_Friend;				// 친구
    [SerializeField]
    private GameObject Noti_Tournament_Reward;	// 토너먼트 보상 수령
    [SerializeField]
    private GameObject Noti_Tournament_Betting;	// 토너먼트 베팅 보상 수령

    [SerializeField]
    private GameObject Noti_League;				// 리그 보상 가능
    [SerializeField]
    private GameObject Noti_Postbox;			// 우편함 새로 온 우편
    [SerializeField]
    private GameObject Noti_Explore;		    // 일반 탐험

    [SerializeField]
    private GameObject Noti_NormalExploreEvent;
    [SerializeField]
    private GameObject Noti_GrowPackage;         // 성장 패키지

    [SerializeField]
    private GameObject Noti_Shop;               // 상점

    /// <summary>
    /// Seconds between the periodic refreshes in Update. LastUpdate starts at 0, so the first
    /// periodic refresh happens once Time.time passes 1.
    /// </summary>
    float Interval = 1f;
    float LastUpdate;

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(RefreshMainBottomNotiMessage), HandleRefreshMainBottomNotiMessage);
        MessagingSystem.Instance.AttachListener(typeof(RefreshNewMailIconMessage), HandleRefreshNewMailNotiMessage);
        // This message is routed to the mail handler, so it refreshes the postbox marker, not the
        // grow-package marker.
        MessagingSystem.Instance.AttachListener(typeof(RefreshGrowPackageRewardReceiableMessage), HandleRefreshNewMailNotiMessage);
        MessagingSystem.Instance.AttachListener(typeof(ReceiveMissionRewardMessage), HandleReceiveMissionRewardMessage);
        MessagingSystem.Instance.AttachListener(typeof(GrowthPackagePurchasedMessage), HandleGrowthPackagePurchasedMessage);
    }

    void OnDestroy()
    {
        // Detaches only when MessagingSystem.IsAlive reports true. Each detach must pass the same
        // type and delegate that Awake attached.
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(RefreshMainBottomNotiMessage), HandleRefreshMainBottomNotiMessage);
            MessagingSystem.Instance.DetachListener(typeof(RefreshNewMailIconMessage), HandleRefreshNewMailNotiMessage);
            MessagingSystem.Instance.DetachListener(typeof(RefreshGrowPackageRewardReceiableMessage), HandleRefreshNewMailNotiMessage);
            MessagingSystem.Instance.DetachListener(typeof(ReceiveMissionRewardMessage), HandleReceiveMissionRewardMessage);
            MessagingSystem.Instance.DetachListener(typeof(GrowthPackagePurchasedMessage), HandleGrowthPackagePurchasedMessage);
        }
    }

    /// <summary>
    /// Refreshes every marker except the normal explore event marker, which only Update refreshes.
    /// </summary>
    private void OnEnable()
    {
        RefreshNoti();
        RefreshTeamManage();
        RefreshTournament();
        RefreshLeagueNoti();
        RefreshExploreNoti();
        RefreshGrowPackageReward();
    }

    private bool HandleRefreshMainBottomNotiMessage(BaseMessage msg)
    {
        RefreshNoti();
        return true;
    }

    private bool HandleRefreshNewMailNotiMessage(BaseMessage msg)
    {
        RefreshPostboxNoti();
        return true;
    }

    private bool HandleRefreshGrowPackageRewardReceiableMessage(BaseMessage msg)
    {
        return true;
    }

    private bool HandleReceiveMissionRewardMessage(BaseMessage msg)
    {
        RefreshGrowPackageReward();
        return true;
    }

    private bool HandleGrowthPackagePurchasedMessage(BaseMessage msg)
    {
        RefreshGrowPackageReward();
        return true;
    }

    /// <summary>
    /// Dispatches on the name of the object currently under the touch. With no touched object, or
    /// with a name not listed below, nothing happens.
    /// </summary>
    public void OnButtonPopup()
    {
        if (UICamera.currentTouch.current == null)
        {
            return;
        }

        string buttonName = UICamera.currentTouch.current.name;

        switch (buttonName)
        {
            case "Button_Inventory":
                SceneManager.Instance.ShowInventory();
                break;
            case "Button_Mission":
                SceneManager.Instance.ShowPopup<SceneMission>(PopupType.Mission,
                    (popup) =>
                    {
                        if (popup != null)
                        {
                            popup.Show();
                        }
                    }, false);
                break;
            case "Button_Friend":

                // Friend and Collection play the select sound before opening their popup. The
                // inventory and mission cases play no sound here.
                SoundEffectManager.Instance.PlayClip("sfx_ui_select", true);

                SceneManager.Instance.ShowPopup<PanelBase>(PopupType.Friend,
                    (popup) =>
                    {
                        popup.Show();
                    }, false);
                break;
            case "Button_Collection":

                SoundEffectManager.Instance.PlayClip("sfx_ui_select", true);

                SceneManager.Instance.ShowPopup<PanelBase>(PopupType.Collection,
                    (popup) =>
                    {
                        popup.Show();
                    }, false);
                break;
        }
    }

    /// <summary>
    /// Refreshes the inventory, friend, postbox and shop markers. This is the set that
    /// RefreshMainBottomNotiMessage triggers.
    /// </summary>
    public void RefreshNoti()
    {
        RefreshNewInventory();
        RefreshFriend();
        RefreshPostboxNoti();
        RefreshShopNew();
    }

    private void RefreshTeamManage()
    {
        // The team marker is optional: if it is unassigned, this refresh is skipped. When it is
        // assigned, it shows if any of three conditions holds: unspent formation buff points, a
        // hero that finished promotion, or a hero ready to promote.
        if ( Noti_TeamManage )
        {
            Noti_TeamManage.SetActive( GamePlayer.Instance.FormationBuffLevelUpPoint > 0
                || GamePlayer.Instance.HeroesComponent.AnyHeroFinishedPromotion()
                || GamePlayer.Instance.HeroesComponent.AnyHeroReadyToPromote());
        }
    }

    private void RefreshNewInventory()
    {
        Noti_Inventory.SetActive(GamePlayer.Instance.InvenEquipComponent.IsAnyEquipNew(false));
    }

    private void RefreshFriend()
    {
        Noti_Friend.SetActive(GamePlayer.Instance.FriendComponent.IsNewFriendRequestReceived());
    }

    private void RefreshTournament()
    {
        // The reward and betting markers are driven by two independent tournament queries.
        Noti_Tournament_Reward.SetActive(GamePlayer.Instance.TournamentComponent.IsAnyReplayNotRewarded());
        Noti_Tournament_Betting.SetActive(GamePlayer.Instance.TournamentComponent.IsBettingReadyAndNotUsed());
    }

    private void RefreshLeagueNoti()
    {
        Noti_League.SetActive( GamePlayer.Instance.LeagueComponent.NeedToCheckLeagueResult );
    }

    private void RefreshPostboxNoti()
    {
        Noti_Postbox.SetActive(GamePlayer.Instance.PostBoxComponent.ShowNewMail());
    }

    private void RefreshExploreNoti()
    {
        Noti_Explore.SetActive(GamePlayer.Instance.PVEComponent.HasNormalAreaRewardToReceive());
    }

    private void RefreshNormalExploreEventNoti()
    {
        Noti_NormalExploreEvent.SetActive(GamePlayer.Instance.EventComponent.IsNormalAreaRewardEventOn());
    }

    private void RefreshGrowPackageReward()
    {
        // Called both from OnEnable and from the mission-reward and growth-package-purchase
        // handlers.
        Noti_GrowPackage.SetActive(GamePlayer.Instance.MissionComponent.IsGrowMissionRewardReceivable(false));
    }

    private void RefreshShopNew()
    {
        Noti_Shop.SetActive(GamePlayer.Instance.ShopComponent.AnyHeroCanBuyFromShop());
    }

    void Update()
    {
        // Throttled polling. For example, with LastUpdate at 10.0 the next refresh runs on the
        // first frame after 11.0, and LastUpdate then takes that frame's time, so the interval
        // never falls below 1 second.
        if (Time.time > LastUpdate + Interval)
        {
			LastUpdate = Time.time;
			RefreshLeagueNoti();
            RefreshTournament();
            RefreshNormalExploreEventNoti();
        }
    }
}
