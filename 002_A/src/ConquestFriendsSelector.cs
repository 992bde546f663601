/*
 * Shows a popup for picking friends to join a conquest before it starts. On enable it clears the
 * grid and builds rows from the cached friend list. If no list is cached, it requests one from the
 * server and builds the rows when a ConquestFriendMessage arrives. The first MaxFriendCount
 * friends are pre-selected. Each selected friend cuts the shown play time by 60 minutes, and the
 * count label and progress bar follow. Confirming passes the selected account numbers to
 * ConquestDetailNew to send and then removes them from the available list. Closing hands control
 * back to the detail panel, which reopens hero selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.GameClient.Script.Base;

class ConquestFriendMessage : BaseMessage
{
    public List<int> FriendList { get; private set; }
    /// <summary>
    /// Copies the given sequence into a new list; a null argument gives an empty list.
    /// </summary>
    public ConquestFriendMessage(IEnumerable<int> friendList)
    {
        FriendList = new List<int>();
        if (friendList != null)
        {
            FriendList.AddRange(friendList);
        }
    }
}

public class ConquestFriendsSelector : PanelBase
{
    #region UI_VARIABLES

    [SerializeField]
    private UIScrollView FriendScroll;
    [SerializeField]
    private UIGrid FriendGrid;
    [SerializeField]
    private GameObject FriendPrefab;

    [SerializeField]
    private UITexture Texture;
    [SerializeField]
    private UILabel Name;
    [SerializeField]
    private UISprite Rank;
    [SerializeField]
    private UILabel AvailableFriendCount;
    [SerializeField]
    private UILabel ConquestTime;
    [SerializeField]
    private UIProgressBar ConquestTimeProgressBar;

    [SerializeField]
    private ConquestDetailNew ConquestDetail;

    #endregion

    /// <summary>
    /// Replaced through the out parameter of TryGetFriendList, so it may be a different list object
    /// after each load.
    /// </summary>
    private List<int> FriendsList = new List<int>();
    /// <summary>
    /// Selected account numbers. GetSelectedFriends returns this list itself, and
    /// ConfirmStartConquest passes it on to the send request.
    /// </summary>
    private List<int> SelectedFriends = new List<int>();
    public List<int> GetSelectedFriends()
    {
        return SelectedFriends;
    }

    private ConquestTable ConquestTable { get; set; }

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(ConquestFriendMessage), new MessageHandlerDelegate(HandleConquestFriendMessage));
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ConquestFriendMessage), new MessageHandlerDelegate(HandleConquestFriendMessage));
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        ClearList();
        GetFriendList();
        UpdateCountAndTime();
    }

    public void Show(ConquestTable conquestTable)
    {
        // The table is set and the selection cleared before the base Show call, so anything that
        // call triggers reads the new table.
        ConquestTable = conquestTable;

        SelectedFriends.Clear();

        SetConquestTarget();

        Show();
    }

    private void GetFriendList()
    {
        // A cached list builds rows now. Otherwise a request is sent behind the net loading
        // indicator, and the rows are built in HandleConquestFriendMessage.
        if (GamePlayer.Instance.ConquestComponent.TryGetFriendList(out FriendsList))
        {
            CreateList();
        }
        else
        {
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

            SendManager.SendConquestFriendList();
        }
    }

    private void SetConquestTarget()
    {
        SetTexture();
        SetName();
        SetRank();
    }

    private void SetTexture()
    {
        string path = string.Empty;

        if (ConquestTable != null)
        {
            path = string.Format("{0}_small", ConquestTable.ImagePath);
        }

        // An empty path, which happens when there is no table, clears the texture instead of
        // loading.
        Texture.mainTexture = (string.IsNullOrEmpty(path)) ? null : ResourceWrapper.Load(path) as UnityEngine.Texture;
    }

    private void SetName()
    {
        string name = string.Empty;

        if (ConquestTable != null)
        {
            name = ConquestTable.Name;
        }

        Name.text = name;
    }

    private void SetRank()
    {
        string spriteName = string.Empty;

        if (ConquestTable != null)
        {
            // The rank is padded to two digits; for example, Rank 3 gives
            // "CBT_Base/HeroFaceFrame_03".
            spriteName = string.Format("CBT_Base/HeroFaceFrame_{0}", ConquestTable.Rank.ToString("D2"));
        }

        NGUIService.SetUISprite("NewGameUI", spriteName, Rank, false);
    }

    private void ClearList()
    {
        if (FriendGrid)
        {
            NGUIService.DestroyAllChildUI(FriendGrid.transform);
        }
    }

    private void CreateList()
    {
        if (FriendPrefab == null)
        {
            return;
        }

        if (FriendsList == null)
        {
            return;
        }

        if (FriendsList.Count < 1)
        {
            return;
        }

        // Pre-selection runs before the rows are made, so each row's selection mark matches
        // SelectedFriends.
        AutoSelectFriends();

        for (int i = 0; i < FriendsList.Count; i++)
        {
            FriendInfo friendInfo;
            // Only friends found in the player's FriendComponent get a row.
            if (GamePlayer.Instance.FriendComponent.TryGetMyFriendInfo(FriendsList[i], out friendInfo))
            {
                GameObject go = NGUITools.AddChild(FriendGrid.gameObject, FriendPrefab);

                go.name = string.Format("ConquestFriend_{0}", FriendsList[i]);

                var friend = go.GetComponent<ConquestFriend>();

                if (friend)
                {
                    friend.SetFriend(friendInfo, SelectedFriends.Contains(FriendsList[i]), this, ConquestTable.SocialPoint);
                }
            }
        }

        // Refreshes the count and time for the pre-selected friends; OnEnable has already shown
        // the empty state.
        if (SelectedFriends != null && SelectedFriends.Count > 0)
        {
            UpdateCountAndTime();
        }

        StartCoroutine(GridAndScrollView());
    }

    private void AutoSelectFriends()
    {
        if (FriendsList == null)
        {
            return;
        }

        if (FriendsList.Count < 1)
        {
            return;
        }

        // Takes friends in list order up to MaxFriendCount. For example, a limit of 3 with 5
        // friends selects the first 3, and a limit of 3 with 2 friends selects both.
        for (int i = 0; i < ConquestTable.MaxFriendCount; ++i)
        {
            if (i < FriendsList.Count)
            {
                SelectedFriends.Add(FriendsList[i]);
            }
            else
            {
                return;
            }
        }
    }

    IEnumerator GridAndScrollView()
    {
        // Waits for the end of the frame so the rows added this frame exist before the grid
        // repositions and the scroll view resets.
        yield return new WaitForEndOfFrame();

        if (FriendGrid)
        {
            FriendGrid.Reposition();
        }

        if (FriendScroll)
        {
            FriendScroll.ResetPosition();
        }

        yield return null;
    }

    private bool HandleConquestFriendMessage(BaseMessage msg)
    {
        var message = msg as ConquestFriendMessage;
        if (message != null)
        {
            // The server's list is stored in ConquestComponent first, so
            // OnReceiveConquestFriendList can read it back from the cache. Other message types
            // return false.
            GamePlayer.Instance.ConquestComponent.SetAvailableFriendList(message.FriendList);
            OnReceiveConquestFriendList();
            return true;
        }
        return false;
    }

    public void OnReceiveConquestFriendList()
    {
        ClearList();

        GamePlayer.Instance.ConquestComponent.TryGetFriendList(out FriendsList);

        if (FriendsList != null && FriendsList.Count > 0)
        {
            CreateList();
        }
    }

    public void OnTouchFriend(int friendIndex, bool isSelected)
    {
        if (isSelected)
        {
            SoundEffectManager.Instance.PlayClip("sfx_equip", true);

            SelectedFriends.Add(friendIndex);
        }
        else
        {
            SoundEffectManager.Instance.PlayClip("sfx_unequip", true);

            SelectedFriends.Remove(friendIndex);
        }

        UpdateCountAndTime();
    }

    /// <summary>
    /// PlayTime is treated as minutes, and each selected friend removes 60. For example, PlayTime
    /// 300 with 2 friends gives 180 minutes. The text then shows only the largest unit: 3 followed
    /// by the hours text. The bar is set to 180/300 = 0.6. The text clamps negative minutes to 0;
    /// the bar value uses the unclamped figure.
    /// </summary>
    private void UpdateCountAndTime()
    {
        if (AvailableFriendCount)
        {
            AvailableFriendCount.text = string.Format("{0}/{1}", SelectedFriends.Count, ConquestTable == null ? "?" : ConquestTable.MaxFriendCount.ToString());
        }

        if (ConquestTime)
        {
            int totalMinutes = ConquestTable.PlayTime - (60 * SelectedFriends.Count);
            TimeSpan result = new TimeSpan(0, totalMinutes < 0 ? 0 : totalMinutes, 0);
            ConquestTime.text = ConquestTable == null ? "?" : string.Format("{0}", (result.Days > 0) ? string.Format("{0}{1}", result.Days, GameData.UITextRepository.Instance.GetText(11004)) : (result.Hours > 0) ? string.Format("{0}{1}", result.Hours, GameData.UITextRepository.Instance.GetText(11000)) : (result.Minutes > 0) ? string.Format("{0}{1}", result.Minutes, GameData.UITextRepository.Instance.GetText(11001)) : GameData.UITextRepository.Instance.GetText(11010));
        }

        if (ConquestTimeProgressBar)
        {
            float original = ConquestTable.PlayTime;
            float changed = ConquestTable.PlayTime - (60 * SelectedFriends.Count);

            ConquestTimeProgressBar.value = changed / original;
        }
    }

    public void StartConquest()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click", true);

        // The confirm callback is found by the method name "ConfirmStartConquest", so renaming
        // that method breaks the popup.
        SceneManager.Instance.ShowOkCancelPopup(20001, new EventDelegate(this, "ConfirmStartConquest"), null);
    }

    public void ConfirmStartConquest()
    {

        if (ConquestDetail)
        {
            ConquestDetail.SendConquestWithFriend(SelectedFriends);
            // The sent friends are removed from the available list only after the send call has
            // been made.
            GamePlayer.Instance.ConquestComponent.RemoveAvailableFriends(SelectedFriends);
        }
    }

    public bool CanAddAFriend()
    {
        // ConquestFriend checks this before it allows a new selection.
        return (ConquestTable.MaxFriendCount > SelectedFriends.Count);
    }

    protected override void OnBackButtonPressed()
    {
        OnClickClose();
    }

    public void OnClickClose()
    {
        Hide();

        if (ConquestDetail)
        {
            // Sends control back to the detail panel, which reopens the hero selector with the
            // current picks.
            ConquestDetail.OnCancelFriendSelect();
        }
    }
}
