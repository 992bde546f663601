/*
 * Shows the player's energy, social points, gold and cash in a shared top bar, and routes its
 * buttons to shop, mission, chat, option and main-scene actions. Awake wires two mission events
 * and two message listeners that stay attached until OnDestroy, while the energy-increase event is
 * held only between OnEnable and OnDisable. Each OnEnable redraws the labels, hides both tooltips
 * and decides which buttons and whether the daily bluestone badge suit the current scene. Chat and
 * announcement panels are spawned from the pool on first use, cached in fields, and handed back to
 * the pool in Despawned.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;
using System;
using System.Linq;
using Assets.GameClient.Script;
using DG.Tweening;

public class AccountResourcePanel : MonoBehaviour, IPoolableComponent
{
    [SerializeField]
    UILabel energy;
    [SerializeField]
    UILabel socialPoint;
    [SerializeField]
    UILabel gold;
    [SerializeField]
    UILabel cash;
    [SerializeField]
    TweenAlpha energyTooltip;
    [SerializeField]
    TweenAlpha socialTooltip;
    [SerializeField]
    GameObject Noti_Mission;
    /// <summary>
    /// Unlike ButtonMain and ButtonOption, this object is used in ActivateButtons without a null
    /// check, so it must be assigned.
    /// </summary>
    [SerializeField]
    GameObject DailyBluestoneActivated;
    [SerializeField]
    UILabel DailyBluestonePackageDuration;
    [SerializeField]
    UILabel DailyBluestonePackageAmount;
    [SerializeField]
    GameObject ButtonMain;
    [SerializeField]
    GameObject ButtonOption;

    /// <summary>
    /// Subscriptions made here are removed only in OnDestroy, so mission badges and user-info
    /// refreshes keep arriving even while the panel is disabled; RegisterObjects then fills in any
    /// label or tooltip the inspector left empty.
    /// </summary>
    void Awake()
    {
        GamePlayer.Instance.MissionComponent.PlayerMissionCompleted += new EventHandler<HeroMissionEventArgs>(MissionComponent_PlayerMissionCompleted);
        GamePlayer.Instance.MissionComponent.PlayerMissionAllRewarded += new EventHandler<HeroMissionEventArgs>(MissionComponent_PlayerMissionAllRewarded);

        MessagingSystem.Instance.AttachListener(typeof(UserInfoChangedMessage), new MessageHandlerDelegate(HandleUserInfoChangedMessage));
        MessagingSystem.Instance.AttachListener(typeof(AccountResourceActivateButtonsMessage), new MessageHandlerDelegate(HandleAccountResourceActivateButtonsMessage));

        RegisterObjects();
    }

    void OnEnable()
    {
        // Labels are redrawn from current player state each time the panel becomes active, because
        // energy changes made while it was disabled were not delivered to it.
        RefreshAccountResource();
        HideEnergyTooltip();
        HideSocialTooltip();
        RefreshMissionNoti();
        ActivateButtons();

        // Subscribed here rather than in Awake so energy updates reach the panel only while it is
        // enabled; OnDisable removes it, and a new delegate built from the same target and method
        // matches the one added, so the removal takes effect.
        GamePlayer.Instance.EnergyIncreased += new EventHandler<EnergyChangedEventArgs>(Instance_EnergyIncreased);
    }

    void OnDisable()
    {
        GamePlayer.Instance.EnergyIncreased -= new EventHandler<EnergyChangedEventArgs>(Instance_EnergyIncreased);
    }

    void OnDestroy()
    {
        GamePlayer.Instance.MissionComponent.PlayerMissionCompleted -= new EventHandler<HeroMissionEventArgs>(MissionComponent_PlayerMissionCompleted);
        GamePlayer.Instance.MissionComponent.PlayerMissionAllRewarded -= new EventHandler<HeroMissionEventArgs>(MissionComponent_PlayerMissionAllRewarded);

        // The messaging singleton may already be gone during teardown, so listeners are detached
        // only while IsAlive reports it still exists.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(UserInfoChangedMessage), new MessageHandlerDelegate(HandleUserInfoChangedMessage));
            MessagingSystem.Instance.DetachListener(typeof(AccountResourceActivateButtonsMessage), new MessageHandlerDelegate(HandleAccountResourceActivateButtonsMessage));
        }
    }

    /// <summary>
    /// Returns true only when the message really is a UserInfoChangedMessage; any other type leaves
    /// the labels untouched and reports false.
    /// </summary>
    bool HandleUserInfoChangedMessage(BaseMessage msg)
    {
        UserInfoChangedMessage convertedRealMessage = msg as UserInfoChangedMessage;
        if(convertedRealMessage != null)
        {
            RefreshAccountResource();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same pattern as the user-info handler: only an AccountResourceActivateButtonsMessage
    /// re-evaluates the buttons and yields true.
    /// </summary>
    bool HandleAccountResourceActivateButtonsMessage(BaseMessage msg)
    {
        AccountResourceActivateButtonsMessage convertedRealMessage = msg as AccountResourceActivateButtonsMessage;
        if (convertedRealMessage != null)
        {
            ActivateButtons();
            return true;
        }
        return false;
    }


    #region IPoolableComponent Members

    /// <summary>
    /// Nothing happens on spawn; the display refresh is left to OnEnable.
    /// </summary>
    public void Spawned()
    {

    }

    /// <summary>
    /// Returns the lazily spawned chat and announcement panels to the pool and clears the fields,
    /// so the next ChatPanel access or CreateAnnouncement call spawns new instances instead of
    /// touching despawned ones.
    /// </summary>
    public void Despawned()
    {
        if(chatPanel != null)
        {
            PrefabPoolingSingletonComponent.Instance.Despawn(chatPanel.gameObject);
            chatPanel = null;
        }

        if (announcement != null)
        {
            PrefabPoolingSingletonComponent.Instance.Despawn(announcement.gameObject);
            announcement = null;
        }
    } 

    #endregion

    #region Event Handler
    /// <summary>
    /// Clears the badge once every mission reward is taken; RefreshMissionNoti recomputes the same
    /// state from scratch on enable.
    /// </summary>
    void MissionComponent_PlayerMissionAllRewarded(object sender, HeroMissionEventArgs e)
    {
        Noti_Mission.SetActive(false);
    }

    void MissionComponent_PlayerMissionCompleted(object sender, HeroMissionEventArgs e)
    {
        Noti_Mission.SetActive(true);
    }

    /// <summary>
    /// The denominator here comes from MaxEnergy, whereas RefreshEnergy reads it from the account
    /// rank row; this handler also writes to energy without the null check the other label updates
    /// use.
    /// </summary>
    void Instance_EnergyIncreased(object sender, EnergyChangedEventArgs e)
    {
        energy.text = string.Format("{0}/{1}", e.Energy, GamePlayer.Instance.MaxEnergy);
    }
    #endregion

    /// <summary>
    /// For each field not set in the inspector, looks up a direct child by name; a missing child
    /// leaves the field null, and RefreshAccountResource, RefreshEnergy and the tooltip methods
    /// check for that before use.
    /// </summary>
    void RegisterObjects()
    {
        if (energy == null)
        {
            if (transform.FindChild("Energy"))
            {
                energy = transform.FindChild("Energy").GetComponent<UILabel>();
            }
        }

        if (socialPoint == null)
        {
            if (transform.FindChild("SocialPoint"))
            {
                socialPoint = transform.FindChild("SocialPoint").GetComponent<UILabel>();
            }
        }

        if (gold == null)
        {
            if (transform.FindChild("Gold"))
            {
                gold = transform.FindChild("Gold").GetComponent<UILabel>();
            }
        }

        if (cash == null)
        {
            if (transform.FindChild("Cash"))
            {
                cash = transform.FindChild("Cash").GetComponent<UILabel>();
            }
        }

        if (energyTooltip == null)
        {
            if (transform.FindChild("EnergyTooltip"))
            {
                energyTooltip = transform.FindChild("EnergyTooltip").GetComponent<TweenAlpha>();
            }
        }

        if (socialTooltip == null)
        {
            if (transform.FindChild("SocialTooltip"))
            {
                socialTooltip = transform.FindChild("SocialTooltip").GetComponent<TweenAlpha>();
            }
        }
    }

    /// <summary>
    /// Social points are always shown against a fixed 900, e.g. 1500 points become
    /// GetNumberString(1500) followed by "/900", regardless of rank.
    /// </summary>
    public void RefreshAccountResource()
    {
        if (socialPoint)
        {
            socialPoint.text = GameDataUtility.GetNumberString(GamePlayer.Instance.CurrentSocialPoint) + "/" + 900.ToString();
        }
        if (gold)
        {
            gold.text = GameDataUtility.GetNumberString(GamePlayer.Instance.CurrentGold);
        }

        if (cash)
        {
            cash.text = GameDataUtility.GetNumberString(GamePlayer.Instance.CurrentCash);
        }

        RefreshEnergy();
    }

    /// <summary>
    /// Example: 37 energy with a rank row whose energy is 60 shows "37/60"; if no row exists for
    /// the rank, only "37" is shown, and N0 adds group separators for larger values, such as
    /// "1,234" under an English culture.
    /// </summary>
    void RefreshEnergy()
    {
        if (energy == null)
        {
            return;
        }

        int curEnergy = GamePlayer.Instance.CurrentEnergy;
        AccountRankCSV accountRank = GameData.AccountRankRepository.Instance.Find(GamePlayer.Instance.PlayerRank);
        if (accountRank != null)
        {
            energy.text = string.Format("{0}/{1}", curEnergy, accountRank.energy);
        }
        else
        {
            energy.text = curEnergy.ToString("N0");
        }
    }

    /// <summary>
    /// Each call re-activates the tooltip and restarts the fade from its start; the text below
    /// requires a child named label_tooltipenergy and puts current/MaxEnergy on the first line and
    /// the energy time string on the second.
    /// </summary>
    public void PlayEnergyTooltip()
    {
        if (energyTooltip == null)
        {
            return;
        }

        energyTooltip.gameObject.SetActive(true);
        energyTooltip.ResetToBeginning();
        energyTooltip.PlayForward();
        energyTooltip.transform.FindChild("label_tooltipenergy").GetComponent<UILabel>().text = string.Format("{0}/{1}\n{2}", 
            GamePlayer.Instance.CurrentEnergy, GamePlayer.Instance.MaxEnergy, GamePlayer.Instance.GetEnergyTimeString());
    }

    /// <summary>
    /// Example: 450 points give "450/900"; at 900 or more the text becomes e.g. "900/900" followed
    /// by a newline and the reset-complete message, since par3 is empty below the cap.
    /// </summary>
    public void PlaySocialTooltip()
    {
        if (socialTooltip == null)
        {
            return;
        }

        socialTooltip.gameObject.SetActive(true);
        socialTooltip.ResetToBeginning();
        socialTooltip.PlayForward();

        UILabel label = socialTooltip.transform.FindChild("label_tooltipsocial").GetComponent<UILabel>();
        string messageSocial = "{0}/{1}{2}";
        object par1 = GamePlayer.Instance.CurrentSocialPoint;
        object par2 = 900;
        string par3;
        if (GamePlayer.Instance.CurrentSocialPoint >= 900)
            par3 = string.Format("\n{0}", GameData.UITextRepository.Instance.GetText((int)TextKey.MESSAGE_IS_COMPLETE_RESET_TIME));
        else
            par3 = string.Empty;
        label.text = string.Format(messageSocial, par1, par2, par3);
    }

    /// <summary>
    /// Hiding only deactivates the object; PlayEnergyTooltip reactivates it and rewinds the tween.
    /// </summary>
    public void HideEnergyTooltip()
    {
        if (energyTooltip == null)
        {
            return;
        }

        energyTooltip.gameObject.SetActive(false);
    }

    public void HideSocialTooltip()
    {
        if (socialTooltip == null)
        {
            return;
        }

        socialTooltip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Single click handler for the bar: it dispatches on the name of the object under the current
    /// touch, and does nothing while a tutorial balloon drag is in progress or nothing is touched.
    /// </summary>
    public void MsgClicked()
    {
        if (TutorialManager.Instance.CheckBalloonDrag())
        {
            return;
        }

        if (UICamera.currentTouch.current == null)
        {
            return;
        }

        string tgName = UICamera.currentTouch.current.name;

        if (tgName == "img_energybg") // energy click
        {
            PlayEnergyTooltip();
        }
        else if (tgName == "img_socialbg")
        {
            PlaySocialTooltip();
        }
        else if (tgName == "BtnAddEnergy")
        {
            // Without a shop row for the energy currency the click does nothing at all.
            ShopTable energyShop = ShopRepository.Instance.FindByObject(Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ENERGY);
            if (energyShop == null)
            {
                return;
            }

            AccountRankCSV accountRank = GameData.AccountRankRepository.Instance.Find(GamePlayer.Instance.PlayerRank);
            // At 999 energy or more a confirm popup replaces the buy popup and no placement
            // request is sent.
            if (GamePlayer.Instance.CurrentEnergy >= 999)
            {
                SceneManager.Instance.ShowConfirmPopup(10908, string.Empty);
                return;
            }

            SceneManager.Instance.ShowEnergyBuyPopup();

            TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.ClickBuyEnergy);
        }
        else if (tgName == "BtnAddCash")
        {
            // The cash path only asks for confirmation; OnConfirmBuyCash is bound by its method
            // name through EventDelegate, so renaming that method silently breaks the OK button.
            SceneManager.Instance.ShowOkCancelPopup(10920, new EventDelegate(this, "OnConfirmBuyCash"));

            TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.ClickBuyBluestone);
        }
    }

    public void OnConfirmBuyCash()
    {
        // The tab is set before the scene change so the shop opens on the cash tab.
        GamePlayer.Instance.ShopComponent.SelectedTabOnSceneShop = SceneShop.ShopTabs.Cash;
        SceneManager.Instance.ChangeScene("SceneShop");
    }

    public void OnButtonMission()
    {
        // The callback guards against a null popup, whereas OnButtonOption calls Show on it
        // directly.
        SceneManager.Instance.ShowPopup<SceneMission>(PopupType.Mission, (popup) =>
            {
                if(popup != null)
                {
                    popup.Show();
                }
            });
    }

    public void OnButtonMain()
    {
        // Inside the main scene the button just closes open panels instead of reloading the scene;
        // elsewhere it plays a click and switches to the main scene.
        if (SceneManager.Instance.CurrentSceneName.Equals("SceneMain"))
        {
            SceneManager.Instance.ClearAllPanel();
        }
        else
        {
            SoundEffectManager.Instance.PlayClip("sfx_click", true);
            SceneManager.Instance.ChangeScene("SceneMain");
        }
    }

    public void OnButtonChat()
    {
        // Chat stays locked until the tutorial is completed; afterwards the ChatPanel getter
        // spawns the panel on first use.
        if(TutorialManager.Instance.IsTutorialCompleted() == false)
        {
            SceneManager.Instance.ShowConfirmPopup("채팅 제한", "튜토리얼이 끝난 후에 채팅이 가능합니다.");
            return;
        }
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        ChatPanel.Show();
    }

    public void OnButtonOption()
    {
        SoundEffectManager.Instance.PlayClip("sfx_ui_select", true);
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.Option, (PanelBase popup) =>
        {
            popup.Show(); 
        });
        TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.ClickOption);
    }

    SceneCommonChat chatPanel = null;
    SceneCommonAnnounce announcement = null;

    /// <summary>
    /// Spawns Panel_Chat from the pool with the Scene lifecycle, parents it under the current
    /// scene's UI root and caches its SceneCommonChat; when spawning yields null, the cached field
    /// stays null and that is what is returned.
    /// </summary>
    SceneCommonChat ChatPanel
    {
        get
        {
            if (GameObjectService.IsComponentNull<SceneCommonChat>(chatPanel))
            {
                GameObject chatPanelPrefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommonPanel/Panel_Chat");
                GameObject chatPanelInstance = PrefabPoolingSingletonComponent.Instance.Spawn(chatPanelPrefab, GameObjectLifecycle.Scene);

                if (chatPanelInstance != null)
                {
                    GameObjectService.AddChildInstance(SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, chatPanelInstance);
                    chatPanel = chatPanelInstance.GetComponent<SceneCommonChat>();
                }
            }
            return chatPanel;
        }
    }

    //refreshMessage Callback
    public void ProcessChatMessage(ChatType type, string chatMessage)
    {
        // Messages arriving while the panel is inactive are dropped entirely, including Notify
        // announcements.
        if (!isActiveAndEnabled)
            return;
        //각각의 View가 채팅 메시지 처리
        if (GameObjectService.IsComponenetUpdatable<SceneCommonChat>(chatPanel))
            chatPanel.RefreshChatLog(type); // Refresh base on type
        // Notify messages also feed the announcement banner, which is created on the first such
        // message and reused afterwards.
        if (type == ChatType.Notify)
        {
            CreateAnnouncement();
            if (GameObjectService.IsComponenetUpdatable<SceneCommonAnnounce>(announcement))
                announcement.SetAnnounce(chatMessage);
        }
    }

    /// <summary>
    /// Unlike the chat panel, the announcement uses the Game lifecycle and its component is
    /// searched in the children of the spawned root.
    /// </summary>
    void CreateAnnouncement()
    {
        if (GameObjectService.IsComponentNull<SceneCommonAnnounce>(announcement))
        {
            GameObject announcementPrefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommonPanel/Panel_Announcemnent");
            GameObject announcementInstance = PrefabPoolingSingletonComponent.Instance.Spawn(announcementPrefab, GameObjectLifecycle.Game);

            if (announcementInstance != null)
            {
                GameObjectService.AddChildInstance(SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, announcementInstance);
                announcement = announcementInstance.GetComponentInChildren<SceneCommonAnnounce>();
            }
        }
    }

    /// <summary>
    /// Before the first Notify message no announcement exists, so this and DisableAnnouncement do
    /// nothing.
    /// </summary>
    public void EnableAnnouncement()
    {
        if (GameObjectService.IsComponentNotNull(announcement))
        {
            announcement.gameObject.SetActive(true);
        }
    }

    public void DisableAnnouncement()
    {
        if (GameObjectService.IsComponentNotNull(announcement))
        {
            announcement.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the full state from the mission component instead of relying on the completion events,
    /// which only report changes.
    /// </summary>
    void RefreshMissionNoti()
    {
        if (Noti_Mission)
        {
            Noti_Mission.SetActive(GamePlayer.Instance.MissionComponent.HasCompletedButNotRewardedMission());
        }
    }

    /// <summary>
    /// The main-scene button is shown everywhere except the main scene, and the option button only
    /// there; the daily bluestone badge additionally needs an active package.
    /// </summary>
    void ActivateButtons()
    {
        bool isMainScene = SceneManager.Instance.CurrentSceneName.Equals("SceneMain");

        if (ButtonMain)
        {
            ButtonMain.SetActive(!isMainScene);
        }

        if (ButtonOption)
        {
            ButtonOption.SetActive(isMainScene);
        }

        bool showDailyBluestone = false;
        // The badge is allowed only when no panel is on top or the top panel is not full-screen.
        showDailyBluestone = (SceneManager.Instance.TopPanel == null || SceneManager.Instance.TopPanel.PanelType != PanelType.FullScreen);

        int packageProductID = 0;
        // Products are checked in this fixed order and the first purchased one wins; e.g. with
        // both 10021 and 10022 bought, 10021 is used.
        if (GamePlayer.Instance.ShopComponent.HasPurchasedProduct(10023))
        {
            packageProductID = 10023;
        }
        else if(GamePlayer.Instance.ShopComponent.HasPurchasedProduct(10021))
        {
            packageProductID = 10021;
        }
        else if (GamePlayer.Instance.ShopComponent.HasPurchasedProduct(10022))
        {
            packageProductID = 10022;
        }

        // With no package the id stays 0 and is still passed here; the result is then ignored
        // because the check below forces the badge off.
        DateTime dailyBluestonePackageEndDateTime = GamePlayer.Instance.ShopComponent.GetEndDayOfProduct(packageProductID);

        // An expired package hides the badge even though it was purchased.
        if (packageProductID != 0 && dailyBluestonePackageEndDateTime < GamePlayer.Instance.serverTime)
        {
            showDailyBluestone = false;
        }

        showDailyBluestone = showDailyBluestone && packageProductID != 0;

        DailyBluestoneActivated.SetActive(isMainScene && showDailyBluestone);

        if (isMainScene && showDailyBluestone)
        {
            // The duration line receives month, day and the weekday name formatted with the ko-KR
            // culture, whatever the device culture.
            DailyBluestonePackageDuration.text = GameData.UITextRepository.Instance.GetText((int)TextKey.MESSAGE_BLUESTONE_DAILY_PACKAGE_USE_INFO_FORMAT, dailyBluestonePackageEndDateTime.Month.ToString(), dailyBluestonePackageEndDateTime.Day.ToString(),
                dailyBluestonePackageEndDateTime.ToString("dddd", System.Globalization.CultureInfo.GetCultureInfo("ko-KR")));

            // The recharge amount is the first reward entry of the matching product, or 0 when the
            // product has no rewards.
            IAPRewardTable table = A.IAPRewardRepository.Instance.Rewards.FirstOrDefault(reward => reward.ProductId == packageProductID);

            int bluestoneQuantity = 0;
            if(table != null && table.RewardList.Count > 0)
            {
                bluestoneQuantity = table.RewardList[0].Amount;
            }

            DailyBluestonePackageAmount.text = GameData.UITextRepository.Instance.GetText((int)TextKey.MESSAGE_BLUESTONE_DAILY_PACKAGE_RECHARGE_INFO_FORMAT, bluestoneQuantity.ToString());
        }
    }
}
