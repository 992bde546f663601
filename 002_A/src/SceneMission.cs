/*
 * Full-screen mission screen with three category tabs, each backed by a MissionTabPanel. Show
 * marks the screen initialized and calls RefreshTab, which puts a "new" mark on every tab that has
 * a completed but unclaimed mission and picks the tab to open. Turning a tab on calls SelectTab,
 * which hides the previous panel, rebuilds the current one and swaps the tab title labels. While
 * the screen is enabled, it listens for ReceiveMissionRewardMessage to show the rewards and
 * refresh. categoryButton and panels share the index order Daily, Weekly, Achievement.
 */
using VALMEBEX.Core.Diagnostics;
using System;
using System.Linq;
using UnityEngine;

public class SceneMission : PanelBase
{
    /// <summary>
    /// Checks the toggles by index 0, 1, 2 in that order, and returns None when none is on, e.g.
    /// after OnClickClose clears them all.
    /// </summary>
    private MissionCategory GetCurrentCategory()
    {
        if (categoryButton[0].value)
        {
            return MissionCategory.Daily;
        }
        else if (categoryButton[1].value)
        {
            return MissionCategory.Weekly;
        }
        else if (categoryButton[2].value)
        {
            return MissionCategory.Achievement;
        }
        else
        {
            return MissionCategory.None;
        }
    }

    [SerializeField] private UIToggle[] categoryButton;
    [SerializeField] private UIToggle defaultCategory;
    [SerializeField] private UIDragScrollView dragScroll;
    
    [SerializeField] private MissionTabPanel[] panels;

    private MissionCategory prevCategory;
    private MissionCategory curCategory;
    /// <summary>
    /// True from Show until OnClickClose; SelectTab plays the tab click sound only while it is set.
    /// </summary>
    private bool initialized;

    private void Awake()
    {
        panelType = PanelType.FullScreen;

        // These indices match GetPanel: 0 is Daily, 1 is Weekly and 2 is Achievement.
        panels[0].Init(MissionCategory.Daily);
        panels[1].Init(MissionCategory.Weekly);
        panels[2].Init(MissionCategory.Achievement);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The listener is attached here and detached in OnDisable, so messages that arrive while
        // the screen is disabled are not handled here.
        MessagingSystem.Instance.AttachListener(typeof(ReceiveMissionRewardMessage), HandleReceiveMissionRewardMessage);
    }

    protected override void OnDisable()
    {
        MessagingSystem.Instance.DetachListener(typeof(ReceiveMissionRewardMessage), HandleReceiveMissionRewardMessage);
        base.OnDisable();
    }

    private bool HandleReceiveMissionRewardMessage(BaseMessage msg)
    {
        var message = msg as ReceiveMissionRewardMessage;
        if (message != null)
        {
            // RefreshTab(false) can move to a tab that still holds an unclaimed reward, but it
            // never falls back to the default tab. The open list is then rebuilt from the stored
            // categories. Only this message type returns true.
            SceneManager.Instance.ShowReceivedObjectsCutscenes(message.Rewards, 19000, string.Empty, false);
            using (new SectionProfiler("SceneMission.HandleReceiveMissionRewardMessage.Refresh"))
            {
                this.RefreshTab(false);
                this.RefreshUnitMissions(this.prevCategory, this.curCategory);
            }
            return true;
        }
        return false;
    }

    public override void Show()
    {
        if (TutorialManager.Instance.IsMetaActive("mission_hardcode"))
        {
            TutorialManager.Instance.AdvanceStep(false);
        }

        foreach (var button in categoryButton)
        {
            // While the screen is shown, optionCanBeNone false keeps one tab selected;
            // OnClickClose sets it back so all tabs can be turned off.
            button.optionCanBeNone = false;
        }
        initialized = true;
        base.Show();
        this.RefreshTab(true);
    }

    public void OnClickClose()
    {
        foreach (var button in categoryButton)
        {
            button.optionCanBeNone = true;
            // All tabs are turned off so that the next Show starts with none selected and
            // RefreshTab decides which one opens.
            button.value = false;
        }
        initialized = false;
        this.Hide();
    }

    public void SelectTab()
    {
        // UIToggle.current is the toggle whose change raised this call. Only a toggle turning on
        // is handled, so the one turning off in the same switch is ignored.
        if (UIToggle.current != null && UIToggle.current.value)
        {
            prevCategory = curCategory;
            curCategory = GetCurrentCategory();
            if (initialized)
            {
                SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
            }
            this.RefreshUnitMissions(prevCategory, curCategory);

            for (int i = 0; i < categoryButton.Length; i++)
            {
                UILabel enableLabel = categoryButton[i].gameObject.transform.FindChild("title").GetComponent<UILabel>();
                // The tab index is the category value minus one, the same mapping RefreshTab uses.
                // For example, Weekly gives tab 1 a full "title" and a hidden "title_disabled",
                // and the other tabs the reverse.
                if (i == (int)curCategory - 1)
                {
                    enableLabel.alpha = 1f;
                }
                else
                {
                    enableLabel.alpha = 0f;
                }

                UILabel disableLabel = categoryButton[i].gameObject.transform.FindChild("title_disabled").GetComponent<UILabel>();
                if (i != (int)curCategory - 1)
                {
                    disableLabel.alpha = 1f;
                }
                else
                {
                    disableLabel.alpha = 0f;
                }
            }
        }
    }

    private void RefreshTab(bool moveToDefault)
    {
        // newCategory holds 1 for each tab that has a completed, unclaimed mission and 0
        // otherwise, and is used directly as the "new" sprite's alpha. For example, an unclaimed
        // finished weekly mission sets newCategory[1] = 1.
        int[] newCategory = new int[categoryButton.Count()];
        Array.Clear(newCategory, 0, categoryButton.Count());

        foreach (var mission in GamePlayer.Instance.MissionComponent.PlayerMissionDic)
        {
            if (mission.Value.IsCompleted && !mission.Value.IsReward)
            {
                var missionTable = MissionCSVRepository.Instance.Find(mission.Key);
                if (missionTable != null)
                {
                    int index = (int)missionTable.Category;
                    newCategory[index - 1] = 1;
                }
            }
        }

        for (int i = 0; i < categoryButton.Count(); i++)
        {
            categoryButton[i].gameObject.transform.FindChild("new").GetComponent<UISprite>().alpha = newCategory[i];
        }

        // During the mission tutorial the Achievement tab is forced on, and both the reward-based
        // choice and the default tab are skipped.
        if (TutorialManager.Instance.IsMetaActive("mission_hardcode"))
        {
            categoryButton[2].value = true;
            return;
        }

        // The first tab in index order with an unclaimed reward wins; for example, with unclaimed
        // Weekly and Achievement missions, Weekly opens.
        for (int i = 0; i < categoryButton.Count(); i++)
        {
            if (newCategory[i] == 1)
            {
                categoryButton[i].value = true;
                return;
            }
        }

        // With no unclaimed rewards, Show opens defaultCategory, while a refresh after a reward
        // claim keeps the current tab.
        if (moveToDefault)
        {
            defaultCategory.value = true;
        }
    }

    private void RefreshUnitMissions(MissionCategory prevCategory, MissionCategory category)
    {
        // Hides the panel of the category that was left. When both categories are the same, the
        // current panel stays visible and is only rebuilt.
        if (prevCategory != category)
        {
            var prevPanel = GetPanel(prevCategory);
            if (prevPanel != null)
            {
                prevPanel.gameObject.SetActive(false);
            }
        }

        var panel = this.GetPanel(category);
        if (panel != null)
        {
            panel.Reposition();
        }
        // GetPanel returns null for MissionCategory.None, in which case there is nothing to show.
        if (panel == null)
        {
            return;
        }
        if (!panel.isActiveAndEnabled)
        {
            panel.gameObject.SetActive(true);
        }

        panel.Reposition();
        // Points the shared drag area at the visible panel's scroll view, so dragging scrolls the
        // list that is on screen.
        dragScroll.scrollView = panel.ScrollView;
    }

    /// <summary>
    /// Uses the same index mapping as Awake; any other category gives null.
    /// </summary>
    private MissionTabPanel GetPanel(MissionCategory category)
    {
        switch (category)
        {
            case MissionCategory.Daily:
                return panels[0];
            case MissionCategory.Weekly:
                return panels[1];
            case MissionCategory.Achievement:
                return panels[2];
        }
        return null;
    }
}
