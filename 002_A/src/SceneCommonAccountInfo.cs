/*
 * Runs the account panel: each enable refreshes name, rank, experience, account code and build
 * version, sets the logout, migration and game-platform buttons by login type, and refreshes the
 * player's own thumbnail. A picker lays out the profile image and hero skins in a pooled grid of
 * ProfileThumb slots whose GameObject names encode hero and skin index, and clicks parse those
 * names to request a main-hero change. Listeners attached in Awake and detached in OnDestroy close
 * the picker on a thumbnail change message and refresh the platform buttons on connect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

public class SceneCommonAccountInfo : PanelBase
{
    /// <summary>
    /// Lower bound on how many slots FillThumbnail adds when the pool is too small, so the pool
    /// grows in batches of at least twenty.
    /// </summary>
    private const int defaultSlotCount = 20;

    [SerializeField]
    private UILabel nickNameLabel;
    [SerializeField]
    private UILabel rankLabel;
    [SerializeField]
    private UILabel expLabel;
    [SerializeField]
    private UILabel AccountId;
    [SerializeField]
    private UILabel npsnLabel;
    [SerializeField]
    private UILabel versionLabel;
    [SerializeField]
    private GameObject btnLogout;
    [SerializeField]
    private GameObject btnMigration;
    [SerializeField]
    private UILabel GameCenterLabel_NotConnected;
    [SerializeField]
    private UILabel GameCenterLabel_Connected;
    [SerializeField]
    private GameObject Button_ConnectGameCenter;
    [SerializeField]
    private GameObject Button_GameCenterConnected;
    [SerializeField]
    private ProfileThumb myThumb;
    [SerializeField]
    private GameObject groupThumbnail;
    [SerializeField]
    private GameObject thumbPrefab;
    [SerializeField]
    private UIScrollView thumbsScroll;
    [SerializeField]
    private UIGrid thumbsGrid;
    [SerializeField]
    private UISprite[] GameCenterIconList;
    /// <summary>
    /// Pool of picker slots reused across fills; it grows in FillThumbnail and is never shrunk, so
    /// extra slots are blanked instead of removed.
    /// </summary>
    List<ProfileThumb> ProfileThumbsList = new List<ProfileThumb>();

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(ProfileThumbChangeMessage), new MessageHandlerDelegate(HandleProfileThumbChangeMessage));
        MessagingSystem.Instance.AttachListener(typeof(GamePlatformConnectedMessage), new MessageHandlerDelegate(HandleGamePlatformConnectedMessage));

        // If any hero skin is out of sync, the full skin list is requested and the network loading
        // indicator is shown.
        if (GamePlayer.Instance.HeroesComponent.AnyHeroSkinNotSynced())
        {
            SendManager.SendSkinListAll();
            SceneManager.Instance.ShowNetLoading();
        }
    }

    private void OnDestroy()
    {
        // The messaging singleton may already be gone when this panel is destroyed, so detaching
        // is skipped unless it is still alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ProfileThumbChangeMessage), new MessageHandlerDelegate(HandleProfileThumbChangeMessage));
            MessagingSystem.Instance.DetachListener(typeof(GamePlatformConnectedMessage), new MessageHandlerDelegate(HandleGamePlatformConnectedMessage));
        }
    }

    private bool HandleProfileThumbChangeMessage(BaseMessage msg)
    {
        ProfileThumbChangeMessage message = msg as ProfileThumbChangeMessage;
        // Returns false for any message that is not a ProfileThumbChangeMessage, leaving the
        // picker open.
        if (message != null)
        {
            OnMainHeroChanged();
            return true;
        }
        return false;
    }

    private bool HandleGamePlatformConnectedMessage(BaseMessage msg)
    {
        SetGameCenterButton();
        return true;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        groupThumbnail.SetActive(false);

        bool IsGuest = (NPAManager.Instance.loginPlatform == NPAManager.LoginPlatform.Guest);
        // On Steam the logout button always shows; elsewhere guests get no logout button, and only
        // guests get the migration button.
        if (CommunicationManager.Instance.IsSteam)
        {
            btnLogout.SetActive(true);
        }
        else
        {
            btnLogout.SetActive(!IsGuest);
        }
        btnMigration.SetActive(IsGuest);

        SetGameCenterIcons();
        SetGameCenterButton();
        SetMyInfo();
        SetMyThumbnail();
    }

    private void SetMyInfo()
    {
        nickNameLabel.text = GamePlayer.Instance.PlayerName;
        rankLabel.text = string.Format("{0} {1}", GameData.UITextRepository.Instance.GetText(10620), GamePlayer.Instance.PlayerRank);
        expLabel.text = string.Format("{0} {1}", GameData.UITextRepository.Instance.GetText(10621), GamePlayer.Instance.GetAccountXP());
        
        npsnLabel.text = GameData.UITextRepository.Instance.GetText(10613, NPAManager.Instance.strNPACode);

        // With an auto-incremented assembly version, Build counts days since the start of 2000 and
        // Revision counts seconds since midnight divided by two; Build 3 and Revision 1800 give
        // 01:00 on the fourth day.
        System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        System.DateTime start = new System.DateTime(2000, 1, 1, 0, 0, 0);
        System.TimeSpan diff = new System.TimeSpan(version.Build, 0, 0, version.Revision * 2);
        System.DateTime compiled_time = start.Add(diff);

        // Joins application version, patch version text and the derived build time (yyyyMMdd-HHmm)
        // with hyphens.
        string internalVersion = ApplicationInfo.ApplicationVersion() + "-" + PatchHistory.Instance.VersionText + "-" + compiled_time.ToString("yyyyMMdd-HHmm");
        versionLabel.text = "Version: " + internalVersion;
    }

    private void SetMyThumbnail()
    {
        if (!myThumb) { return; }
        myThumb.SetMyThumb();
    }

    void SetGameCenterIcons()
    {
        string strTexName = string.Empty; 
        strTexName = "CBT_Icon/Option_GameCenter_01";

        // Every icon gets the same sprite from the NewGameUI atlas; a null or empty array is
        // skipped.
        if (GameCenterIconList != null && GameCenterIconList.Length > 0)
        {
            for (int Idx = 0; Idx != GameCenterIconList.Length; Idx++)
            {
                NGUIService.SetUISprite("NewGameUI", strTexName, GameCenterIconList[Idx]);
            }
        }
    }

    void SetGameCenterButton()
    {
        bool isConnected = NPAManager.Instance.IsGamePlatformConnected();

        // Exactly one of the two buttons is active, matching the current connection state.
        Button_ConnectGameCenter.SetActive(!isConnected);
        Button_GameCenterConnected.SetActive(isConnected);

        SetGameCenterLabel();
    }

    void SetGameCenterLabel()
    {
        int NotConnectedStringId = 0;
        int ConnectedStringId = 0;

        NotConnectedStringId = 10060;
        ConnectedStringId = 10061;

        GameCenterLabel_NotConnected.text = GameData.UITextRepository.Instance.GetText(NotConnectedStringId);
        GameCenterLabel_Connected.text = GameData.UITextRepository.Instance.GetText(ConnectedStringId);
    }

    public void OnClickConnectGameCenter()
    {
        if (NPAManager.Instance.IsGamePlatformConnected()) { return; }
        NPAManager.Instance.ConnectGamePlatform();
    }

    public void OnClickDisconnectGameCenter()
    {
        if (!NPAManager.Instance.IsGamePlatformConnected()) { return; }
        NPAManager.Instance.LogoutGamePlatform();
    }

    public void OnClickSetThumbnail()
    {
        ShowSelectMode();
    }

    public void OnClickCloseSetThumbnail()
    {
        groupThumbnail.SetActive(false);
    }

    public void OnClickMigration()
    {
        NPAManager.Instance.Login();
    }

    public void OnClickLogout()
    {
        // Shows an OK/Cancel popup with text id 26004 and hands it LoginService.LogoutGameAndNPA
        // as the callback.
        SceneManager.Instance.ShowOkCancelPopup(26004, new EventDelegate(LoginService.LogoutGameAndNPA));
    }

    void ShowSelectMode()
    {
        groupThumbnail.SetActive(true);
        FillThumbnail();
    }

    void FillThumbnail()
    {
        // add my picture if available
        int thumbnailCount = string.IsNullOrEmpty(GamePlayer.Instance.ProfileImageURL) ? 0 : 1;

        // count skins
        ICollection<PlayerHero> playerHeroes = GamePlayer.Instance.HeroesComponent.PlayerHeroes;
        // Each hero adds GetSkinCount(true) slots; with a profile image and two heroes counting 3
        // and 2, thumbnailCount is 6.
        foreach (PlayerHero playerHero in playerHeroes)
        {
            thumbnailCount += playerHero.GetSkinCount(true);
        }

        // The pool grows by the shortfall but never by fewer than defaultSlotCount: 15 slots
        // needing 18 add 20 for 35, while 0 slots needing 23 add 23.
        if (ProfileThumbsList.Count < thumbnailCount)
        {
            // setting because Facebook image is asynchronously loaded
            int maxCount = thumbnailCount - ProfileThumbsList.Count;
            if (maxCount < defaultSlotCount)
            {
                maxCount = defaultSlotCount;
            }

            for (int i = 0; i < maxCount; i++)
            {
                GameObject thumbGo = NGUITools.AddChild(thumbsGrid.gameObject, thumbPrefab);
                if (thumbGo != null)
                {
                    thumbGo.name = @"emptySlot";
                    ProfileThumb thumb = thumbGo.GetComponent<ProfileThumb>();
                    if (thumb != null)
                    {
                        ProfileThumbsList.Add(thumb);
                    }
                    else
                    {
                        // A prefab instance without a ProfileThumb is destroyed, so the list holds
                        // only ProfileThumb slots.
                        Destroy(thumbGo);
                    }
                }
            }
        }

        // first is My profile image
        bool usingMyImage = false;
        if (!string.IsNullOrEmpty(GamePlayer.Instance.ProfileImageURL))
        {
            // Slot 0 takes the profile image and is marked selected while MainHeroIdx is 0.
            ProfileThumb thumb = ProfileThumbsList[0];
            thumb.SetUrlThumb(GamePlayer.Instance.AccountId, GamePlayer.Instance.ProfileImageURL);
            thumb.SetSelected(GamePlayer.Instance.MainHeroIdx == 0);
            // Slots are reused, so the click handler is replaced rather than added, which avoids
            // firing it several times or keeping a handler from an earlier fill.
            EventDelegate.Set(thumb.GetComponent<UIEventTrigger>().onClick, OnClickMyProfileImage);
            // This name has no skin part, which is why this slot uses its own click handler
            // instead of OnClickHeroSkin's name parsing.
            thumb.name = @"herothumb_0";
            usingMyImage = true;
        }

        // put thumbnails
        int thumbIdx = (usingMyImage ? 1 : 0);
        // Per hero: the default skin (index 0) first, then each index from GetSkinIdxList, each
        // taking the next slot in order.
        foreach (PlayerHero playerHero in playerHeroes)
        {
            // put default skin first
            int skinIdx = 0;
            SetSkinThumb(ProfileThumbsList[thumbIdx], playerHero, skinIdx);

            thumbIdx++;

            // put rest of skins
            List<int> targetHeroSkinIdxList = new List<int>(playerHero.GetSkinIdxList());
            if (targetHeroSkinIdxList.Count > 0)
            {
                for (int j = 0; j < targetHeroSkinIdxList.Count; j++)
                {
                    skinIdx = targetHeroSkinIdxList[j];

                    SetSkinThumb(ProfileThumbsList[thumbIdx], playerHero, skinIdx);
                    
                    thumbIdx++;
                }
            }
        }

        // Leftover slots from a larger earlier fill or from batch growth are blanked and
        // deselected rather than removed.
        for (int i = thumbIdx; i < ProfileThumbsList.Count; i++)
        {
            ProfileThumb thumb = ProfileThumbsList[i];
            thumb.SetHeroThumb(string.Empty);
            thumb.SetSelected(false);
        }

        // Reposition lays the grid out after slot changes, and the scroll view returns to its
        // start.
        thumbsGrid.Reposition();
        thumbsScroll.ResetPosition();
    }

    void OnClickMyProfileImage()
    {
        // Hero index 0 with skin index 0 is sent for the profile image, matching the MainHeroIdx
        // == 0 test that marks that slot selected.
        SendManager.SendProfileMainHero(0, 0);
        SceneManager.Instance.ShowNetLoading();
    }

    void SetSkinThumb(ProfileThumb thumb, PlayerHero hero, int skinIdx)
    {
        int skinId = hero.GetSkinIdBySkinIdx(skinIdx);
        thumb.SetHeroThumb(skinId);
        // The name encodes hero and skin index, so hero 3 skin 2 gives herothumb_3_2, which
        // OnClickHeroSkin parses back.
        thumb.name = string.Format(@"herothumb_{0}_{1}", hero.HeroIndex, skinIdx);

        // Selected only when both the hero index and the skin index match the current main hero.
        bool isSelected = (hero.HeroIndex == GamePlayer.Instance.MainHeroIdx) && (GamePlayer.Instance.MainHeroSkinIdx == skinIdx);
        thumb.SetSelected(isSelected);
        // A handler is added only to a slot that has none, so reused slots do not gain a second
        // call per click.
        if (thumb.GetComponent<UIEventTrigger>().onClick.Count == 0)
        {
            thumb.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(OnClickHeroSkin));
        }
    }

    void OnClickHeroSkin()
    {
        // The clicked object's name drives the request: herothumb_3_2 loses its prefix to give
        // 3_2, split into hero 3 and skin 2.
        string name = UICamera.currentTouch.current.name;

        int prefixPos = @"herothumb_".Length;
        string idxString = name.Substring(prefixPos);
        string[] splitted = idxString.Split('_');

        int heroIdx = int.Parse(splitted[0]);
        int skinIdx = int.Parse(splitted[1]);

        // Picking the current main hero and skin sends nothing.
        if (heroIdx != GamePlayer.Instance.MainHeroIdx || skinIdx != GamePlayer.Instance.MainHeroSkinIdx)
        {
            SendManager.SendProfileMainHero(heroIdx, skinIdx);
            SceneManager.Instance.ShowNetLoading();
        }
    }

    public void OnMainHeroChanged()
    {
        groupThumbnail.SetActive(false);
    }

    public void OnFacebookGetUserInfo()
    {
        // Rebuilds the picker from current player data by running FillThumbnail again.
        FillThumbnail();
    }

    // called from NGUI event system
    public void OnClickOption()
    {
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.Option,
            popup => { popup.Show(); }, false);
    }
}
