/*
 * Shows the chat log of the selected channel as HTML and keeps the tab highlights in step with it.
 * Switching tabs goes through TryChangeTab, which allows Local always and other channels only when
 * IrcChatManager has IRC info for them; refused League and Guild switches show a notice popup.
 * While the panel is shown, the common announcement is disabled.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;

public class SceneCommonChat : PanelBase
{
	[SerializeField] private NGUIHTML html;
    [SerializeField] private UIScrollView LogView;
    [SerializeField] private GameObject[] TabOnList;
	public ChatType ChatType;
    [SerializeField]
    private int fontSize = 26;
	
	private void Start()
	{
        panelType = global::PanelType.FullScreen;
		if (html)
		{
			html.html = string.Empty; // for editor
		}

        // Lines wrap at the width of the parent UIPanel.
        float width = html.transform.parent.gameObject.GetComponent<UIPanel>().width;
        html.maxLineWidth = (int)width;

        RefreshChatLog(ChatType);
	}

    public void RefreshChatLog(ChatType type)
    {
        // Refresh requests for any other channel are ignored.
        if (ChatType != type){ return; }

        RefreshTabButtons();

        if (html)
        {
            string log = IrcChatManager.Instance.GetAllChatLog(ChatType);
            html.html = string.Format(@"<font size={0} spacing-y=8>{1}</font>", fontSize, log);

            // An empty log triggers channel initialisation if it has not happened yet.
            if (string.IsNullOrEmpty(log))
            {
                IrcChatManager.Instance.InitIfNotInitiated(ChatType);
            }
        }
    }

    void RefreshTabButtons()
    {
        for (int i = 0; i < TabOnList.Length; ++i)
        {
            if (TabOnList[i] == null) { continue; }
            // TabOnList is indexed by ChatType value, so its order must match the enum.
            TabOnList[i].SetActive(i == (int)ChatType);
        }
    }

    public void OnTab(GameObject tabObj)
    {
        if (tabObj == null || string.IsNullOrEmpty(tabObj.name)) { return; }
        string e = tabObj.name;

        // The tab object's name must be a ChatType name; Enum.Parse throws otherwise.
        ChatType type = (ChatType)System.Enum.Parse(typeof(ChatType), e);
        if (TryChangeTab(type))
        {
            RefreshChatLog(ChatType);
        }
        else
        {
            if (type == ChatType.League)
            {
                SceneManager.Instance.ShowConfirmPopup(17002, string.Empty, string.Empty);
            }
            else if (type == ChatType.Guild)
            {
                SceneManager.Instance.ShowConfirmPopup(17003, string.Empty, string.Empty);
            }
        }
    }

    bool TryChangeTab(ChatType type)
    {
        switch (type)
        {
            case ChatType.Local:
                ChatType = type;
                return true;
            default:
                if (IrcChatManager.Instance.HasIrcInfo(type))
                {
                    ChatType = type;
                    return true;
                }
                break;
        }

        return false;
    }

    public override void Show()
    {
        base.Show();
        CommonUIManager.Instance.DisableAnnouncement();
    }

    public override void Hide()
    {
        // Announcements stay off while chat is open and come back on Hide.
        base.Hide();
        CommonUIManager.Instance.EnableAnnouncement();
    }

    public void OnButtonBottom()
    {
        if (LogView)
        {
            LogView.ResetPosition();
        }
    }
}
