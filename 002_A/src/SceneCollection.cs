/*
 * Full-screen collection panel that switches among content tabs. Start shows the network loading
 * indicator, sends the collection info request, and draws the tabs for CurrentTab, which starts at
 * the enum's default value. Each tab handler sets CurrentTab and redraws the tabs. Show and Hide
 * both send AccountResourceActivateButtonsMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SceneCollection : PanelBase
{
    [Serializable]
    public class CollectionTabButton
    {
        /// <summary>
        /// Compared with CurrentTab to decide which of this entry's objects are shown.
        /// </summary>
        public Assets.GameClient.Script.Data.CollectionType Type;
        public GameObject ActiveTab;
        public GameObject InactiveTab;
        public GameObject Contents;
    }

    #region Component references
    [SerializeField] private List<CollectionTabButton> TabButton;
    [SerializeField] private GameObject EquipmentsTab;
    [SerializeField] private GameObject HeroesTab;
    [SerializeField] private GameObject StrategyCardsTab;   
    #endregion

    private Assets.GameClient.Script.Data.CollectionType CurrentTab;
    private bool isSceneStartAutoTab = false;

    private void Awake()
    {
        base.panelType = global::PanelType.FullScreen;
    }

    private void Start()
    {
        // A loading indicator is shown before the collection lists are asked for.
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        SendManager.SendCollectionInfo();

        this.OnTab();
    }

    public override void Show()
    {
        base.Show();
        MessagingSystem.Instance.TriggerMessage(new AccountResourceActivateButtonsMessage());
    }

    public override void Hide()
    {
        base.Hide();
        MessagingSystem.Instance.TriggerMessage(new AccountResourceActivateButtonsMessage());
    }

    private void OnTab(bool isClicked = false)
    {
        // Each entry shows its active tab and its contents only when its Type matches, and shows
        // its inactive tab otherwise.
        this.TabButton.ForEach(t =>
        {
            t.ActiveTab.SetActive(t.Type == CurrentTab);
            t.InactiveTab.SetActive(!(t.Type == CurrentTab));
            t.Contents.SetActive(t.Type == CurrentTab);
        });

        // Only the tab handlers pass true, so the first draw from Start plays no sound.
        if (isClicked)
        {
            SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
        }
    }

    public void OnTabEquipments()
    {
        this.CurrentTab = Assets.GameClient.Script.Data.CollectionType.Equipment;
        this.OnTab(true);
    }

    public void OnTabHeroes()
    {
        this.CurrentTab = Assets.GameClient.Script.Data.CollectionType.Hero;
        this.OnTab(true);
    }

    public void OnTabStrategyCards()
    {
        this.CurrentTab = Assets.GameClient.Script.Data.CollectionType.StrategyCard;
        this.OnTab(true);
    }
}
